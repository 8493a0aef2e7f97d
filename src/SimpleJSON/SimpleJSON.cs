/*
 * Two enums: JSON text output is either Compact or Indent, and containers are either Array or
 * Object.
 */
using UnityEngine;
using System;

namespace SimpleJSON
{
	public enum JSONTextMode
	{
		Compact,
		Indent
	}

	#region Enumerators
	public enum JSONContainerType { Array, Object }
	#endregion Enumerators
}
