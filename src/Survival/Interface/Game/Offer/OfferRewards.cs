namespace Survival.Interface.Game.Offer
{
    /// <summary>
    /// What an offer (or one card of it) gives.
    /// </summary>
    public class OfferRewards
    {
        public ShopTemplateActionsItems[] Items = new ShopTemplateActionsItems[0];
        public ShopTemplateActionsMoney[] Money = new ShopTemplateActionsMoney[0];
        public ShopTemplateActionsPet[] Pet = new ShopTemplateActionsPet[0];
    }
}
