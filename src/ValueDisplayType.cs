/// <summary>
/// Three display modes, None, Percent and Value, numbered 0 to 2.
/// </summary>
public enum ValueDisplayType
{
	None,
	Percent,
	Value
}
