/*
 * Serializable record of three string fields: message, once and info.
 */
using System;

[Serializable]
public struct LevelMessage
{
	public string message;
	public string once;
	public string info;
}
