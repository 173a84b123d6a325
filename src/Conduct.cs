/// <summary>
/// Five named values; a field never set holds STATIC, which is 0.
/// </summary>
public enum Conduct
{
    STATIC,
    TIMER,
    INVENTORY,
    DINO,
    PURCHASED
}
