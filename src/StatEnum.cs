/// <summary>
/// Stat keys; HP, FOOD and OXYGEN each have a MAX_ partner that sets the maximum of its HUD bar.
/// </summary>
public enum StatEnum
{
    HP,
    MAX_HP,
    FOOD,
    MAX_FOOD,
    OXYGEN,
    MAX_OXYGEN,
    ATTACK,
    DEFENSE,
    RANGE,
    SPEED
}
