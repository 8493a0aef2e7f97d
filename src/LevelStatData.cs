/*
 * Serializable per-level record: a string _id with integer score and ttf values.
 */
using System;

[Serializable]
public struct LevelStatData
{
	public string _id;
	public int score;
	public int ttf;
}
