/// <summary>
/// Serializable pair made of a string field once and a list of LevelStatData records.
/// </summary>
[System.Serializable]
public struct LevelStats{
	public string	once;
	public System.Collections.Generic.List<LevelStatData> stats;
}
