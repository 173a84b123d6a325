/// <summary>
/// Seven values; NONE is 0, so a field that is never set holds NONE.
/// </summary>
public enum EnumInteractionAction
{
    NONE,
    ANIMAL_ATTACK,
    ATTACK_FREE,
    RESOURCE_ATTACK,
    RESOURCE_ATTACK_OTHER,
    RESOURCE_TAKE,
    SHOOT
}
