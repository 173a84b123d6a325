/*
 * Builds the shop page under the option screen, the reward and offer windows it uses, and the
 * MyIAP and main-thread runner roots. Build creates the reward window first so that the gold page
 * can keep it, then the shop page with its tab group, the item shop and the paged offer cards. A
 * single SalesPanelAddon on the shop object is shared. The item shop fills its category badges and
 * card widgets, the pages builder stores it, and Build then gives it the gold page and the
 * add-coins ribbon. The offer cards get their click listeners in a kit.Late callback, after the
 * page scroller has initialised its page.
 */
using System;
using Survival.Interface.Game.Offer;
using Survival.Interface.Game.Sales;
using Survival.Interface.Game.Shop;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The shop page of the option screen (tabs Items / Gold / Sapphire / Special, the item shop
    /// with its categories and card, the swiped pages of offer cards, the sale marks), the reward
    /// and offer windows, the store (MyIAP) and the main-thread runner.
    /// </summary>
    public static class ShopScene
    {
        /// <summary>
        /// The PanelOption that the shop is parented to must be findable when Build runs.
        /// </summary>
        public static void Build(SceneKit kit)
        {
            kit.Root("IAP").AddComponent<MyIAP>();
            // Unlike SettingsScene.Build, this adds a DoOnMainThread root without first checking
            // for one.
            kit.Root("DoOnMainThread").AddComponent<DoOnMainThread>();
            // The project's camera prefab for pet previews carries a Camera.
            ((GameObject)Resources.Load("prefab/NPC_UI/CameraUI")).AddComponent<Camera>();

            // The reward window is built before the shop so that BuildPages can hand it to the
            // gold page.
            var reward = BuildReward(kit);
            BuildOfferBuy(kit);

            // The option screen's frame (MenuScene) moves this panel into its shop page.
            var shop = kit.Ui("PanelShop", kit.Find<PanelOption>().transform).AddComponent<PanelShop>();
            // This one addon on the shop object is filled in by BuildItemShop, stored by
            // BuildPages and completed at the end of Build.
            var sales = shop.gameObject.AddComponent<SalesPanelAddon>();
            shop.SalesAddon = sales;
            sales.BonusSprite = Resources.Load<Sprite>("UI/Shop/Bonus");
            sales.DiscountSprite = Resources.Load<Sprite>("UI/Shop/Discount");
            var t = shop.transform;

            var tabs = kit.Ui("ShopTabs", t);
            var group = tabs.AddComponent<ToggleGroup>();
            // Four tabs share one ToggleGroup, and the first (Items) starts on. The order of names
            // fixes toggleGroup indices 0 to 3, which the indicator lines below rely on.
            var names = new[] { "TabItems", "TabGold", "TabSapphire", "TabSpecial" };
            shop.toggleGroup = new Toggle[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                var toggle = kit.Toggle(tabs.transform, names[i], i == 0, group);
                toggle.onValueChanged.AddListener(on =>
                {
                    // A switch inside the group fires onValueChanged on the tab turned off as well
                    // as on the one turned on, so only the newly selected tab calls SetSelectType.
                    if (on)
                        shop.SetSelectType();
                });
                shop.toggleGroup[i] = toggle;
            }
            // Index 1 is TabGold and index 2 is TabSapphire, so each indicator sits on its
            // currency tab.
            shop.GoldIndicator = kit.Image(shop.toggleGroup[1].transform, "GoldIndicator").gameObject;
            shop.SapphireIndicator = kit.Image(shop.toggleGroup[2].transform, "SapphireIndicator").gameObject;
            shop.RestoreButton = kit.Button(t, "BtnRestore", shop.RestorePurchase, "Restore purchases").gameObject;
            shop.RestoreButton.SetActive(false);

            // BuildItemShop has to run before the ribbon line below, which reads the btnAddCoin it
            // creates.
            shop.shopItem = BuildItemShop(kit, shop, sales);
            shop.shopGold = BuildPages(kit, shop, sales, reward);
            sales.PanelGold = shop.shopGold;
            // The ribbon is parented to the item shop's + Gold button but is stored on the sales
            // addon, and it starts hidden.
            sales.AddCoinsRibbon = kit.Image(shop.shopItem.btnAddCoin.transform, "AddCoinsRibbon").gameObject;
            sales.AddCoinsRibbon.SetActive(false);
        }

        /// <summary>
        /// Builds a root-level RewardPanel with a title, currency icon, reward text and OK button.
        /// Only its inner window is hidden, so the RewardPanel object stays active.
        /// </summary>
        static RewardPanel BuildReward(SceneKit kit)
        {
            var reward = kit.Ui("RewardPanel", null).AddComponent<RewardPanel>();
            reward.window = kit.Ui("RewardWindow", reward.transform);
            kit.Text(reward.window.transform, "RewardTitle", "Reward");
            reward.imgCurrency = kit.Image(reward.window.transform, "RewardIcon");
            reward.textRewards = kit.Text(reward.window.transform, "RewardText");
            kit.Button(reward.window.transform, "BtnRewardOk", reward.Close, "OK");
            reward.window.SetActive(false);
            return reward;
        }

        /// <summary>
        /// Builds a root-level PanelOfferBuy whose inner panel starts hidden. Its close button
        /// hides that inner panel directly instead of calling a panel method.
        /// </summary>
        static void BuildOfferBuy(SceneKit kit)
        {
            var offer = kit.Ui("PanelOfferBuy", null).AddComponent<PanelOfferBuy>();
            offer.panel = kit.Ui("OfferWindow", offer.transform);
            kit.Button(offer.panel.transform, "BtnCloseOffer", () => offer.panel.SetActive(false), "X");
            offer.panel.SetActive(false);
        }

        /// <summary>
        /// Builds the item shop and its detail card, filling PanelShopItem, PanelShopItemSelect,
        /// PanelShopItemIngredients and the shared sales addon, and links the pairs both ways
        /// through panelShop, panelShopItem and panelShopItemSelect.
        /// </summary>
        static PanelShopItem BuildItemShop(SceneKit kit, PanelShop shop, SalesPanelAddon sales)
        {
            var item = kit.Ui("PanelShopItem", shop.transform).AddComponent<PanelShopItem>();
            item.panelShop = shop;
            var t = item.transform;
            item.backDisable = Resources.Load<Sprite>("UI/Shop/SectionOff");
            item.backEnable = Resources.Load<Sprite>("UI/Shop/SectionOn");

            // Category buttons, in the order of PanelShopItem's category map; each has a sale badge.
            var categories = new[] { "BtnResources", "BtnInstruments", "BtnWeapons", "BtnClothes", "BtnBuildings" };
            // The four arrays are sized from categories, so index i refers to the same category in
            // each of them.
            item.Sections = new GameObject[categories.Length];
            item.imgSections = new Image[categories.Length];
            sales.GroupSaleImages = new Image[categories.Length];
            sales.GroupSaleText = new Text[categories.Length];
            for (int i = 0; i < categories.Length; i++)
            {
                // index copies i so that each button selects its own category; capturing i would
                // pass 5 to every button.
                int index = i;
                // Substring(3) removes the Btn prefix, so BtnWeapons is labelled Weapons.
                var button = kit.Button(t, categories[i], () => item.SetSelectType(index), categories[i].Substring(3));
                item.Sections[i] = button.gameObject;
                item.imgSections[i] = button.GetComponent<Image>();
                // Each sale badge is a child of its category button, holds its SaleText, and
                // starts hidden.
                sales.GroupSaleImages[i] = kit.Image(button.transform, "SaleBadge");
                sales.GroupSaleText[i] = kit.Text(sales.GroupSaleImages[i].transform, "SaleText");
                sales.GroupSaleImages[i].gameObject.SetActive(false);
            }
            item.btnAddCoin = kit.Button(t, "BtnAddCoin", shop.AddGold, "+ Gold").gameObject;

            item.panelInventoryIsFull = kit.Ui("PanelInventoryIsFull", t);
            // The text is looked up through Localization at build time, so it stays in the
            // language that was current when the scene was built.
            kit.Text(item.panelInventoryIsFull.transform, "Text", Localization.GetText("#InventoryIsFull"));
            kit.Button(item.panelInventoryIsFull.transform, "BtnInventoryFullOk", item.PanelInventoryIsFullHide, "OK");
            item.panelInventoryIsFull.SetActive(false);

            var select = kit.Ui("PanelShopItemSelect", t).AddComponent<PanelShopItemSelect>();
            item.panelSelectItem = select;
            select.panelShopItem = item;
            var s = select.transform;
            // FadePanel is the Card object; the icon, name, count badge and the sale widgets below
            // are all parented to it.
            select.FadePanel = kit.Ui("Card", s).transform;
            var card = select.FadePanel;
            select.imgIcon = kit.Image(card, "ItemIcon");
            select.textName = kit.Text(card, "ItemName");
            select.imgCount = kit.Image(card, "CountBadge");
            select.textCount = kit.Text(select.imgCount.transform, "Count");
            select.panelInfo = kit.Ui("PanelInfo", s);
            select.textDesc = kit.Text(select.panelInfo.transform, "ItemDesc");
            select.btnInfo = kit.Button(select.panelInfo.transform, "BtnInfo", select.ShowInfo, "Contents");
            select.btnPrev = kit.Button(s, "BtnPrev", select.btnPrevClick, "<");
            select.btnNext = kit.Button(s, "BtnNext", select.btnNextClick, ">");
            // Buy has no label; its Cost text and currency icon are added as children of the
            // button.
            select.btnBuy = kit.Button(s, "BtnBuy", select.Buy);
            select.textCost = kit.Text(select.btnBuy.transform, "Cost");
            select.CurrencyIcon = kit.Image(select.btnBuy.transform, "CurrencyIcon");
            // The timer panel starts hidden, and select keeps only its Timer text.
            var timer = kit.Ui("TimerPanel", s);
            select.TimerText = kit.Text(timer.transform, "Timer");
            timer.SetActive(false);

            // The sale widgets of the item card.
            sales.NewPricePlank = kit.Image(card, "NewPricePlank").gameObject;
            sales.NewPriceText = kit.Text(sales.NewPricePlank.transform, "NewPrice");
            sales.PricePercentCoefRibbon = kit.Image(card, "DiscountRibbon").gameObject;
            sales.PricePercentCoefText = kit.Text(sales.PricePercentCoefRibbon.transform, "DiscountPercent");
            sales.NewQuantityRibbon = kit.Image(card, "BonusRibbon").gameObject;
            sales.MainItemsCounText = kit.Text(sales.NewQuantityRibbon.transform, "BonusCount");
            sales.AddedItemCountText = kit.Text(sales.NewQuantityRibbon.transform, "BonusAdded");
            // All three sale widgets of the card start hidden.
            foreach (var widget in new[] { sales.NewPricePlank, sales.PricePercentCoefRibbon, sales.NewQuantityRibbon })
                widget.SetActive(false);

            // Like the news list, the ingredients list has a Content area and a hidden row
            // template; the list itself starts hidden and its X button calls Hide.
            var ingredients = kit.Ui("PanelIngredients", s).AddComponent<PanelShopItemIngredients>();
            select.panelShopItemIngredients = ingredients;
            ingredients.panelShopItemSelect = select;
            ingredients.panelContentRectTransform = (RectTransform)kit.Ui("Content", ingredients.transform).transform;
            var row = kit.Ui("IngredientRow", ingredients.transform).AddComponent<PanelShopItemIngredientTemplate>();
            row.imgIcon = kit.Image(row.transform, "Icon");
            row.textName = kit.Text(row.transform, "Name");
            row.textCount = kit.Text(row.transform, "Count");
            row.gameObject.SetActive(false);
            ingredients.panelTemplateRectTransform = (RectTransform)row.transform;
            kit.Button(ingredients.transform, "BtnCloseContents", ingredients.Hide, "X");
            ingredients.gameObject.SetActive(false);
            return item;
        }

        /// <summary>
        /// Builds the gold page with a ShopPageScroller that shows three cards per page, page
        /// markers copied from a hidden marker template, and the card template from BuildCard.
        /// </summary>
        static PanelShopGold BuildPages(SceneKit kit, PanelShop shop, SalesPanelAddon sales, RewardPanel reward)
        {
            var gold = kit.Ui("PanelShopGold", shop.transform).AddComponent<PanelShopGold>();
            gold.RewardPanel = reward;
            gold.SalesAddon = sales;
            var pages = kit.Ui("Pages", gold.transform).AddComponent<ShopPageScroller>();
            gold.PageScroller = pages;
            pages.ItemsToPage = 3;
            pages.PageMarkersHolder = kit.Ui("PageMarkers", gold.transform).transform;
            pages.MarkerTemplate = kit.Image(gold.transform, "PageMarker").gameObject;
            pages.MarkerTemplate.SetActive(false);
            pages.SelectedPageSprite = Resources.Load<Sprite>("UI/Shop/PageSelected");
            pages.NormalPageSprite = Resources.Load<Sprite>("UI/Shop/PageNormal");
            // BuildCard returns the hidden card object, which serves as the template and is not a
            // card in use.
            pages.SlotTemplate = BuildCard(kit, gold);
            // The scene holds the page's three cards, each button pressing its own card.
            kit.Late(() =>
            {
                // InitializePage runs in the late callback, and the listeners are added after it,
                // so the cards it sets up receive them. Passing true includes inactive cards, so a
                // card hidden at that moment still gets its listener.
                pages.InitializePage();
                foreach (var card in pages.GetComponentsInChildren<PanelShopSlotTemplate>(true))
                    card.GetComponent<Button>().onClick.AddListener(card.ClickItem);
            });
            return gold;
        }

        // One offer card; the page scroller clones it three times (Item_0..Item_2).
        static GameObject BuildCard(SceneKit kit, PanelShopGold gold)
        {
            // The card root is a Button, so a press anywhere on the card reaches the listener
            // added in BuildPages.
            var button = kit.Button(gold.transform, "Card");
            var card = button.gameObject.AddComponent<PanelShopSlotTemplate>();
            var t = card.transform;
            card.panelShop = gold;
            card.itemIconTemplateButton = button;
            card.textCurrencyAdd = kit.Text(t, "Title");
            card.imgItem = kit.Image(t, "Icon");
            // The model's RawImage sits on a child of the ModelBack image, which is itself created
            // on the card.
            card.RawImageItem = kit.Ui("Model", kit.Image(t, "ModelBack").transform).AddComponent<RawImage>();
            card.imgCurrency = kit.Image(t, "CurrencyIcon");
            card.textCost = kit.Text(t, "Cost");
            card.imgCost = kit.Image(t, "CostIcon");
            card.BonusRibbon = kit.Image(t, "BonusRibbon").gameObject;
            card.BonusText = kit.Text(card.BonusRibbon.transform, "BonusText");
            var timer = kit.Ui("TimerPanel", t);
            card.FreeText = kit.Text(timer.transform, "FreeText");
            card.TimerText = kit.Text(timer.transform, "Timer");
            card.DescriptionText = kit.Text(kit.Ui("DescriptionBox", t).transform, "Description");
            // bestPurchase holds the two ribbon objects in a fixed order: index 0 is RibbonBest
            // and index 1 is RibbonPopular.
            card.bestPurchase = new[] { kit.Image(t, "RibbonBest").gameObject, kit.Image(t, "RibbonPopular").gameObject };
            card.GroundBack = Resources.Load<Sprite>("UI/Shop/GroundBack");
            card.CloudsBack = Resources.Load<Sprite>("UI/Shop/CloudsBack");
            card.panelSnuck = kit.Ui("PanelSnuck", t);
            // The template card is left inactive.
            button.gameObject.SetActive(false);
            return button.gameObject;
        }
    }
}
