/// <summary>
/// Four kinds of shop entry; PanelInventory opens the shop on GOLD when gold runs short.
/// </summary>
public enum ShopItemType
{
    ITEM,
    GOLD,
    SAPPHIRE,
    SPECIAL
}
