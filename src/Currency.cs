/// <summary>
/// Kinds of price; MyLoad builds an icon path from the member name, such as icon/GOLD.
/// </summary>
public enum Currency
{
    GOLD,
    SAPPHIRE,
    REAL,
    ADS,
    ANCILLARY,
    SNUCK
}
