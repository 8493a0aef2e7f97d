/*
 * Two auto-complete search strategies: ArraySort is 0 and Linq is 1.
 */
using UnityEngine;
using UnityEngine.UI;
namespace UnityEngine.UI.Extensions
{
	public enum AutoCompleteSearchType
	{
		ArraySort,
		Linq
	}
}
