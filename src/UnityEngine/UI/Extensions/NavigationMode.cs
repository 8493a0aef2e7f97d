/*
 * Two navigation modes in declaration order: Auto is 0 and Manual is 1.
 */
namespace UnityEngine.UI.Extensions
{
	public enum NavigationMode { Auto, Manual }
}
