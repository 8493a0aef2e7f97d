/*
 * Serializable plain record holding four string fields: _id, name, by and data.
 */
using System;
using Newtonsoft.Json.Converters;

[Serializable]
public struct LevelData
{
	public string _id;
	public string name;
	public string by;
	public string data;
}
