/// <summary>
/// Two values; a field of this type that is never set holds EASY, which is 0.
/// </summary>
public enum Difficult
{
    EASY,
    HARD
}
