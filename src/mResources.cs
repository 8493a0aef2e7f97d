/// <summary>
/// Five resource colours, from Green to White, numbered 0 to 4 in declaration order.
/// </summary>
public enum mResources{
	Green,
	Blue,
	Black,
	Red,
	White
}
