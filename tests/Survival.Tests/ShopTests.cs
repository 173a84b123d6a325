/*
 * Tests the in-game shop through HostGame. Shop starts a new game, sets the gold, sapphire and
 * sale state and opens the shop on its item tab, while the other helpers tap named buttons, read
 * card text, count bag items and drag the special pages. Tests compare balances in Balance, item
 * counts in the player's bag and the text the show command prints. A store purchase is declined
 * unless PurchasingStandIn.PayNextPurchase was called first, and game.Tick advances the time that
 * ad videos, cooldown timers and page moves need.
 */
using System.Collections.Generic;
using Host;
using Stubs;
using Survival.Interface.Game.Sales;
using Survival.Interface.Game.Shop;
using Survival.Save;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

namespace Survival.Tests
{
    public class ShopTests
    {
        // A new game (no tutorial) with the shop open on its first tab.
        static HostGame Shop(float golds = 0, float sapphires = 0, Sale sale = null)
        {
            var game = HostGame.Start(TestData.NewDir());
            game.Run("tap BtnNewGame");
            game.Run("tap NewGameSlot1");
            game.Run("tap BtnTutorialNo");
            // One second of frames after the game starts, before balances and sale are set.
            game.Tick(1);
            // Written after the game is running and before the shop opens, so the opened cards use
            // them; a null sale leaves the shop without sale marks.
            Balance.golds = golds;
            Balance.crystalEgg = sapphires;
            SalesChecker.Instance.CurrentSale.ActiveSale = sale;
            game.Run("call PanelOption.ShowGroup Shop");
            return game;
        }

        static string Show(HostGame game, string name)
        {
            return game.Run("show " + name);
        }

        static int Count(string item)
        {
            // Counts by item id, such as "Golden_Sword", not by display name.
            return MyPlayer.instance.items.GetItemsCountWithName(item);
        }

        static string Card(HostGame game)
        {
            // The selection panel's card, whose text shows name, price, bonus and sale fields.
            return Show(game, "PanelShopItemSelect/Card");
        }

        static bool Interactable(string name)
        {
            return HostGame.FindActive(name).GetComponent<Button>().interactable;
        }

        static void Tap(HostGame game, params string[] names)
        {
            // Each tap's output is checked for "not found", so a misspelled button name fails the
            // test instead of doing nothing.
            foreach (var name in names)
                Assert.DoesNotContain("not found", game.Run("tap " + name));
        }

        static void Swipe(HostGame game, float dx)
        {
            // The drag starts at x 300 and moves by dx: negative goes to the next page and
            // positive back, and one second lets the pages settle.
            var pages = HostGame.FindActive("Pages").GetComponent<ShopPageScroller>();
            pages.OnBeginDrag(new PointerEventData { position = new Vector2(300, 100) });
            pages.OnDrag(new PointerEventData { position = new Vector2(300 + dx, 100) });
            game.Tick(1);
        }

        [Fact]
        public void OpenTheShopAndSwitchTabs()
        {
            var game = Shop();
            // The items tab opens on the resources list, whose first card is Wood.
            Assert.Contains("ItemName \"Wood\"", Card(game));
            Assert.NotNull(HostGame.FindActive("TabGold/GoldIndicator"));
            // The gold tab hides the item panel, and its first offer costs nothing.
            Tap(game, "TabGold");
            game.Tick(1);
            Assert.Null(HostGame.FindActive("PanelShopItem"));
            Assert.Contains("Cost \"Free\"", Show(game, "Pages/Item_0"));
            Tap(game, "TabSapphire");
            game.Tick(1);
            Assert.Contains("Title \"5\"", Show(game, "Pages"));
            Tap(game, "TabSpecial");
            game.Tick(1);
            // The special tab starts on its first page: the egg map shown, the second marker not
            // selected and no fourth card.
            var pages = Show(game, "PanelShopGold");
            Assert.Contains("Egg map", pages);
            Assert.Contains("PageMarker_1 [PageNormal]", pages);
            Assert.DoesNotContain("Item_3", pages);
            Tap(game, "TabItems");
            Assert.Contains("ItemName \"Wood\"", Card(game));
        }

        [Fact]
        public void BrowseCategoriesAndPageThroughItems()
        {
            var game = Shop();
            // Weapons: nothing comes before the first card, so Prev is off; two Next taps reach
            // the x20 pack, and one more the golden sword, the last card, so Next goes off.
            Tap(game, "BtnWeapons");
            Assert.Contains("Wooden club", Card(game));
            Assert.False(Interactable("BtnPrev"));
            Tap(game, "BtnNext", "BtnNext");
            Assert.Contains("x20", Card(game));
            Tap(game, "BtnNext");
            Assert.Contains("Golden sword", Card(game));
            Assert.False(Interactable("BtnNext"));
            Tap(game, "BtnPrev");
            // One back from the sword is the primal arrow pack, the x20 card.
            Assert.Contains("Primal arrow", Card(game));
            Tap(game, "BtnBuildings");
            Assert.Contains("Firecamp", Card(game));
        }

        [Fact]
        public void ViewTheContentsOfABundle()
        {
            var game = Shop();
            Tap(game, "BtnClothes");
            // The first clothes card has no contents, so Info is off; the second is a four-piece
            // bundle.
            Assert.False(Interactable("BtnInfo"));
            Tap(game, "BtnNext", "BtnInfo");
            var rows = Show(game, "PanelIngredients");
            foreach (var item in new[] { "Leather helmet", "Leather jacket", "Leather pants", "Leather boots" })
                Assert.Contains("Name \"" + item + "\"", rows);
            // The contents panel replaces the info panel until it is closed.
            Assert.Null(HostGame.FindActive("PanelInfo"));
            Tap(game, "BtnCloseContents");
            Assert.NotNull(HostGame.FindActive("PanelInfo"));
        }

        [Fact]
        public void BuyForGoldAndSapphireOrGoToGoldWhenShort()
        {
            var game = Shop(golds: 25, sapphires: 3);
            // Wood costs 20 gold: 25 − 20 leaves 5, and 50 wood is added and shown in the reward
            // window.
            Tap(game, "BtnBuy");
            Assert.Equal(5, Balance.golds);
            Assert.Equal(50, Count("Wood"));
            Assert.Contains("Wood x50", Show(game, "RewardWindow"));
            Tap(game, "BtnRewardOk");
            // 5 gold no longer covers wood, so Buy is off; the stone card after it is not bought
            // either and gold stays 5.
            Assert.False(Interactable("BtnBuy"));
            Tap(game, "BtnNext", "BtnBuy");
            Assert.Equal(5, Balance.golds);
            Assert.Equal(0, Count("Stone"));
            // Fiber costs 2 sapphires: 3 − 2 leaves 1, and 20 fiber is added.
            Tap(game, "BtnNext", "BtnBuy");
            Assert.Equal(1, Balance.crystalEgg);
            Assert.Equal(20, Count("Fiber"));
            // Add coin switches to the gold tab.
            Tap(game, "BtnRewardOk", "BtnAddCoin");
            Assert.True(HostGame.FindActive("TabGold").GetComponent<Toggle>().isOn);
            Assert.NotNull(HostGame.FindActive("PanelShopGold"));
        }

        [Fact]
        public void AFullBagShowsThePanelAndChargesNothing()
        {
            var game = Shop(golds: 100);
            // One torch per bag slot fills the bag, so the purchase shows the full panel, charges
            // nothing and adds no wood.
            for (int i = 0; i < MyPlayer.instance.bag.size; i++)
                MyPlayer.instance.AddItem("Torch", 1, "Test");
            Tap(game, "BtnBuy");
            Assert.NotNull(HostGame.FindActive("PanelInventoryIsFull"));
            Assert.Equal(100, Balance.golds);
            Assert.Equal(0, Count("Wood"));
            Tap(game, "BtnInventoryFullOk");
            Assert.Null(HostGame.FindActive("PanelInventoryIsFull"));
        }

        [Fact]
        public void AFreeItemByAdLocksItsCardUntilTheCooldownEnds()
        {
            var game = Shop();
            // The fourth resources card is paid for by watching an ad.
            Tap(game, "BtnNext", "BtnNext", "BtnNext");
            Assert.Contains("Cost \"Free\"", Show(game, "BtnBuy"));
            // The tap plays a rewarded video, and one second later 10 leather is granted.
            Tap(game, "BtnBuy");
            game.Tick(1);
            Assert.Equal(10, Count("Leather"));
            Assert.Contains("Leather x10", Show(game, "RewardWindow"));
            Tap(game, "BtnRewardOk");
            Assert.False(Interactable("BtnBuy"));
            // Two seconds into the cooldown the timer reads 59:5x, so it lasts an hour; 3600 s
            // later the card is open again and its timer panel is gone.
            game.Tick(2);
            Assert.Matches("Timer \"59:5\\d\"", Show(game, "TimerPanel"));
            game.Tick(3600);
            Assert.True(Interactable("BtnBuy"));
            Assert.Null(HostGame.FindActive("PanelShopItemSelect/TimerPanel"));
        }

        [Fact]
        public void AnAdThatDoesNotShowGrantsNothingAndStartsNoCooldown()
        {
            var game = Shop();
            Tap(game, "BtnNext", "BtnNext", "BtnNext");
            // The one loaded video plays elsewhere; the next is not loaded yet.
            MyAppodeal.showRewardedVideo("Add_Food");
            // With no video to show, buying grants no leather, records no purchase and so starts
            // no cooldown, and Buy stays enabled.
            Tap(game, "BtnBuy");
            game.Tick(1);
            Assert.Equal(0, Count("Leather"));
            Assert.Empty(ParseObjects.instance.PurchasesSave.Items);
            Assert.True(Interactable("BtnBuy"));
        }

        [Fact]
        public void ARealMoneyPurchaseFailsUnpaidAndGrantsWhenTheStorePays()
        {
            var game = Shop();
            // The fourth weapons card, the golden sword, costs real money.
            Tap(game, "BtnWeapons", "BtnNext", "BtnNext", "BtnNext");
            Assert.Contains("Cost \"$1.99\"", Show(game, "BtnBuy"));
            // The tap and the following tick together print the decline; the sword is not granted
            // and no reward window opens.
            Assert.Contains("PaymentDeclined", game.Run("tap BtnBuy") + game.Run("tick 1"));
            Assert.Equal(0, Count("Golden_Sword"));
            Assert.Null(HostGame.FindActive("RewardWindow"));

            // After PayNextPurchase the same tap is paid and the sword granted.
            PurchasingStandIn.PayNextPurchase();
            Tap(game, "BtnBuy");
            game.Tick(1);
            Assert.Equal(1, Count("Golden_Sword"));
            Assert.Contains("Golden sword x1", Show(game, "RewardWindow"));
        }

        [Fact]
        public void SwipeTheSpecialPages()
        {
            var game = Shop();
            Tap(game, "TabSpecial");
            game.Tick(1);
            // One left swipe shows the second page with golden tools and the no-ads bundle, and
            // marker 1 is selected.
            Swipe(game, -100);
            var page = Show(game, "PanelShopGold");
            Assert.Contains("Golden tools", page);
            Assert.Contains("No ads bundle", page);
            Assert.DoesNotContain("Egg map", page);
            Assert.Contains("PageMarker_1 [PageSelected]", page);
            // A second left swipe still shows the no-ads bundle, as the second page is the last; a
            // right swipe returns to the first.
            Swipe(game, -100);
            Assert.Contains("No ads bundle", Show(game, "Pages"));
            Swipe(game, 100);
            Assert.Contains("Egg map", Show(game, "Pages"));
            Assert.Contains("PageMarker_0 [PageSelected]", Show(game, "PageMarkers"));
        }

        [Fact]
        public void AnOfferHiddenFromThePagesPutsNoCardOnTwoPages()
        {
            var game = Shop();
            // Owning the egg map hides its offer and the other cards move up: Golden tools ends
            // page one, and page two starts with Survival kit and then the no-ads bundle.
            Balance.eggMap = true;
            Tap(game, "TabSpecial");
            game.Tick(1);
            Assert.Contains("Golden tools", Show(game, "Pages/Item_2"));
            Swipe(game, -100);
            Assert.Contains("Survival kit", Show(game, "Pages/Item_0"));
            Assert.Contains("No ads bundle", Show(game, "Pages/Item_1"));
        }

        [Fact]
        public void BuyACardWithCurrencyOrGoToGoldWhenShort()
        {
            var game = Shop(golds: 200);
            Tap(game, "TabSpecial");
            game.Tick(1);
            Swipe(game, -100);
            // The second page's Item_1 costs 150: 200 − 150 leaves 50, and it grants 10 cooked
            // meat and a torch.
            Tap(game, "Pages/Item_1");
            Assert.Equal(50, Balance.golds);
            Assert.Equal(10, Count("Cooked_Meat"));
            Assert.Equal(1, Count("Torch"));
            // 50 gold is short of 150, so the second tap charges nothing and opens the gold tab.
            Tap(game, "BtnRewardOk", "Pages/Item_1");
            Assert.Equal(50, Balance.golds);
            Assert.True(HostGame.FindActive("TabGold").GetComponent<Toggle>().isOn);
        }

        [Fact]
        public void ClaimAFreeAdCardThatThenWaitsForItsTimer()
        {
            var game = Shop();
            Tap(game, "TabGold");
            game.Tick(1);
            // The first gold card is free by ad: after the video it pays 50 gold.
            Tap(game, "Pages/Item_0");
            game.Tick(1);
            Assert.Equal(50, Balance.golds);
            Assert.Contains("+50 GOLD", Show(game, "RewardWindow"));
            Assert.False(Interactable("Pages/Item_0"));
            // The card then locks with a 1:59:xx timer, a two-hour cooldown, and the gold tab's
            // indicator is off while it waits.
            Assert.Matches("Timer \"1:59:\\d+\"", Show(game, "Pages/Item_0"));
            Assert.False(SceneOption.instance.panelShop.shopGold.CheckIndicatorShopType(ShopItemType.GOLD));
            game.Tick(7200);
            Assert.True(Interactable("Pages/Item_0"));
        }

        [Fact]
        public void RestorePurchasesGivesBackAPaidOfferOnIOS()
        {
            // Market is set to IOS for this test and cleared in finally.
            StandInSettings.Set("Market", "IOS");
            try
            {
                var game = Shop();
                Tap(game, "TabSpecial");
                game.Tick(1);
                PurchasingStandIn.PayNextPurchase();
                Tap(game, "Pages/Item_0");
                game.Tick(1);
                Assert.True(Balance.eggMap);
                // Clearing the flag by hand and reopening the shop leaves the restore button as
                // the only way to get it back.
                Balance.eggMap = false;
                game.Run("call PanelOption.ShowGroup Shop");
                Tap(game, "BtnRestore");
                game.Tick(1);
                Assert.True(Balance.eggMap);
            }
            finally
            {
                StandInSettings.Set("Market", null);
            }
        }

        [Fact]
        public void TheIndicatorsOpenTheTargetedOffer()
        {
            var game = Shop();
            // These offers open from game-screen buttons, so the option panel is closed first;
            // UpdateIndicator refreshes which offers the buttons point at.
            game.Run("call PanelOption.Close");
            SceneController.instance.panelInteraction.UpdateIndicator();
            // The special offer button opens the sapphire tab on the page titled 5.
            game.Run("call PanelInteraction.OnButtonSpecialOfferClick");
            game.Tick(1);
            Assert.True(HostGame.FindActive("TabSapphire").GetComponent<Toggle>().isOn);
            Assert.Contains("Title \"5\"", Show(game, "Pages"));
            game.Run("call PanelOption.Close");
            // The no-ads button opens the special tab on the page with the no-ads bundle.
            game.Run("call PanelInteraction.OnNoadsOfferButtonClick");
            game.Tick(1);
            Assert.True(HostGame.FindActive("TabSpecial").GetComponent<Toggle>().isOn);
            Assert.Contains("No ads bundle", Show(game, "Pages"));
        }

        [Fact]
        public void SaleMarksShowAndTheSalePriceIsCharged()
        {
            var discount = new CategoryDiscountSale();
            // A 0.7 cost coefficient on resources only: Resources gets the discount badge and
            // Weapons none.
            discount.CategoriesSale.Add(new CategoryDiscountSaleParams { SaleCategory = ShopCategory.Resources, SaleCostCoef = 0.7f });
            var game = Shop(golds: 14, sale: discount);
            Assert.Contains("SaleText \"Discount\"", Show(game, "BtnResources"));
            Assert.Null(HostGame.FindActive("BtnWeapons/SaleBadge"));
            var card = Card(game);
            // Wood's 20 × 0.7 = 14 shows as the new price with −30%, and 14 gold is exactly
            // enough, leaving 0.
            Assert.Contains("NewPrice \"14\"", card);
            Assert.Contains("DiscountPercent \"-30%\"", card);
            Tap(game, "BtnBuy");
            Assert.Equal(0, Balance.golds);
            Assert.Equal(50, Count("Wood"));
        }

        [Fact]
        public void AGoodsBonusShowsOnlyTheExtraAndGrantsIt()
        {
            var bonus = new GroupBonusGoodSale();
            // A bonus of 10 items on the "wood_50" offer: the card shows only +10, and buying
            // grants 50 + 10 = 60 wood.
            bonus.SaleGoods.Add(new SoleBonusGoodSale { ShopName = "wood_50", AddItemsAmount = 10 });
            var game = Shop(golds: 20, sale: bonus);
            Assert.Contains("SaleText \"Bonus\"", Show(game, "BtnResources"));
            Assert.Contains("BonusAdded \"+10\"", Card(game));
            Tap(game, "BtnBuy");
            Assert.Equal(60, Count("Wood"));

            var category = new CategoryBonusSale();
            category.CategoriesSale.Add(new CategoryBonusSaleParams { SaleCategory = ShopCategory.Resources, SaleQuantityCoef = 1.2f });
            // A 1.2 quantity coefficient on resources, set while the shop is open.
            SalesChecker.Instance.CurrentSale.ActiveSale = category;
            Tap(game, "BtnRewardOk", "BtnNext");
            var card = Card(game);
            // The next card keeps its base x50 and shows the extra 50 × 1.2 − 50 = 10.
            Assert.Contains("BonusCount \"x50\"", card);
            Assert.Contains("BonusAdded \"+10\"", card);
        }

        [Fact]
        public void AGoldBonusDoesNotCompoundOverPurchases()
        {
            var sale = new CategoryBonusSale();
            // A 1.5 quantity coefficient on the gold category; Item_2 on the special tab's first
            // page is a paid pack.
            sale.CategoriesSale.Add(new CategoryBonusSaleParams { SaleCategory = ShopCategory.GOLD, SaleQuantityCoef = 1.5f });
            var game = Shop(sale: sale);
            Tap(game, "TabSpecial");
            game.Tick(1);
            for (int i = 1; i <= 2; i++)
            {
                PurchasingStandIn.PayNextPurchase();
                Tap(game, "Pages/Item_2");
                game.Tick(1);
                // Each purchase adds 1500 gold and 50 sapphires, so after two the totals are 3000
                // and 100; if the coefficient were applied again, the second purchase would add
                // more than 1500.
                Assert.Equal(1500 * i, Balance.golds);
                Assert.Equal(50 * i, Balance.crystalEgg);
                Tap(game, "BtnRewardOk");
            }
        }

        [Fact]
        public void InterstitialsShowOnlyWhenDueAndNeverForNoAdsPlayers()
        {
            var game = Shop();
            // An interstitial is not due at start; after 301 s one shows and pays 1 gold, and one
            // second later none is due.
            Assert.False(MyAppodeal.showInterstitial("RewardInterstitional"));
            game.Tick(301);
            Assert.True(MyAppodeal.showInterstitial("RewardInterstitional"));
            Assert.Equal(1, Balance.golds);
            game.Tick(1);
            Assert.False(MyAppodeal.showInterstitial("RewardInterstitional"));
            // After another 301 s with noAds set the call still reports true, but nothing is paid
            // and gold stays 1.
            game.Tick(301);
            Balance.noAds = true;
            Assert.True(MyAppodeal.showInterstitial("RewardInterstitional"));
            Assert.Equal(1, Balance.golds);
        }
    }
}
