/// <summary>
/// Seven shop categories, from Resources (0) through SAPPHIRE (6) in declaration order.
/// </summary>
public enum ShopCategory
{
    Resources,
    Instruments,
    Weapons,
    Clothes,
    Buildings,
    GOLD,
    SAPPHIRE
}
