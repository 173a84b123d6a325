/*
 * Shows the shop of items bought with in-game currency, split into five category tabs, and carries
 * out the purchases. The two dictionaries map tab indexes and ShopCategory values both ways.
 * Selecting a tab highlights it, stores the category, and SetChild passes that category's ITEM
 * templates to PanelShopItemSelect, whose buy button calls Buy. Buy takes the sale cost and extra
 * amount and checks inventory space. It then charges gold or sapphire, plays a rewarded video for
 * ADS items, or starts an in-app purchase for REAL ones. OnEnable returns to the first tab each
 * time the panel opens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Survival.Incendent;
using Survival.Interface.Game.Offer;
using Survival.Interface.Game.Sales;
using Survival.Save;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Survival.Interface.Game.Shop
{
    public class PanelShopItem : MonoBehaviour
    {

        public PanelShop panelShop;
        public GameObject panelInventoryIsFull;

        public GameObject[] Sections;
        public Image[] imgSections;
        public Sprite backDisable;
        public Sprite backEnable;

        public PanelShopItemSelect panelSelectItem;
        
        public GameObject btnAddCoin;

        /// <summary>
        /// Written by both SetSelectType overloads before SetChild reads it.
        /// </summary>
        ShopCategory _category;

        /// <summary>
        /// The two maps must stay mirror images; an index here is also the index of the tab image
        /// in imgSections.
        /// </summary>
        Dictionary<int, ShopCategory> _shopIntToCategories = new Dictionary<int, ShopCategory>
        {
            { 0, ShopCategory.Resources },
            { 1, ShopCategory.Instruments },
            { 2, ShopCategory.Weapons },
            { 3, ShopCategory.Clothes },
            { 4, ShopCategory.Buildings }
        };

        Dictionary<ShopCategory, int> _shopCategoriesToInt = new Dictionary<ShopCategory, int>
        {
            { ShopCategory.Resources, 0 },
            { ShopCategory.Instruments, 1 },
            { ShopCategory.Weapons, 2 },
            { ShopCategory.Clothes, 3 },
            { ShopCategory.Buildings, 4 }
        };

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void OnDisable()
        {
            panelSelectItem.imgIcon.sprite = null;
        }

        public void PanelInventoryIsFullShow()
        {
            panelInventoryIsFull.SetActive(true);
        }

        public void PanelInventoryIsFullHide()
        {
            panelInventoryIsFull.SetActive(false);
        }

        /// <summary>
        /// Indexes at or beyond Sections.Length are ignored; a valid index resets every tab image,
        /// lights the chosen one and reloads the item list.
        /// </summary>
        public void SetSelectType(int sectionNumber)
        {
            if (sectionNumber < Sections.Length)
            {
                foreach (var imgSection in imgSections)
                {
                    imgSection.sprite = backDisable;
                }
                imgSections[sectionNumber].sprite = backEnable;

                _category = _shopIntToCategories[sectionNumber];
                SetChild();
            }
        }

        /// <summary>
        /// The category must be one of the five keys, or the dictionary lookup throws
        /// KeyNotFoundException.
        /// </summary>
        public void SetSelectType(ShopCategory category)
        {
            foreach (var imgSection in imgSections)
            {
                imgSection.sprite = backDisable;
            }

            var index = _shopCategoriesToInt[category];
            imgSections[index].sprite = backEnable;

            _category = category;
            SetChild();
        }

        /// <summary>
        /// Switching the tab reloads the list first, and the item is then picked out of that new
        /// list.
        /// </summary>
        public void SelectItem(ShopTemplate shopTemplate)
        {
            SetSelectType(shopTemplate.Category);
            panelSelectItem.Set(shopTemplate);
        }

        /// <summary>
        /// Sends the parent shop panel to its gold page.
        /// </summary>
        public void AddCoin()
        {
            panelShop.SetSelectType(ShopItemType.GOLD);
        }

        /// <summary>
        /// Each item's amount plus addAmount must fit; the first item that does not returns false,
        /// and a template without items returns true. For example, an item of 5 with addAmount 2 is
        /// checked as 7.
        /// </summary>
        public bool CheckAddItem(ShopTemplate shopTemplate, int addAmount)
        {

            for (int i = 0; i < shopTemplate.items.Length; i++)
            {
                string name = shopTemplate.items[i].name;
                int amount = shopTemplate.items[i].amount + addAmount;

                if (!MyPlayer.instance.CheckAddItem(name, amount))
                {
                    return false;
                }
            }

            return true;
        }

        public void Buy(ShopTemplate template, string place)
        {
        
            int cost, amount;
            // Sale pricing supplies the cost and the extra amount of each item that are used below.
            SalesChecker.Instance.GetCurrentCostAmount(template, out cost, out amount);
            // Items are copied with the sale's extra amount, so an entry of 10 with an extra of 3
            // grants 13 without changing the template.
            var items = template.items.Select(i => new ShopTemplateActionsItems(i.name, i.amount + amount, i.Bonus)).ToArray();

            // The inventory check comes before any charge or report, so a full inventory only
            // shows the warning.
            if (!CheckAddItem(template, amount))
            {
                PanelInventoryIsFullShow();
                return;
            }

            #region Analytics

            MyAnalytics.ResourceSelect(template);
            // The selected template is recorded even if the balance check below then fails.
            panelShop.SelectedShopTemplate = template;

            #endregion

            switch (template.currency)
            {
                case Currency.GOLD:
                    // With too little gold nothing happens; the bonus is computed before the
                    // balance is reduced.
                    if (Balance.golds >= cost)
                    {
                        ShopTemplate resultRewards = EssencesBonusManager.Instance.CheckForBonus(items,
                                template.money, template.pet, EssenceSourceEnum.shop);

                        Balance.golds -= cost;

                        #region Analytics

                        MyAnalytics.ResourceBuy(template, place);
                        MyAnalytics.SpendCurrency(template.currency, cost, "Shop", template.name);

                        #endregion

                        RewardPanel.Instance.Show(resultRewards.items,
                            resultRewards.money,
                            resultRewards.pet,
                            Currency.GOLD,
                            new ActionEntityWhereFromShop());
                    }
                    break;

                case Currency.SAPPHIRE:
                    // Same flow as gold, paid from crystalEgg and shown with the sapphire
                    // currency.
                    if (Balance.crystalEgg >= cost)
                    {

                        ShopTemplate resultRewards = EssencesBonusManager.Instance.CheckForBonus(items,
                                template.money, template.pet, EssenceSourceEnum.shop);

                        Balance.crystalEgg -= cost;

                        #region Analytics

                        MyAnalytics.ResourceBuy(template, place);
                        MyAnalytics.SpendCurrency(template.currency, cost, "Shop", template.name);

                        #endregion

                        RewardPanel.Instance.Show(resultRewards.items,
                            resultRewards.money,
                            resultRewards.pet,
                            Currency.SAPPHIRE,
                            new ActionEntityWhereFromShop());
                    }
                    break;

                case Currency.ADS:

                    // The claim is recorded only when the video was shown; that starts the cooldown.
                    if (MyAppodeal.showRewardedVideo("Free_" + template.name, "shop"))
                    {
                        SavePurchases.AddPurchase(template);

                        #region Analytics

                        SceneOption.instance.panelShop.AdsCategory = "Shop";
                        SceneOption.instance.panelShop.ShopCategory = "Shop";

                        #endregion
                    }
                    else
                    {

                        #region Analytics

                        // A video that was not shown is reported and grants nothing.
                        WorldEvents.VideoNotLoad("Free_" + template.name);

                        #endregion
                    }

                    break;

                // Only starts the in-app purchase; nothing is granted or charged in this method.
                case Currency.REAL:
                    
                    MyIAP.SetPlace("Shop");
                    MyIAP.instance.Buy(template.name);

                    break;
            }
        }

        /// <summary>
        /// Each time the panel is enabled, the add-coin button is shown and tab 0, Resources, is
        /// selected.
        /// </summary>
        void OnEnable()
        {
            btnAddCoin.gameObject.SetActive(true);
            SetSelectType(0);
        }

        void SetChild()
        {
            var shopTemplates = ParseObjects.instance.shop.GetTemplatesType(ShopItemType.ITEM, _category);

            panelSelectItem.Set(shopTemplates);
        }

        /// <summary>
        /// Returns the index of the first active section, or 0 when none is active.
        /// </summary>
        int GetActiveSection()
        {
            for (int i = 0; i < Sections.Length; i++)
            {
                if (Sections[i].activeSelf)
                {
                    return i;
                }
            }
            return 0;
        }
    }
}
