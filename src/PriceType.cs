/// <summary>
/// Six price kinds numbered 0 to 5; none is not first but sits at 4, before dna.
/// </summary>
public enum PriceType
{
	video,
	coin, 
	purchase,
    tokken,
	none,
	dna
}
