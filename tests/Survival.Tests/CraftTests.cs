/*
 * Drives the craft, bag, pop-up, loot and player panels of a hosted game through text commands and
 * checks what the screen shows. Play starts a host in a fresh data directory and taps through the
 * menu to a new game in slot 1 without the tutorial. Its static readers find an active object by
 * path and read a Text, Image, Selectable or Toggle from it. Every Run fails the test when the
 * host's output holds "error:" or "not found", so a tap on a missing object stops the test at
 * once. CraftTests builds on Play, and each test opens its own new game before it reads or changes
 * the player's items, gold and panels.
 */
using System.Collections.Generic;
using System.Linq;
using Host;
using Survival.Interface.Game.NewItem;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Survival.Tests
{
    /// <summary>
    /// Plays a game through the host: a new game in slot 1, then commands as a player types them,
    /// and reads of what the screen shows.
    /// </summary>
    public class Play
    {
        /// <summary>
        /// Set by NewGame. The static readers below do not use it; they look objects up through
        /// HostGame.FindActive and the player and scene singletons.
        /// </summary>
        public HostGame game;
        /// <summary>
        /// The data directory that NewGame hands to HostGame.Start.
        /// </summary>
        public string dir;

        public void NewGame()
        {
            // The assignment inside the call records the new directory in dir and starts the host
            // on it in one step. The three taps then choose New Game, slot 1 and no tutorial, in
            // the order the menu asks for them.
            game = HostGame.Start(dir = TestData.NewDir());
            Run("tap BtnNewGame");
            Run("tap NewGameSlot1");
            Run("tap BtnTutorialNo");
        }

        /// <summary>A new game with the option screen open on the tab.</summary>
        public void Open(string tab)
        {
            NewGame();
            // The option panel is opened on its Bag group, and the tab tap then switches from
            // there to the wanted page, for example TabCraft for the recipes.
            Run("call PanelOption.ShowGroup Bag");
            Run("tap " + tab);
        }

        public string Run(string command)
        {
            var output = game.Run(command);
            // Any "error:" or "not found" in the host's text output fails the test. A test that
            // expects an object to be missing must therefore check with Shown rather than tap it.
            Assert.DoesNotContain("error:", output);
            Assert.DoesNotContain("not found", output);
            return output;
        }

        public static T Get<T>(string path) where T : Component
        {
            // Only active objects are found, so a hidden panel fails here with its path in the
            // message instead of yielding a component of an inactive object.
            var go = HostGame.FindActive(path);
            Assert.True(go != null, path + " is not shown");
            return go.GetComponent<T>();
        }

        public static string Text(string path) { return Get<Text>(path).text; }

        public static string Sprite(string path)
        {
            var image = Get<Image>(path);
            // Null stands for no icon, both when the image is disabled and when it has no sprite.
            // This lets tests assert an empty recipe slot with Assert.Null.
            return image.enabled && image.sprite != null ? image.sprite.name : null;
        }

        /// <summary>
        /// Unlike Get, this returns false for a missing or inactive object instead of failing, so
        /// it is the reader for things expected to be hidden.
        /// </summary>
        public static bool Shown(string path) { return HostGame.FindActive(path) != null; }
        /// <summary>
        /// Reads interactable through Get, so it fails outright if the object is not shown at all.
        /// </summary>
        public static bool Enabled(string path) { return Get<Selectable>(path).interactable; }
        public static bool On(string path) { return Get<Toggle>(path).isOn; }
        /// <summary>
        /// Counts by template id, unlike MenuTests.Count, which counts by item name.
        /// </summary>
        public static int Count(string item) { return MyPlayer.instance.items.GetItemCountByTemplateId(item); }
        /// <summary>
        /// Adds straight to the player's items with the source "Test" and skips any craft or
        /// pick-up path. It can still raise the new-item pop-up, as
        /// NewItemAndBalancePopUpsAtMostThree shows.
        /// </summary>
        public static void Give(string item, int count) { MyPlayer.instance.AddItem(item, count, "Test"); }
    }

    /// <summary>
    /// Craft, bag, item pop-ups, loot and the player panel, played through the host.
    /// </summary>
    public class CraftTests : Play
    {
        [Fact]
        public void RecipesBrowseByCategoryPageAndStation()
        {
            // The default craft category fits on one page starting with Primal_Axe, so Next is
            // off. Buildings fills twenty slots on page 0 and three on page 1; there Recipe4 is
            // disabled and only Prev is on.
            Open("TabCraft");
            Assert.Equal("Primal_Axe", Sprite("Recipe1/Icon"));
            Assert.False(Enabled("BtnNextPage"));
            Run("tap TabBuildings");
            Assert.Equal("Firecamp", Sprite("Recipe1/Icon"));
            Assert.Equal("Stone_Fence", Sprite("Recipe20/Icon"));
            Assert.True(Enabled("BtnNextPage"));
            Assert.False(Enabled("BtnPrevPage"));
            Run("tap BtnNextPage");
            Assert.Equal("Stone_Gate", Sprite("Recipe1/Icon"));
            Assert.Equal("Stone_Ceiling", Sprite("Recipe3/Icon"));
            Assert.False(Enabled("Recipe4"));
            Assert.False(Enabled("BtnNextPage"));
            Assert.True(Enabled("BtnPrevPage"));

            // At the firecamp: its recipes only, its header in place of the option tabs.
            Run("call CraftPlace.Open");
            Assert.Equal("Firecamp", Text("PlaceHeader/PlaceName"));
            Assert.False(SceneOption.instance.panelOption.TogglesMenu.activeSelf);
            Assert.Equal("Torch", Sprite("Recipe1/Icon"));
            Assert.Equal("Cooked_Meat", Sprite("Recipe2/Icon"));
            // The firecamp lists two recipes, so the third slot shows no icon.
            Assert.Null(Sprite("Recipe3/Icon"));
            // Closing the station brings back the tab row and the default craft list that starts
            // with Primal_Axe.
            Run("tap BtnClosePlace");
            Assert.False(Shown("PlaceHeader"));
            Assert.True(SceneOption.instance.panelOption.TogglesMenu.activeSelf);
            Assert.Equal("Primal_Axe", Sprite("Recipe1/Icon"));
        }

        [Fact]
        public void ARecipeShowsItsIngredientsHaveAndNeed()
        {
            Open("TabCraft");
            Give("Wood", 4);
            // With 4 wood against 3 needed, the first ingredient reads 4/3 on a gray back. The
            // second has none of its 3 and goes red, and with it short, BtnCraft stays disabled.
            Run("tap Recipe2");
            Assert.Equal("Primal pickaxe", Text("RecipeInfo/Name"));
            Assert.Equal("Primal_Pickaxe", Sprite("RecipeInfo/Icon"));
            Assert.Equal("1", Text("RecipeInfo/Count"));
            Assert.Equal("4/3", Text("Item_0/CountBack/Count"));
            Assert.Equal("count_gray", Sprite("Item_0/CountBack"));
            Assert.Equal("0/3", Text("Item_1/CountBack/Count"));
            Assert.Equal("count_red", Sprite("Item_1/CountBack"));
            Assert.False(Enabled("BtnCraft"));

            // A recipe of a station shows the notice and no ingredients (CheckCraft had thrown on it).
            Run("tap Recipe5");
            Assert.Equal("Needs a firecamp", Text("NeedText"));
            Assert.False(Shown("Item_0"));
            Assert.False(Enabled("BtnCraft"));
        }

        [Fact]
        public void QuantityGoesUpDownAndToMax()
        {
            Open("TabCraft");
            Give("Wood", 7);
            Give("Stone", 5);
            // Primal axe takes 3 wood and 2 stone per craft. With 7 wood and 5 stone the maximum
            // is 2, since a third craft would need 9 wood and 6 stone. At 2 the wood reads 7/6 and
            // both Add and Max turn off; Dec is off at the floor of 1.
            Run("tap Recipe1");
            Assert.Equal("1", Text("Quantity"));
            Assert.False(Enabled("BtnDec"));
            Run("tap BtnAdd");
            Assert.Equal("2", Text("Quantity"));
            Assert.Equal("7/6", Text("Item_0/CountBack/Count"));
            Assert.False(Enabled("BtnAdd"));
            Assert.False(Enabled("BtnMax"));
            Run("tap BtnDec");
            Assert.Equal("1", Text("Quantity"));
            Run("tap BtnMax");
            Assert.Equal("2", Text("Quantity"));
            Assert.True(Enabled("BtnCraft"));
        }

        [Fact]
        public void MaxWithOneAffordableCraftLandsOnOne()
        {
            Open("TabCraft");
            Give("Wood", 3);
            Give("Stone", 2);
            Run("tap Recipe1");
            // Called directly on the panel rather than tapped. 3 wood and 2 stone pay for exactly
            // one axe, so Max keeps the quantity at 1 and crafting stays possible.
            Run("call PanelCraftIngredients.BtnMultiplyMax");
            Assert.Equal("1", Text("Quantity"));
            Assert.True(Enabled("BtnCraft"));
        }

        [Fact]
        public void CraftTakesTheIngredientsAndGivesTheItemButNotInWater()
        {
            Open("TabCraft");
            Give("Wood", 3);
            Give("Stone", 2);
            Run("tap Recipe1");
            var messages = new List<string>();
            // The listener collects every system message raised from here on, so the test can
            // check that the blocked craft raised exactly one.
            Events.instance.AddListener<EventSystemMsg>(e => messages.Add(e.msg));
            var character = UserControlPerson.instance.m_Character;
            // inWater is set for the first tap only and reset before the second. The first craft
            // is refused with a message and takes no wood.
            character.inWater = true;
            Run("tap BtnCraft");
            character.inWater = false;
            Assert.Equal(new[] { "You cannot do it here" }, messages);
            Assert.Equal(3, Count("Wood"));

            // The dry craft spends all 3 wood and 2 stone and adds a second axe beside the
            // starting one, so the recipe count shows 2 and the wood reads 0/3. CraftItem ends at
            // 1, so the refused craft did not count.
            Run("tap BtnCraft");
            Assert.Equal(0, Count("Wood"));
            Assert.Equal(0, Count("Stone"));
            Assert.Equal(2, Count("Primal_Axe"));
            Assert.Equal("2", Text("Recipe1/Count"));
            Assert.Equal("0/3", Text("Item_0/CountBack/Count"));
            Assert.False(Enabled("BtnCraft"));
            Assert.Equal(1, MyPlayer.instance.statistic.CraftItem);
        }

        [Fact]
        public void JumpFromAStationOrAnIngredientToItsRecipe()
        {
            Open("TabCraft");
            // Recipe5 needs the firecamp. BtnFindPlace switches to Buildings and selects the
            // firecamp recipe, whose first ingredient needs 5 wood the player lacks.
            Run("tap Recipe5");
            Run("tap BtnFindPlace");
            Assert.True(On("TabBuildings"));
            Assert.Equal("Firecamp", Text("RecipeInfo/Name"));
            Assert.True(On("Recipe1"));
            Assert.Equal("0/5", Text("Item_0/CountBack/Count"));

            // Wood has no recipe: its info only.
            Run("tap Item_0");
            Assert.Equal("Wood", Text("RecipeInfo/Name"));
            Assert.Equal("A building material.", Text("ItemInfo/Text"));
            Assert.False(Shown("Item_0"));

            // A recipe on the second page is shown on that page (it showed page 0).
            SceneOption.instance.panelCraft.FindRecipe(ParseObjects.instance.items.GetTemplate("Stone_Pillar"));
            // Pages hold twenty recipes, so Stone_Pillar, the 22nd buildings recipe, lands on page
            // 1 in its second slot, and FindRecipe both turns to that page and selects it.
            Assert.Equal(1, SceneOption.instance.panelCraft.page);
            Assert.Equal("Stone_Pillar", Sprite("Recipe2/Icon"));
            Assert.True(On("Recipe2"));
            Assert.Equal("Stone_Pillar", Sprite("RecipeInfo/Icon"));
        }

        [Fact]
        public void AMissingIngredientIsBoughtWithGoldOrSendsToGold()
        {
            Open("TabCraft");
            // The axe's first ingredient is wood, and its buy button offers a pack of 50 for 20
            // gold. The new game cannot pay 20, so the buy button is hidden in favour of
            // NeedMoreGold, whose add-gold button opens the shop tab.
            Run("tap Recipe1");
            Run("tap Item_0/BtnBuy");
            Assert.Equal("x 50", Text("BuyItem/Count"));
            Assert.Equal("20", Text("BuyItem/Cost"));
            Assert.False(Shown("BtnBuyItem"));
            Assert.True(Shown("NeedMoreGold"));
            Run("tap BtnAddGold");
            Assert.True(On("TabShop"));

            // With 100 gold the pack is affordable. Buying takes 20, leaving 80, adds all 50 wood
            // and closes the pop-up, after which the ingredient reads 50/3.
            Balance.golds = 100;
            Run("tap TabCraft");
            Run("tap Item_0/BtnBuy");
            Assert.False(Shown("NeedMoreGold"));
            Run("tap BtnBuyItem");
            Assert.Equal(80, Balance.golds);
            Assert.Equal(50, Count("Wood"));
            Assert.False(Shown("BuyItem"));
            Assert.Equal("50/3", Text("Item_0/CountBack/Count"));
            // The shop finds packs by exact item count: 50 finds wood_50 and 51 finds none.
            Assert.Equal("wood_50", ParseObjects.instance.shop.GetTemplateWithItemCount("Wood", 50).name);
            Assert.Null(ParseObjects.instance.shop.GetTemplateWithItemCount("Wood", 51));

            // The bed is not sold: its buy button does nothing (it had thrown).
            Run("tap TabBuildings");
            Run("tap Recipe2");
            Run("tap RecipeInfo/BtnBuy");
            Assert.False(Shown("BuyItem"));
        }

        [Fact]
        public void ItemInfoTogglesForACraftableItem()
        {
            Open("TabCraft");
            Run("tap Recipe1");
            // BtnInfo toggles. The first tap shows the axe's stats one per line, each ended by a
            // newline, and the second tap hides the info panel.
            Run("tap RecipeInfo/BtnInfo");
            Assert.Equal("Attack: 5\nDurability: 100\n", Text("ItemInfo/Text"));
            Run("tap RecipeInfo/BtnInfo");
            Assert.False(Shown("ItemInfo"));
        }

        [Fact]
        public void BagSlotsShowTheItemsAndActOnTheSelectedOne()
        {
            NewGame();
            // The pickaxe's durability is set before the bag opens, and 50 shows as a slider value
            // of 0.5. Slot3 holds the 15 starting lychees, and Slot4 is empty and disabled.
            MyPlayer.instance.items.GetItemWithName("Primal_Pickaxe").itemDurability = 50;
            Run("call PanelOption.ShowGroup Bag");
            Assert.Equal("Primal_Pickaxe", Sprite("Slot1/Icon"));
            Assert.Equal(0.5f, Get<Slider>("Slot1/Durability").value);
            Assert.False(Shown("Slot1/Count"));
            Assert.Equal("15", Text("Slot3/Count"));
            Assert.False(Enabled("Slot4"));

            // The action label follows the selected item and its state: Equip, then Take off once
            // equipped, and Use for the lychee.
            Run("tap Slot1");
            Assert.Equal("Primal pickaxe", Text("ItemName"));
            Assert.Equal("Equip", Text("BtnAction/Text"));
            Run("tap BtnAction");
            Assert.True(MyPlayer.instance.items.GetItemWithName("Primal_Pickaxe").isEquipped);
            Assert.True(Shown("Slot1/Equipped"));
            Assert.Equal("Take off", Text("BtnAction/Text"));

            Run("tap Slot3");
            Assert.Equal("Use", Text("BtnAction/Text"));
            Run("tap BtnAction");
            Assert.Equal("14", Text("Slot3/Count"));
            var dropped = new List<EventPlayerDropItem>();
            Events.instance.AddListener<EventPlayerDropItem>(e => dropped.Add(e));
            // Use has eaten one of the 15. Drop then removes the whole stack of 14 in a single
            // EventPlayerDropItem, empties Slot3 and clears the selection, which leaves no name
            // and Drop disabled.
            Run("tap BtnDrop");
            Assert.Equal(0, Count("Blue_Lychee"));
            Assert.Equal(14, dropped.Single().items.Single().itemCount);
            Assert.False(Enabled("Slot3"));
            Assert.Equal("", Text("ItemName"));
            Assert.False(Enabled("BtnDrop"));
        }

        [Fact]
        public void BagSlotsAreBoughtForGoldOrSendToGold()
        {
            // Bag slots cost 50 gold here, so two buys from 130 leave 30 and show Slot22 but not
            // Slot23. The third tap, with 30 below 50, keeps the bag at 22 and opens the shop on
            // its gold items instead.
            Open("TabBag");
            Balance.golds = 130;
            Assert.Equal("50", Text("BtnBuyBag/Cost"));
            Run("tap BtnBuyBag");
            Run("tap BtnBuyBag");
            Assert.Equal(30, Balance.golds);
            Assert.True(Shown("Slot22"));
            Assert.False(Shown("Slot23"));
            Run("tap BtnBuyBag");
            Assert.Equal(22, MyPlayer.instance.bag.size);
            Assert.True(On("TabShop"));
            Assert.Equal(ShopItemType.GOLD, SceneOption.instance.panelShop.selectType);
        }

        /// <summary>
        /// Counts the new-item pop-ups live in the scene, whatever kind of change they show.
        /// </summary>
        static int PopUps()
        {
            return Object.FindObjectsOfType<PanelNewItemSlotTemplate>().Length;
        }

        [Fact]
        public void NewItemAndBalancePopUpsAtMostThree()
        {
            Open("TabBag");
            // The panel is closed and three seconds run before anything is given, so the single
            // pop-up found next is the one this test raises.
            Run("call PanelOption.Close");
            game.Tick(3);
            Give("Wood", 5);
            var popUp = Object.FindObjectsOfType<PanelNewItemSlotTemplate>().Single();
            Assert.Equal("Wood", popUp.imgIcon.sprite.name);
            Assert.Equal("5", popUp.textCount.text);
            // Gold changes also pop up and show the change itself: 30 here, and later the drop
            // from 30 to 10 shows -20.
            Balance.golds = 30;
            Assert.Equal(2, PopUps());
            Assert.Contains(Object.FindObjectsOfType<PanelNewItemSlotTemplate>(), p => p.imgIcon.sprite.name == "GOLD" && p.textCount.text == "30");
            // Four changes have been raised by now, but at most three pop-ups are live.
            Give("Stone", 1);
            Give("Fiber", 1);
            Assert.Equal(3, PopUps());
            game.Tick(3);
            Assert.Equal(0, PopUps());
            // Three seconds have cleared them all. Deleting an item then raises a pop-up marked
            // with imgDelete.
            MyPlayer.instance.DeleteItem(MyPlayer.instance.items.GetItemWithName("Stone"));
            Assert.True(Object.FindObjectsOfType<PanelNewItemSlotTemplate>().Single().imgDelete.activeSelf);
            Balance.golds = 10;
            Assert.Contains(Object.FindObjectsOfType<PanelNewItemSlotTemplate>(), p => p.textCount.text == "-20");
        }

        [Fact]
        public void LootIconsArePickedAndTaken()
        {
            Open("TabBag");
            Run("call PanelOption.Close");
            // Storing the box under key 7 lets the test check at the end that emptying it removes
            // the entry. LootOpenBox shows one icon per item, named Loot_ plus the item name.
            var box = new DropBox();
            var axe = PlayerItemsColection.ItemFoSave("Primal_Axe", 1);
            axe.itemDurability = 50;
            box.items.Add(axe);
            box.items.Add(PlayerItemsColection.ItemFoSave("Wood", 7));
            MyPlayer.instance.dropBox.boxs[7] = box;
            WorldEvents.LootOpenBox(box);
            Assert.Equal(0.5f, Get<Slider>("Loot_Primal_Axe/Durability").value);
            Assert.Equal("7", Text("Loot_Wood/Count"));
            Assert.False(Shown("Loot_Wood/Durability"));
            // Take stays disabled until an icon is selected.
            Assert.False(Enabled("BtnTake"));

            Run("tap Loot_Primal_Axe");
            Assert.True(Shown("Loot_Primal_Axe/Selected"));
            // Taking the axe adds it beside the starting one, for 2.
            Run("tap BtnTake");
            Assert.Equal(2, Count("Primal_Axe"));
            // The first icon now shows the wood, without the axe's durability bar.
            Assert.False(Shown("Loot_Wood/Durability"));
            Assert.False(Shown("Loot_Wood/Selected"));
            // Take All moves the 7 wood, closes the window and removes the box from key 7.
            Run("tap BtnTakeAll");
            Assert.Equal(7, Count("Wood"));
            Assert.False(Shown("LootWindow"));
            Assert.Null(MyPlayer.instance.dropBox.Get(7));
        }

        [Fact]
        public void PlayerPanelShowsTheStatistics()
        {
            Open("TabBag");
            // The values are written before TabEquipment is tapped and are read back from the stat
            // rows, each value with a leading space, so the 4 kills read " 4".
            MyPlayer.instance.statistic.Kills = 4;
            MyPlayer.instance.statistic.daysCount = 2;
            Run("tap TabEquipment");
            Assert.Equal("Health", Text("Stat1/Name"));
            Assert.Equal(" 100 / 100", Text("Stat1/Value"));
            Assert.Equal(" 5", Text("Stat3/Value"));
            Assert.Equal(" 2", Text("Stat4/Value"));
            Assert.Equal("Kills", Text("Stat5/Name"));
            Assert.Equal(" 4", Text("Stat5/Value"));
        }

        [Fact]
        public void PlayerPanelSlotsEquipAndUnequip()
        {
            Open("TabBag");
            Give("Primal_Lance", 1);
            Run("tap TabEquipment");
            // Tapping an arm slot swaps the stats for a list of items that fit it. The list is
            // headed by an EmptySlot toggle that is on while the slot holds nothing, and the
            // starting pickaxe and axe come before the given lance.
            Run("tap EquipRightArm");
            Assert.False(Shown("Stats"));
            Assert.True(On("EmptySlot"));
            Assert.Equal("Primal_Pickaxe", Sprite("ItemRow_0/Icon"));
            Assert.Equal("Primal_Axe", Sprite("ItemRow_1/Icon"));
            Assert.Equal("Primal_Lance", Sprite("ItemRow_2/Icon"));
            // Picking a row equips it in the right arm; EmptySlot then unequips it and clears the
            // icon.
            Run("tap ItemRow_1");
            Assert.Equal("Primal_Axe", MyPlayer.instance.items.GetItemInSlot(EquipedSlot.RightArm).itemInfo.itemName);
            Assert.Equal("Primal_Axe", Sprite("EquipRightArm/Icon"));
            Run("tap EmptySlot");
            Assert.Null(MyPlayer.instance.items.GetItemInSlot(EquipedSlot.RightArm));
            Assert.Null(Sprite("EquipRightArm/Icon"));

            // Two-handed: both arm slots show it.
            Run("tap ItemRow_2");
            Assert.Equal("Primal_Lance", Sprite("EquipRightArm/Icon"));
            Assert.Equal("Primal_Lance", Sprite("EquipLeftArm/Icon"));
            // Tapping the arm slot again brings the stats back.
            Run("tap EquipRightArm");
            Assert.True(Shown("Stats"));
        }
    }
}
