/// <summary>
/// The ribbon on a shop card (ShopTemplate.ribbon); value k lights bestPurchase[k - 1].
/// </summary>
public enum RibbonType
{
    None,
    Best,
    Popular
}
