/*
 * Keeps one lazily created instance holding the offer list and a reactive selected offer that
 * other code can observe. After an offer's rewarded video, OnAdsShow picks the rewards (card 0
 * when the offer has cards, otherwise ValuableRewards), logs an analytics event and lets
 * EssencesBonusManager adjust them for the offers source. It then hands the result to RewardPanel,
 * which grants and displays it.
 */
using System.Collections.Generic;
using Survival.Incendent;
using UniRx;

namespace Survival.Interface.Game.Offer
{
    /// <summary>
    /// The offers on hand and the one the player has open (SelectedOffer); grants an offer's
    /// rewards after its rewarded video.
    /// </summary>
    public class OfferChecker
    {
        static OfferChecker _instance;

        public static OfferChecker Instance
        {
            get { return _instance ?? (_instance = new OfferChecker()); }
        }

        public readonly List<Offer> Offers = new List<Offer>();
        public readonly ReactiveProperty<Offer> SelectedOffer = new ReactiveProperty<Offer>();

        public Offer GetOffer(string name)
        {
            // Exact name match; returns the first match, or null when none matches.
            return Offers.Find(o => o.Name == name);
        }

        public void CheckCard(Offer offer, int card, out ShopTemplateActionsItems[] items,
            out ShopTemplateActionsMoney[] money, out ShopTemplateActionsPet[] pet)
        {
            // card must be a valid index into offer.Card.
            var rewards = offer.Card[card];
            items = rewards.Items;
            money = rewards.Money;
            pet = rewards.Pet;
        }

        public void OnAdsShow(Offer offer)
        {
            // A null offer, such as no selection, grants nothing.
            if (offer == null)
                return;
            ShopTemplateActionsItems[] items;
            ShopTemplateActionsMoney[] money;
            ShopTemplateActionsPet[] pet;
            if (offer.Card == null)
            {
                items = offer.ValuableRewards.Items;
                money = offer.ValuableRewards.Money;
                pet = offer.ValuableRewards.Pet;
            }
            else
                CheckCard(offer, 0, out items, out money, out pet);

            MyAnalytics.OfferStatistic("Ads", offer.Name);
            var rewards = EssencesBonusManager.Instance.CheckForBonus(items, money, pet, EssenceSourceEnum.offers);
            RewardPanel.Instance.Show(rewards.items, rewards.money, rewards.pet, Currency.ADS,
                new ActionEntityWhereFromShop { Name = "Offer" });
        }
    }
}
