/// <summary>
/// Side a ground edge decoration faces. Up is 0, the default; GroundTopElem flips its tiles
/// vertically for Down.
/// </summary>
public enum Align
{
    Up,
    Down
}
