/*
 * Root shop window that switches between the item page and the currency and special pages driven
 * by a toggle group, and routes offers, purchases and ad rewards. The selected type comes from the
 * first toggle that is on. A page is rebuilt only on the first selection after enabling or when
 * the type changes. _tapShopOpened tracks this and is reset on disable, which also logs the exit
 * and clears the ParseObjects shop. Gold and sapphire indicators come from shopGold checks cached
 * in two fields. CheckSpecialOffer picks one offer by a fixed priority, and OpenSpecialOffer can
 * then jump to it.
 */
using System.Collections.Generic;
using Survival.Incendent;
using Survival.Interface.Game.Offer;
using Survival.Interface.Game.Sales;
using Survival.Save;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Shop
{
    public class PanelShop : MonoBehaviour
    {
        public PanelShopGold shopGold;

        public PanelShopItem shopItem;

        public ShopItemType selectType;

        public Toggle[] toggleGroup;

        public SalesPanelAddon SalesAddon;

        public ShopTemplate SelectedShopTemplate;

        public GameObject GoldIndicator;

        public GameObject SapphireIndicator;

        public GameObject RestoreButton;

        public string AdsCategory = "Shop";

        public string ShopCategory = "Shop";

        public List<PetUIModel> NpcPrefabs = new List<PetUIModel>();

        private void OnEnable()
        {
            // The restore button is only switched on here, for the iOS market, and never switched
            // off.
            if (BuildSettings.Market == TargetMarket.IOS)
                RestoreButton.SetActive(true);
            SetSelectType();

            CheckShopIndicator();
            UpdateIndicators();
        }

        private bool _goldIndicator;
        private bool _sapphireIndicator;
        private bool _tapShopOpened;

        public void UpdateIndicators()
        {
            GoldIndicator.SetActive(_goldIndicator);
            SapphireIndicator.SetActive(_sapphireIndicator);
        }

        /// <summary>
        /// Refreshes the cached flags that UpdateIndicators applies, so it must run first. It
        /// returns true when either currency has an indicator.
        /// </summary>
        public bool CheckShopIndicator()
        {
            _goldIndicator = shopGold.CheckIndicatorShopType(ShopItemType.GOLD);
            _sapphireIndicator = shopGold.CheckIndicatorShopType(ShopItemType.SAPPHIRE);

            if (_goldIndicator || _sapphireIndicator)
                return true;
            return false;
        }

        /// <summary>
        /// Priority is sapphire first, then the axe, then the pickaxe, then gold. The axe and
        /// pickaxe offers apply only when the player lacks that weapon type and
        /// SavePurchases.CheckActive is true for its product.
        /// </summary>
        public SpectialOfferType CheckSpecialOffer()
        {
            if (shopGold.CheckIndicatorShopType(ShopItemType.SAPPHIRE))
                return SpectialOfferType.Sapphire;

            if (MyPlayer.instance.items.GetItemType(WeaponType.Axe) == null &&
                SavePurchases.CheckActive("Primal_Axe"))
                return SpectialOfferType.Axe;

            if (MyPlayer.instance.items.GetItemType(WeaponType.Pickaxe) == null &&
                SavePurchases.CheckActive("Primal_Pickaxe"))
                return SpectialOfferType.PickAxe;

            if (shopGold.CheckIndicatorShopType(ShopItemType.GOLD))

                return SpectialOfferType.Gold;

            return SpectialOfferType.None;
        }

        public void OpenSpecialOffer(SpectialOfferType offerType)
        {
            switch (offerType)
            {
                case SpectialOfferType.Sapphire:
                    SetSelectType(ShopItemType.SAPPHIRE);
                    break;
                case SpectialOfferType.Gold:
                    SetSelectType(ShopItemType.GOLD);
                    break;
                // Special is never returned by CheckSpecialOffer but can be requested directly.
                case SpectialOfferType.Special:
                    SetSelectType(ShopItemType.SPECIAL);
                    break;
                case SpectialOfferType.Axe:
                    SelectItem(ParseObjects.instance.items.GetTemplate("Primal_Axe"));
                    break;
                case SpectialOfferType.PickAxe:
                    SelectItem(ParseObjects.instance.items.GetTemplate("Primal_Pickaxe"));
                    break;
                case SpectialOfferType.None:
                    break;
            }
        }


        private void OnDisable()
        {
            _tapShopOpened = false;
            MyAnalytics.ShopExit(selectType);

            ParseObjects.instance.ClearShop();
        }

        public void SetSelectType()
        {
            // With no toggle on, GetActiveToggle returns 0, which means ITEM. An index above 3
            // keeps the previous selectType.
            var typeNum = GetActiveToggle();

            var oldSelectType = selectType;

            switch (typeNum)
            {
                case 0:
                    selectType = ShopItemType.ITEM;
                    break;
                case 1:
                    selectType = ShopItemType.GOLD;
                    break;
                case 2:
                    selectType = ShopItemType.SAPPHIRE;
                    break;
                case 3:
                    selectType = ShopItemType.SPECIAL;
                    break;
            }

            // Prevents rebuilding the same page on repeated toggle events while still building it
            // once after each enable.
            if (!_tapShopOpened || oldSelectType != selectType)

            {
                SetChild();
                _tapShopOpened = true;
            }
        }

        public void SetSelectType(ShopItemType type)
        {
            // Every toggle is cleared first so that only the requested one is left on. A type
            // outside the four cases selects toggle 0. Unlike the parameterless overload, this
            // always rebuilds the page and does not touch _tapShopOpened.
            foreach (var toggle in toggleGroup)
            {
                toggle.isOn = false;
            }

            var typeNum = 0;

            switch (type)
            {
                case ShopItemType.ITEM:
                    typeNum = 0;
                    break;
                case ShopItemType.GOLD:
                    typeNum = 1;
                    break;
                case ShopItemType.SAPPHIRE:
                    typeNum = 2;
                    break;
                case ShopItemType.SPECIAL:
                    typeNum = 3;
                    break;
            }

            toggleGroup[typeNum].isOn = true;
            SetChild();
        }

        public void SelectItem(ItemTemplate template)
        {
            SceneOption.instance.panelOption.ShowGroup(OptionTabs.Shop);
            // Looks up the shop entry that sells this item, then switches to the item page before
            // selecting it.
            var shop = ParseObjects.instance.shop.GetTemplateWithItem(template.itemName);

            SetSelectType(ShopItemType.ITEM);
            shopItem.SelectItem(shop);
            MyAnalytics.ShopPageView(SceneOption.instance.panelShop.selectType, "OTHER_TAB", SceneOption
                .instance
                .panelShop.shopGold.PageScroller._itemType.ToString());
        }

        private void SetChild()
        {
            if (selectType == ShopItemType.ITEM)
            {
                shopItem.Show();
                shopGold.Hide();
            }
            else
            {
                shopGold.Show(selectType);
                shopItem.Hide();
            }
        }

        private int GetActiveToggle()
        {
            for (var i = 0; i < toggleGroup.Length; i++)
            {
                if (toggleGroup[i].isOn)
                {
                    return i;
                }
            }

            return 0;
        }

        public void BuyItem(ShopTemplate template, string place)
        {
            shopItem.Buy(template, place);
        }

        public void AddGold()
        {
            // The added coins come from shopItem, and the option panel is then switched to toggle
            // 4.
            shopItem.AddCoin();

            SceneOption.instance.panelOption.ChangeToggle(4);
            MyAnalytics.ShopPageView(SceneOption.instance.panelShop.selectType, "NEED_MONEY",
                SceneOption.instance.panelShop.shopGold.PageScroller._itemType.ToString());
        }

        public void OnAdsShow()
        {
            // Without a selected template there is nothing to reward, so ad completion does
            // nothing.
            if (SelectedShopTemplate == null)
                return;

            SceneController.instance.panelInteraction.UpdateIndicator();

            MyAnalytics.ShopAds(AdsCategory, ShopCategory, SelectedShopTemplate.name);
            MyAnalytics.AddCurrency(SelectedShopTemplate.money, "ADS");

            // The reward panel is given the template's items, money and pet, with ADS as the
            // currency source.
            RewardPanel.Instance.Show(SelectedShopTemplate.items, SelectedShopTemplate.money, SelectedShopTemplate.pet,
                Currency.ADS, new ActionEntityWhereFromShop());
        }

        public void RestorePurchase()
        {
            MyIAP.instance.RestorePurchase();
        }
    }
}
