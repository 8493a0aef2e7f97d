/// <summary>
/// Kind of an enemy, set on EnemyContorller in the prefab. No member is named by the code, so the
/// serialized field keeps its default 0.
/// </summary>
public enum EnemyType
{
}
