/*
 * Applies each reward kind in turn (items, then money, then pets) and builds one display line per
 * entry. It then sets the text and the currency icon and opens the window. Null arrays count as
 * empty. OfferChecker.OnAdsShow calls it after the bonus check, and Close only hides the window.
 */
using System.Collections.Generic;
using Survival.Incendent;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Offer
{
    /// <summary>
    /// Grants a reward (items to the bag, money to the balance, pets to the collection) and shows
    /// what was received until the player closes the window.
    /// </summary>
    public class RewardPanel : MonoBehaviour
    {
        public static RewardPanel Instance;

        public GameObject window;
        public Text textRewards;
        public Image imgCurrency;

        void Awake()
        {
            Instance = this;
        }

        public void Show(ShopTemplateActionsItems[] items, ShopTemplateActionsMoney[] money,
            ShopTemplateActionsPet[] pet, Currency currency, ActionEntityWhereFromShop where = null)
        {
            // The source label passed to AddItem is "Shop" unless a non-empty place name is given,
            // such as "Offer".
            var place = where == null || string.IsNullOrEmpty(where.Name) ? "Shop" : where.Name;
            var lines = new List<string>();
            foreach (var item in items ?? new ShopTemplateActionsItems[0])
            {
                MyPlayer.instance.AddItem(item.name, item.amount, place);
                var template = ParseObjects.instance.items.GetTemplate(item.name);
                // Falls back to the raw item name when no template is found, so the line reads as
                // the name plus " x5" for five.
                lines.Add((template != null ? template.GetNameLocalization() : item.name) + " x" + item.amount);
            }
            foreach (var m in money ?? new ShopTemplateActionsMoney[0])
            {
                Balance.Add(m.currency, m.amount);
                lines.Add("+" + m.amount + " " + m.currency);
            }
            foreach (var p in pet ?? new ShopTemplateActionsPet[0])
            {
                MyPlayer.instance.petCollection.BuyPet(ParseObjects.instance.npcs.GetTemplateByName(p.name), p.color);
                lines.Add(Localization.GetText("#" + p.name));
            }
            textRewards.text = string.Join("\n", lines);
            // The icon shows the currency the reward came through, such as ADS for offers.
            imgCurrency.sprite = MyLoad.GetIcon(currency);
            window.SetActive(true);
        }

        public void Close()
        {
            window.SetActive(false);
        }
    }
}
