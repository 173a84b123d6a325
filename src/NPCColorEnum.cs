/// <summary>
/// The colour variants of an animal; the value's name ends a skin sprite path and keys a colour's
/// cost.
/// </summary>
public enum NPCColorEnum
{
    NORMAL,
    RED,
    GREEN,
    BLUE
}
