namespace Survival.Interface.Game.Offer
{
    /// <summary>
    /// A targeted offer sold as a store product of the same Name. An offer with cards gives the
    /// rewards of a card instead of ValuableRewards.
    /// </summary>
    public class Offer
    {
        public string Name;
        public OfferRewards ValuableRewards = new OfferRewards();
        public OfferRewards[] Card;
        public bool IsNoAds;
    }
}
