/*
 * Three resolution modes, None, PerSegment and PerLine, numbered 0 to 2.
 */
namespace UnityEngine.UI.Extensions
{
	public enum ResolutionMode
	{
		None,
		PerSegment,
		PerLine
	}
}
