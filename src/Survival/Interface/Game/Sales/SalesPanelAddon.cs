/*
 * Marks shop UI with the current sale from SalesChecker. UpdateCurrentSale lights one category
 * toggle per category the sale covers, using the bonus or discount sprite and label.
 * UpdateShopItemSale first hides the per-item ribbons, then shows either an added-quantity ribbon
 * or a new-price plank with a percent for the given item. Sales come in four kinds: group
 * discount, group bonus, category bonus and category discount. Each dispatch tests them with
 * CastHelper.Cast in that order. Init must run before any toggle update, because it builds the
 * category-to-slot map that UpdateCategoryToggles indexes, and it then calls OnEnable directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Survival.Interface.Game.Shop;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Sales
{
    public class SalesPanelAddon : MonoBehaviour
    {
        public Sprite BonusSprite;
        public Sprite DiscountSprite;

        [Header("Toggles")] public Image[] GroupSaleImages;
        public Text[] GroupSaleText;

        [Header("New Price"), Space(10)] public GameObject NewPricePlank;
        public Text NewPriceText;
        public GameObject PricePercentCoefRibbon;
        public Text PricePercentCoefText;


        [Space(10), Header("New Quantity")] public GameObject NewQuantityRibbon;
        public Text MainItemsCounText;
        public Text AddedItemCountText;

        [Space(10), Header("Add Coins")] public GameObject AddCoinsRibbon;
        public PanelShopGold PanelGold;

        /// <summary>
        /// Maps each ShopCategory to a toggle slot from 0 to 4. GOLD and SAPPHIRE map to no-op
        /// actions so that indexing with them does nothing instead of throwing. A category with no
        /// entry would raise KeyNotFoundException from the dictionary indexer.
        /// </summary>
        private Dictionary<ShopCategory, Action<Sprite, string>> _categoryToggleActions;

        /// <summary>
        /// Only UpdateCurrentSale calls this, before it re-enables the toggles the current sale
        /// covers, so toggles left over from an earlier sale do not stay visible.
        /// </summary>
        private void SetOffSalesSprites()
        {
            foreach (var image in GroupSaleImages)

            {
                image.gameObject.SetActive(false);
            }
        }

        private void SetCategorySaleToggle(int i, Sprite sprite, string key)
        {
            // Slots beyond the image array are ignored. GroupSaleText is indexed with the same i,
            // so the two arrays are treated as parallel.
            if (i >= GroupSaleImages.Length) return;
            GroupSaleImages[i].sprite = sprite;
            GroupSaleImages[i].gameObject.SetActive(true);
            GroupSaleText[i].text = Localization.GetText(key);
        }

        private void SetNewItemAmount(ShopTemplate shopItem, int addAmount)
        {
            NewQuantityRibbon.SetActive(true);
            // A single-item pack shows its base amount plus the extra, for example "x3" and "+1".
            // A multi-item pack shows only the added value as "x" with an empty plus text.
            if (shopItem.items.Length == 1)
            {
                MainItemsCounText.text = "x" + shopItem.items[0].amount;
                AddedItemCountText.text = "+" + addAmount;
            }
            else
            {
                MainItemsCounText.text = "x" + addAmount;
                AddedItemCountText.text = string.Empty;
            }
        }

        private void SetNewItemPrice(ShopTemplate shopItem, CategoryDiscountSaleParams discParams)
        {
            // The coefficient is the fraction of the price kept, so 0.7 shows as "-30%".
            var discountPercent = Mathf.RoundToInt((1 - discParams.SaleCostCoef) * 100);
            PricePercentCoefText.text = "-" + discountPercent + "%";

            // The new price is floored, so a cost of 99 with a coefficient of 0.7 gives 69.3,
            // which shows as 69.
            SetNewItemPrice(shopItem, Mathf.FloorToInt(shopItem.cost * discParams.SaleCostCoef));
        }

        /// <summary>
        /// The percent ribbon is shown here too, but only the overload above writes its text.
        /// </summary>
        private void SetNewItemPrice(ShopTemplate shopItem, float newPrice)
        {
            NewPricePlank.SetActive(true);
            NewPriceText.text = newPrice.ToString();
            PricePercentCoefRibbon.SetActive(true);
        }

        #region Update UI

        /// <summary>
        /// Runs before every item update, so that an item without a sale does not keep the ribbons
        /// of the item shown before it.
        /// </summary>
        private void SetOffItemSaleElements()
        {
            NewPricePlank.SetActive(false);
            PricePercentCoefRibbon.SetActive(false);
            NewQuantityRibbon.SetActive(false);
        }

        private void UpdateCategoryToggles(CategorySaleParams category)
        {
            CategoryDiscountSaleParams discSale;
            CategoryBonusSaleParams bonSale;

            // Bonus is tested before discount. A params object that is neither leaves the toggles
            // unchanged.
            if (CastHelper.Cast(category, out bonSale))
            {
                _categoryToggleActions[bonSale.SaleCategory](BonusSprite, "#Bonus");
            }
            else if (CastHelper.Cast(category, out discSale))
            {
                _categoryToggleActions[discSale.SaleCategory](DiscountSprite, "#Discount");
            }
        }

        private void UpdateCategorySale(IEnumerable<CategorySaleParams> categories)
        {
            foreach (var category in categories)
            {
                UpdateCategoryToggles(category);
            }
        }

        /// <summary>
        /// Looks up the sale entry whose SaleCategory equals the item's category. Any sale that is
        /// not a CategoryBonusSale is cast as a CategoryDiscountSale.
        /// </summary>
        private void UpdateCategoryCurrentItemShopInterface(ShopTemplate shopItem, Sale catSale)
        {
            CategoryBonusSale bonSale;
            CategoryDiscountSale discSale;
            CategorySaleParams catSaleParams;

            if (CastHelper.Cast(catSale, out bonSale))
                catSaleParams =
                    bonSale.CategoriesSale
                        .ToList()
                        .Find(x => x.SaleCategory == shopItem.Category);
            else
            {
                CastHelper.Cast(catSale, out discSale);
                catSaleParams =
                    discSale.CategoriesSale
                        .ToList()
                        .Find(x => x.SaleCategory == shopItem.Category);
            }

            // When the item's category is not part of the sale, nothing is shown, and the ribbons
            // stay hidden from UpdateShopItemSale.
            if (catSaleParams == null)

                return;


            CategoryDiscountSaleParams discParams;
            CategoryBonusSaleParams bonParams;


            if (CastHelper.Cast(catSaleParams, out bonParams))
            {
                int addedAmount;
                // For a single-item pack the coefficient multiplies the base amount. For a
                // multi-item pack the coefficient itself, truncated to int, is the added amount.
                if (shopItem.items.Length == 1)
                {
                    var newAddamount = shopItem.items[0].amount * bonParams.SaleQuantityCoef;
                    // The bonus is at least one item. With amount 3 and coefficient 1.2, 3.6 adds
                    // only 0.6, so the total is raised to 4 and the result is +1. With amount 10
                    // and coefficient 1.5 the total is 15, giving +5.
                    if (newAddamount - shopItem.items[0].amount < 1)
                        newAddamount = shopItem.items[0].amount + 1;
                    // Only the extra count is printed after "+", as "x3 +1".
                    addedAmount = Mathf.FloorToInt(newAddamount) - shopItem.items[0].amount;
                }
                else
                    addedAmount = (int) bonParams.SaleQuantityCoef;

                SetNewItemAmount(shopItem, addedAmount);
            }
            else if (CastHelper.Cast(catSaleParams, out discParams))
            {
                SetNewItemPrice(shopItem, discParams);
            }
        }

        /// <summary>
        /// Goods are matched to the item by shop template name. Any sale that is not a
        /// GroupDiscountGoodSale is cast as a GroupBonusGoodSale.
        /// </summary>
        private void UpdateGroupCurrentItemShopInterface(ShopTemplate shopItem, Sale groupGoodSale)
        {
            GroupBonusGoodSale groupBonSale;
            GroupDiscountGoodSale groupDiscSale;

            SoleGoodSale soleGoodSale;

            if (CastHelper.Cast(groupGoodSale, out groupDiscSale))
                soleGoodSale =
                    groupDiscSale.SaleGoods.ToList().Find(x => x.ShopName == shopItem.name);
            else
            {
                CastHelper.Cast(groupGoodSale, out groupBonSale);
                soleGoodSale =
                    groupBonSale.SaleGoods.ToList().Find(x => x.ShopName == shopItem.name);
            }

            if (soleGoodSale == null)
                return;

            SoleBonusGoodSale soleBonGoodSale;
            SoleDiscountGoodSale soleDiscGoodSale;

            if (CastHelper.Cast(soleGoodSale, out soleBonGoodSale))
            {
                // For a sole good the added amount comes straight from the sale, with no
                // coefficient and no minimum.
                SetNewItemAmount(shopItem, soleBonGoodSale.AddItemsAmount);
            }
            else if (CastHelper.Cast(soleGoodSale, out soleDiscGoodSale))
            {
                // ShopNewCost is shown as given. No percent text is computed on this path.
                SetNewItemPrice(shopItem, soleDiscGoodSale.ShopNewCost);
            }
        }

        /// <summary>
        /// Derives the distinct shop categories of the sale's goods and lights one toggle per
        /// category. The kind of params object created decides whether each toggle gets the
        /// discount or the bonus sprite and label.
        /// </summary>
        private void UpdateGroupSale(Sale groupGoodSale)
        {
            GroupBonusGoodSale groupBonGoodSale;
            GroupDiscountGoodSale groupDiscGoodSale;

            IEnumerable<ShopCategory> categories = null;

            CategorySaleParams catSaleParams;

            if (CastHelper.Cast(groupGoodSale, out groupDiscGoodSale))
            {
                // Select and Distinct are deferred, so GetTemplate runs only when the foreach
                // below enumerates. By then an empty SaleGoods list has already returned.
                categories = groupDiscGoodSale.SaleGoods
                    .AsEnumerable()
                    .Select(q => ParseObjects.instance.shop.GetTemplate(q.ShopName).Category).Distinct();
                if (!groupDiscGoodSale.SaleGoods.Any())
                    return;
                catSaleParams = new CategoryDiscountSaleParams();
            }
            else
            {
                CastHelper.Cast(groupGoodSale, out groupBonGoodSale);
                categories = groupBonGoodSale.SaleGoods
                    .AsEnumerable()
                    .Select(q => ParseObjects.instance.shop.GetTemplate(q.ShopName).Category).Distinct();
                if (!groupBonGoodSale.SaleGoods.Any())
                    return;
                catSaleParams = new CategoryBonusSaleParams();
            }


            foreach (var category in categories)
            {
                // One params object is reused, with only SaleCategory overwritten on each pass.
                // This works because UpdateCategoryToggles reads the category immediately.
                catSaleParams.SaleCategory = category;
                UpdateCategoryToggles(catSaleParams);
            }
        }

        #endregion

        #region Public API

        /// <summary>
        /// Called for each shown item. It reads CurrentSale, which UpdateCurrentSale fills from the
        /// parsed user sale when it is empty.
        /// </summary>
        public void UpdateShopItemSale(ShopTemplate shopItem)
        {
            SetOffItemSaleElements();
            // With no active sale, the item keeps the hidden state set just above.
            if (SalesChecker.Instance.CurrentSale.ActiveSale == null) return;
            GroupDiscountGoodSale groupDiscSale;

            if (CastHelper.Cast(SalesChecker.Instance.CurrentSale.ActiveSale, out groupDiscSale))
                UpdateGroupCurrentItemShopInterface(shopItem, groupDiscSale);
            else
            {
                GroupBonusGoodSale groupBonusSale;
                if (CastHelper.Cast(SalesChecker.Instance.CurrentSale.ActiveSale, out groupBonusSale))
                    UpdateGroupCurrentItemShopInterface(shopItem, groupBonusSale);
                else
                {
                    CategoryBonusSale catBonusSale;
                    if (CastHelper.Cast(SalesChecker.Instance.CurrentSale.ActiveSale, out catBonusSale))
                        UpdateCategoryCurrentItemShopInterface(shopItem, catBonusSale);
                    else
                    {
                        CategoryDiscountSale catDiscSale;
                        if (CastHelper.Cast(SalesChecker.Instance.CurrentSale.ActiveSale, out catDiscSale))
                            UpdateCategoryCurrentItemShopInterface(shopItem, catDiscSale);
                    }
                }
            }
        }

        public void UpdateCurrentSale()
        {
            // Falls back to the user sale parsed by ParseObjects the first time.
            if (SalesChecker.Instance.CurrentSale == null)
                SalesChecker.Instance.CurrentSale = ParseObjects.instance.CurrentUserSale;

            // All toggles are hidden first, so only categories in the current sale end up visible.
            SetOffSalesSprites();
            GroupDiscountGoodSale groupDiscSale;
            if (CastHelper.Cast(SalesChecker.Instance.CurrentSale.ActiveSale, out groupDiscSale))
                UpdateGroupSale(groupDiscSale);
            else
            {
                GroupBonusGoodSale groupBonSale;
                if (CastHelper.Cast(SalesChecker.Instance.CurrentSale.ActiveSale, out groupBonSale))
                    UpdateGroupSale(groupBonSale);
                else
                {
                    CategoryBonusSale catBonSale;
                    if (CastHelper.Cast(SalesChecker.Instance.CurrentSale.ActiveSale, out catBonSale))
                        UpdateCategorySale(catBonSale.CategoriesSale);
                    else
                    {
                        CategoryDiscountSale catDiscSale;
                        if (CastHelper.Cast(SalesChecker.Instance.CurrentSale.ActiveSale, out catDiscSale))
                            UpdateCategorySale(catDiscSale.CategoriesSale);
                    }
                }
            }
        }

        #endregion

        #region Monobehaviour+

        public void Init()
        {
            // Must be built before OnEnable runs below, since UpdateCurrentSale reaches
            // UpdateCategoryToggles, which indexes this map.
            _categoryToggleActions = new Dictionary<ShopCategory, Action<Sprite, string>>
            {
                {ShopCategory.Resources, (sprite, key) => SetCategorySaleToggle(0, sprite, key)},
                {ShopCategory.Instruments, (sprite, key) => SetCategorySaleToggle(1, sprite, key)},
                {ShopCategory.Weapons, (sprite, key) => SetCategorySaleToggle(2, sprite, key)},
                {ShopCategory.Clothes, (sprite, key) => SetCategorySaleToggle(3, sprite, key)},
                {ShopCategory.Buildings, (sprite, key) => SetCategorySaleToggle(4, sprite, key)},
                {ShopCategory.GOLD, (sprite, key) => { }},
                {ShopCategory.SAPPHIRE, (sprite, key) => { }}
            };
            OnEnable();
        }

        private void OnEnable()
        {
            UpdateCurrentSale();
        }

        private void OnDisable()
        {
            // Hiding the panel clears MApplication.fullMenu.
            MApplication.fullMenu = false;
        }

        private void Update()
        {
        }

        #endregion
    }
}
