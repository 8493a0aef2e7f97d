/// <summary>
/// Two directions, Left as 0 and Right as 1; with no access modifier the enum is internal.
/// </summary>
enum MirrorDirection{
    Left,
    Right
}
