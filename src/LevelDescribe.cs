/*
 * Serializable wrapper that holds a single list of strings, named describe.
 */
using System;

[Serializable]
public struct LevelDescribe
{
	public System.Collections.Generic.List<string> describe;
}
