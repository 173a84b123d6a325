/*
 * Shows the gold or sapphire page of the shop and grants the rewards of finished in-app purchases.
 * Show stores the item type, activates the panel and calls SetChild, which trims that type's
 * templates and hands them to PageScroller. BuyItem starts a purchase through MyIAP. The result
 * comes back as an EventBuyItem to BuyItemListener, which Init subscribes and OnDestroy
 * unsubscribes. The listener resolves the bought name as a shop template or else as an offer,
 * reports analytics, applies sale and essence bonuses and opens the reward panel.
 * CheckIndicatorShopType separately reports whether any ad-paid template of a type is off
 * cooldown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Survival.Incendent;
using Survival.Interface.Game.Offer;
using Survival.Interface.Game.Sales;
using Survival.Save;
using UnityEngine;

namespace Survival.Interface.Game.Shop
{
    public class PanelShopGold : MonoBehaviour
    {
        public PanelWaitLoading panelLoading;

        public RectTransform panelContentRectTransform;
        public RectTransform panelTemplateRectTransform;

        public RewardPanel RewardPanel;
        public SalesPanelAddon SalesAddon;

        public ShopPageScroller PageScroller;

        /// <summary>
        /// Slot views kept for reuse by index; OnDisable fades and hides each of them.
        /// </summary>
        List<PanelShopSlotTemplate> childObject = new List<PanelShopSlotTemplate>();
        List<ShopTemplate> selectItems = new List<ShopTemplate>();
        /// <summary>
        /// Set by Show and consumed once by the next Update call, which then runs UpdateContent.
        /// </summary>
        private bool needUpdate;
        private ShopItemType selectType;

        public void Show(ShopItemType type)
        {
            // The type must be stored before SetChild, which reads it to choose the templates.
            this.selectType = type;
            gameObject.SetActive(true);
            needUpdate = true;
            SetChild();
            
            MyIAP.instance.UpdateIssuePurchase();
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Subscribes BuyItemListener to purchase events; the matching removal is in OnDestroy, so
        /// both must see the same instance.
        /// </summary>
        public void Init()
        {
            Events.instance.AddListener<EventBuyItem>(BuyItemListener);
        }

        /// <summary>
        /// Runs whenever the panel is deactivated, including through Hide: each slot is faded to
        /// zero alpha with zero duration and hidden, the page is hidden and the selection is
        /// cleared.
        /// </summary>
        public void OnDisable()
        {
            foreach (PanelShopSlotTemplate item in childObject) {
                item.FadeSlot(0, 0, Ease.Linear);
                item.Hide();
            }

            PageScroller.HidePage();
            selectItems.Clear();
            
            MApplication.fullMenu = true;
        }

        void OnDestroy()
        {
            Events.instance.RemoveListener<EventBuyItem>(BuyItemListener);
        }

        /// <summary>
        /// Returns false with a null template when the event name matches no shop template.
        /// </summary>
        private bool TryGetTemplate(EventBuyItem arg, out ShopTemplate template)
        {
            template = ParseObjects.instance.shop.GetTemplate(arg.name);

            if (template != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns false with a null offer when the event name matches no offer.
        /// </summary>
        private bool TryGetOffer(EventBuyItem arg, out Offer.Offer offer)
        {
            offer = OfferChecker.Instance.GetOffer(arg.name);

            if (offer != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// True only when the active sale is a CategoryBonusSale with at least one entry for the
        /// category; the first such entry is returned, otherwise pars is null.
        /// </summary>
        private bool CheckBonus(ShopCategory cat, out CategoryBonusSaleParams pars)
        {
            CategoryBonusSale bonusSale;

            if (CastHelper.Cast(SalesChecker.Instance.CurrentSale.ActiveSale, out bonusSale))
            {
                var list = bonusSale.CategoriesSale.AsEnumerable().Where(q => q.SaleCategory == cat).ToList();

                if (list.Any())
                {
                    pars = list.ToList()[0];
                    return true;
                }
            }

            pars = null;
            return false;
        }

        /// <summary>
        /// The template lookup runs first, so a name known both as a template and as an offer is
        /// handled as a template. If neither lookup matches, only the counter, the slot refresh and
        /// BuyItemEnd run.
        /// </summary>
        private void BuyItemListener(EventBuyItem arg)
        {
            ShopTemplate template;
            Offer.Offer offer;

            // == Анализ покупки ==

            #region GoldItemAnalytic

            if (TryGetTemplate(arg, out template))
            {
                Debug.Log("BUY " + template.type);


                // ITEM reports an in-app buy, GOLD and SAPPHIRE report the granted money with the
                // place set at purchase, and SPECIAL reports an offer and applies its no-ads and
                // egg-map flags.
                switch (template.type)
                {
                    case ShopItemType.ITEM:
                        //Сообщаем о покупке
                        MyAnalytics.BuyInapp(template.name);
                        break;
                    case ShopItemType.GOLD:
                    case ShopItemType.SAPPHIRE:
                        MyAnalytics.AddCurrency(template.money, MyIAP.GetPlace());
                        break;

                    case ShopItemType.SPECIAL:

                        //Сообщаем о покупке оффера

                        MyAnalytics.BuyOffer(template.name);

                        if (template.isNoAds)
                        {
                            Balance.noAds = true;
                        }
                        // Buying the egg map also marks its first view and switches the options
                        // panel to the map tab.
                        if (template.isEggMap)
                        {
                            Balance.eggMap = true;
                            SceneOption.instance.panelMap.EggFirstTime = true;
                            SceneOption.instance.panelOption.ShowGroup(OptionTabs.Map);
                        }
                        break;
                }

                MyAnalytics.AppsFlyerLogPurchases(MyIAP.instance.GetInfo(template.name), "Shop", template.name);

                #endregion

                #region EssenceBalance

                // A null money list is replaced in the template itself, so the copy below has
                // something to enumerate.
                if (template.money == null)
                {
                    template.money = new ShopTemplateActionsMoney[0];
                }

                // The entries are copied, so the bonus scales this purchase only, not the template.
                var money = template.money.Select(m => new ShopTemplateActionsMoney(m.name, m.currency, m.amount, m.Bonus)).ToList();

                // Each entry is checked on its own currency. For example, a gold entry of 99 with
                // a SaleQuantityCoef of 1.25 gives FloorToInt(123.75) = 123; with no matching
                // category sale the amount stays 99.
                foreach (var templateActionsMoney in money)
                {
                    if (templateActionsMoney.currency == Currency.GOLD)
                    {
                        CategoryBonusSaleParams pars;
                        var item = CheckBonus(ShopCategory.GOLD, out pars);

                        if (item)
                        {
                            templateActionsMoney.amount =
                                Mathf.FloorToInt(templateActionsMoney.amount*pars.SaleQuantityCoef);
                        }
                    }

                    // A separate check rather than an else; an entry has one currency, so at most
                    // one bonus applies to it.
                    if (templateActionsMoney.currency == Currency.SAPPHIRE)
                    {
                        CategoryBonusSaleParams pars;
                        var item = CheckBonus(ShopCategory.SAPPHIRE, out pars);

                        if (item)
                        {
                            templateActionsMoney.amount =
                                Mathf.FloorToInt(templateActionsMoney.amount*pars.SaleQuantityCoef);
                        }

                    }
                }

                // Items and pet come straight from the template; only the money passes through the
                // sale scaling above.
                var tmp = EssencesBonusManager.Instance.CheckForBonus(template.items,
                    money.ToArray(),
                    template.pet, EssenceSourceEnum.shop);

                // The reward panel receives the bonus-adjusted result and the source name "Shop".
                RewardPanel.Instance.Show(tmp.items,
                    tmp.money,
                    tmp.pet,
                    Currency.SAPPHIRE,
                    new ActionEntityWhereFromShop() {Name = "Shop"});

                #endregion
            }
            else if (TryGetOffer(arg, out offer))
            {
                #region OfferItemAnalytic

                MyAnalytics.BuyOffer(offer.Name);
                MyAnalytics.OfferStatistic("Inapp", offer.Name);
                MyAnalytics.AppsFlyerLogPurchases(MyIAP.instance.GetInfo(offer.Name), "Offer", offer.Name);

                #endregion

                ShopTemplateActionsItems[] items;
                ShopTemplateActionsMoney[] money;
                ShopTemplateActionsPet[] pet;

                // An offer without a Card grants its ValuableRewards as they stand; with a Card,
                // CheckCard fills the three arrays instead.
                if (offer.Card == null)
                {
                    items = offer.ValuableRewards.Items;
                    money = offer.ValuableRewards.Money;
                    pet = offer.ValuableRewards.Pet;
                }
                else
                {
                    OfferChecker.Instance.CheckCard(offer, 0, out items, out money, out pet);
                }

                #region BalanceEssense

                // Offer money goes straight to the essence bonus; the category sale scaling above
                // applies only to shop templates.
                var tmp = EssencesBonusManager.Instance.CheckForBonus(items, money, pet, EssenceSourceEnum.offers);

                RewardPanel.Instance.Show(tmp.items,
                    tmp.money,
                    tmp.pet,
                    Currency.SAPPHIRE,
                    new ActionEntityWhereFromShop() {Name = "Shop"});

                #endregion

                #region WorldEvents

                Debug.Log("BuyItemListener TryGetOffer OFFER " + offer.IsNoAds);

                // No-ads is only ever switched on here, never off.
                if (offer.IsNoAds)
                {
                    Balance.noAds = true;
                }

                WorldEvents.EventOfferBuy();
                PanelOfferBuy.Instance.UpdateBuyOffer();

                #endregion
            }

            // Counted after either branch, and also when the name matched nothing.
            GPGSLogin.BuyItem++;

            // Slots are refreshed after every purchase event so they reflect the new state.
            PageScroller.UpdateShopSlotTemplate();

            #region Analytics

            WorldEvents.BuyItemEnd();

            #endregion
        }

        public void UpdateContent()
        {
        }

        /// <summary>
        /// Trims the list by type before showing it. For GOLD, [a,b,c,d] loses its first entry and
        /// then everything after the new first, leaving [b]; for SAPPHIRE, [a,b,c] becomes [a];
        /// other types keep all templates.
        /// </summary>
        void SetChild()
        {
            selectItems = ParseObjects.instance.shop.GetTemplatesType(selectType);
            switch (selectType)
            {
                case ShopItemType.GOLD:
                {
                    selectItems.RemoveAt(0);

                    if (selectItems.Count > 1)
                    {
                        selectItems.RemoveRange(1, selectItems.Count - 1);
                    }
                }
                    break;
                case ShopItemType.SAPPHIRE:
                {
                    if (selectItems.Count > 1)
                    {
                        selectItems.RemoveRange(1, selectItems.Count - 1);
                    }
                }
                    break;
            }

            ShopTemplate noAds = null;
            // Only the first template whose name starts with "noads" is removed; any later ones
            // stay in the list.
            foreach (var item in selectItems)
            {
                Debug.Log("name: " + item.name);
                if (item.name.StartsWith("noads"))
                {
                    noAds = item;
                    break;
                }
            }
            if (noAds != null)
            {
                selectItems.Remove(noAds);
            }

            // The page scroller gets the trimmed list and always opens on its first page.
            PageScroller.SetItems(selectItems, selectType);
            PageScroller.ShowPage(0);

            UpdateContent();

            // Every NPC prefab of the shop panel is hidden whenever this page is built.
            foreach (var npc in SceneOption.instance.panelShop.NpcPrefabs)
            {
                npc.Hide();
            }
        }

        /// <summary>
        /// The place is set before the purchase starts; the listener later reads MyIAP.GetPlace
        /// when reporting gold or sapphire.
        /// </summary>
        public void BuyItem(ShopTemplate template)
        {
            MyIAP.SetPlace("Shop");
            MyIAP.instance.Buy(template.name);
        }

        /// <summary>
        /// Grows the pool until index i exists, then returns that slot. For example, with two slots
        /// pooled and i = 4, clones Item_2, Item_3 and Item_4 are created. The scale is reset
        /// because SetParent keeps the world transform.
        /// </summary>
        PanelShopSlotTemplate GetChild(int i)
        {
            while (i >= childObject.Count)
            {
                var o = Instantiate(panelTemplateRectTransform.gameObject);
                var t = o.GetComponent<RectTransform>();
                o.SetActive(true);
                o.name = "Item_" + i;
                t.SetParent(panelContentRectTransform);
                o.transform.localScale = Vector3.one;

                childObject.Add(o.GetComponent<PanelShopSlotTemplate>());
            }

            return childObject[i];
        }

        /// <summary>
        /// True as soon as an ad-paid template of the type has never been claimed, or its last
        /// claim plus time minutes is before the network UTC time. For example, a claim at 10:00
        /// with time 30 counts from 10:30 on. The result is false when no such template is ready or
        /// none exists.
        /// </summary>
        public bool CheckIndicatorShopType(ShopItemType shopItemType)
        {
            ShopTemplate[] shopTemplates = Array.FindAll(ParseObjects.instance.shop.Templates,
                itm => itm.type == shopItemType && itm.currency == Currency.ADS);
            DateTime timeUtcNow = MyNetworkTime.Instance.GetTimeUTC();

            foreach (ShopTemplate shopTemplate in shopTemplates)
            {
                PurchaseTemplate purchaseTemplate =
                    ParseObjects.instance.PurchasesSave.Items.Find(itm => itm.name == shopTemplate.name);
                if (purchaseTemplate != null)
                {
                    if (purchaseTemplate.dateTime.AddMinutes(shopTemplate.time) < timeUtcNow)
                    {
                        return true;
                    }
                }
                else
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Does nothing except on the first frame after Show.
        /// </summary>
        void Update()
        {
            if (!needUpdate)
            {
                return;
            }
            needUpdate = false;

            UpdateContent();
        }
    }
}
