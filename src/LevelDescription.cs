/// <summary>
/// Serializable pair made of a string field once and a list of LevelData entries.
/// </summary>
[System.Serializable]
public struct LevelDescription{
	public string once;
	public System.Collections.Generic.List<LevelData> storemap;
}
