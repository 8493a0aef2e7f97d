/*
 * Four gradient directions, numbered 0 to 3: vertical, horizontal and the two diagonals.
 */
using UnityEngine.Serialization;

namespace UnityEngine.UI.Extensions
{
	public enum GradientDir
	{
		Vertical,
		Horizontal,
		DiagonalLeftToRight,
		DiagonalRightToLeft
	}
}
