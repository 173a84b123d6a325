/// <summary>
/// Eight offer kinds, with None first so that a default value reads as None.
/// </summary>
public enum SpectialOfferType
{
    None,
    Pterodactyl,
    Kentrosaurus,
    Sapphire,
    Gold,
    Axe,
    PickAxe,
    Special
}
