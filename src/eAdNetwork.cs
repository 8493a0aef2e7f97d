/// <summary>
/// Two ad network choices: Test is 0 and a second network is 1.
/// </summary>
public enum eAdNetwork {
	Test,
	SuperSonic
}
