/// <summary>
/// The two directions a scroll can move, Left and Right.
/// </summary>
public enum ScrollDirection
{
    Left,
    Right
}
