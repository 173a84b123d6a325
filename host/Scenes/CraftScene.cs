using System;
using Survival.Interface.Game;
using Survival.Interface.Game.Craft;
using Survival.Interface.Game.Inventory;
using Survival.Interface.Game.NewItem;
using Survival.Interface.Game.Player;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The bag (inventory slots and the player's equipment and statistics), the craft screen, the
    /// station header over the option tabs, and on the game screen the new-item pop-ups and the
    /// loot window. The panels go under SceneOption; the menu area moves them into its tab pages.
    /// </summary>
    public static class CraftScene
    {
        /// <summary>
        /// A listener wired in the scene file, as Unity keeps it: target and method are serialized,
        /// so a copy made by Instantiate calls the copy of its target. A toggle that code switched
        /// on before the copy woke is answered once on waking, as that listener would have been.
        /// </summary>
        public class PersistentCall : MonoBehaviour
        {
            public Component target;
            public string method;

            void Awake()
            {
                var call = target.GetType().GetMethod(method, Type.EmptyTypes);
                UnityAction invoke = () => call.Invoke(target, null);
                var button = GetComponent<Button>();
                if (button != null)
                    button.onClick.AddListener(invoke);
                var toggle = GetComponent<Toggle>();
                if (toggle != null)
                {
                    toggle.onValueChanged.AddListener(on => invoke());
                    if (toggle.isOn)
                        invoke();
                }
            }
        }

        public static void Wire(Component on, Component target, string method)
        {
            var call = on.gameObject.AddComponent<PersistentCall>();
            call.target = target;
            call.method = method;
        }

        static string L(string key)
        {
            return Localization.GetText(key);
        }

        static Sprite Sprite(string path)
        {
            return Resources.Load<Sprite>(path);
        }

        /// <summary>A slot: its toggle with icon, count, durability bar and equipped mark.</summary>
        public static T Slot<T>(SceneKit kit, Transform parent, string name, ToggleGroup group) where T : SlotTemplate
        {
            var toggle = kit.Toggle(parent, name, false, group);
            var slot = toggle.gameObject.AddComponent<T>();
            slot._thisToogle = toggle;
            slot.imgIcon = kit.Image(toggle.transform, "Icon");
            slot.textCount = kit.Text(toggle.transform, "Count");
            slot.sliderDurability = kit.Slider(toggle.transform, "Durability");
            slot.imgEqiped = kit.Image(toggle.transform, "Equipped", "UI/equipped").gameObject;
            slot.textCount.gameObject.SetActive(false);
            slot.sliderDurability.gameObject.SetActive(false);
            slot.imgEqiped.SetActive(false);
            return slot;
        }

        static ToggleGroup Group(GameObject go, bool allowSwitchOff)
        {
            var group = go.AddComponent<ToggleGroup>();
            group.allowSwitchOff = allowSwitchOff;
            return group;
        }

        public static void Build(SceneKit kit)
        {
            var option = kit.Find<SceneOption>();
            var craft = BuildCraft(kit, option.transform);
            BuildBag(kit, option.transform);

            // The station header sits over the option tabs, which it replaces while a station is open.
            var panelOption = kit.Find<PanelOption>();
            var header = kit.Ui("PlaceHeader", panelOption.transform).AddComponent<PlaceHeader>();
            header.imgPlace = kit.Image(header.transform, "PlaceIcon");
            header.textPlace = kit.Text(header.transform, "PlaceName");
            kit.Button(header.transform, "BtnClosePlace", craft.ResetSelectType, "X");
            header.gameObject.SetActive(false);
            // Closing the option screen leaves the station.
            var close = panelOption.transform.Find("BtnCloseOption");
            if (close != null)
                close.GetComponent<Button>().onClick.AddListener(craft.ResetSelectType);

            var hud = kit.Find<SceneController>().transform;
            BuildNewItem(kit, hud);
            BuildLoot(kit, hud);
        }

        static PanelCraft BuildCraft(SceneKit kit, Transform parent)
        {
            var craft = kit.Ui("PanelCraft", parent).AddComponent<PanelCraft>();
            var t = craft.transform;

            // Category tabs in RecipeCollection.types order; each has its icon and a back plate.
            var tabs = kit.Ui("Categories", t);
            var tabGroup = Group(tabs, false);
            craft.toggleGroup = new Toggle[RecipeCollection.types.Length];
            craft.GroupBack = new GameObject[RecipeCollection.types.Length];
            for (int i = 0; i < RecipeCollection.types.Length; i++)
            {
                var tab = kit.Toggle(tabs.transform, "Tab" + RecipeCollection.types[i], i == 0, tabGroup);
                kit.Image(tab.transform, "Icon", "icon/" + RecipeCollection.types[i]);
                craft.GroupBack[i] = kit.Image(tab.transform, "Back", "UI/tab_back").gameObject;
                kit.Text(tab.transform, "Label", L("#" + RecipeCollection.types[i]));
                tab.onValueChanged.AddListener(on => craft.ToogleOnValueChanged());
                craft.toggleGroup[i] = tab;
            }

            // The page template: 20 recipe slots, copied for each page shown.
            craft.craftRecipe = kit.Ui("Recipes", t).AddComponent<PanelCraftRecipe>();
            var page = kit.Ui("PageTemplate", craft.craftRecipe.transform);
            page.AddComponent<PanelCraftPage>();
            var pageGroup = Group(page, false);
            for (int i = 0; i < 20; i++)
            {
                var slot = Slot<PanelCraftSlotTemplate>(kit, page.transform, "Recipe" + (i + 1), pageGroup);
                slot.panelcraft = craft;
                slot._thisToogle.interactable = false;
                Wire(slot, slot, "BtnClick");
            }
            page.SetActive(false);
            craft.craftRecipe.panelCraftPageTemplate = page.GetComponent<RectTransform>();
            craft.btnPrevPage = kit.Button(t, "BtnPrevPage", () => craft.BtnPage(-1), "<");
            craft.btnNextPage = kit.Button(t, "BtnNextPage", () => craft.BtnPage(1), ">");

            craft.craftBuyItem = BuildBuyItem(kit, t);
            craft.craftRecipeInfo = BuildRecipeInfo(kit, t, craft);
            craft.craftIngredients = BuildIngredients(kit, t, craft);
            craft.CraftButton = craft.craftIngredients.btnCraft;
            return craft;
        }

        static PanelCraftBuyItem BuildBuyItem(SceneKit kit, Transform parent)
        {
            var buy = kit.Ui("BuyItem", parent).AddComponent<PanelCraftBuyItem>();
            var t = buy.transform;
            buy.itemIcon = kit.Image(t, "Icon");
            buy.itemCount = kit.Text(t, "Count");
            buy.itemCost = kit.Text(t, "Cost");
            kit.Image(t, "CostIcon", "icon/GOLD");
            buy.btnBuyItem = kit.Button(t, "BtnBuyItem", buy.BuyItem, L("#Buy")).gameObject;
            buy.btnAddGold = kit.Button(t, "BtnAddGold", buy.AddGold, L("#AddGold")).gameObject;
            buy.textMoreGold = kit.Text(t, "NeedMoreGold", L("#NeedMoreGold")).gameObject;
            kit.Button(t, "BtnCloseBuy", buy.Hide, "X");
            buy.gameObject.SetActive(false);
            return buy;
        }

        static PanelCraftRecipeInfo BuildRecipeInfo(SceneKit kit, Transform parent, PanelCraft craft)
        {
            var info = kit.Ui("RecipeInfo", parent).AddComponent<PanelCraftRecipeInfo>();
            var t = info.transform;
            info.panelBuyItem = craft.craftBuyItem;
            info.textName = kit.Text(t, "Name");
            info.imgIcon = kit.Image(t, "Icon");
            info.textCount = kit.Text(t, "Count");
            info.textInfo = kit.Text(t, "Info");
            info.addEnable = Sprite("UI/add_enable");
            info.addDisable = Sprite("UI/add_disable");
            info.BtnBuy = kit.Button(t, "BtnBuy", info.ClickBuyItem);
            info.BtnBuyImg = info.BtnBuy.GetComponent<Image>();
            kit.Button(t, "BtnInfo", info.ShowInfo, "i");

            // The item's text, or which station its recipe needs.
            var box = kit.Ui("ItemInfo", t).AddComponent<PanelCraftInfo>();
            info.craftInfo = box;
            box.PanelCraft = craft;
            box.textInfo = kit.Text(box.transform, "Text");
            box.NeedPanel = kit.Ui("NeedPanel", box.transform);
            box.CraftPlaceImage = kit.Image(box.NeedPanel.transform, "PlaceIcon");
            box.NeedText = kit.Text(box.NeedPanel.transform, "NeedText");
            kit.Button(box.NeedPanel.transform, "BtnFindPlace", box.FindCraftplace, L("#Find"));
            kit.Button(box.transform, "BtnCloseInfo", box.Hide, "X");
            box.NeedPanel.SetActive(false);
            box.gameObject.SetActive(false);
            return info;
        }

        static PanelCraftIngredients BuildIngredients(SceneKit kit, Transform parent, PanelCraft craft)
        {
            var ingredients = kit.Ui("Ingredients", parent).AddComponent<PanelCraftIngredients>();
            var t = ingredients.transform;
            ingredients.craft = craft;
            ingredients.panelContentRectTransform = kit.Ui("Content", t).GetComponent<RectTransform>();
            ingredients.handle = kit.Image(t, "ScrollHandle");

            // One ingredient row: tapping it jumps to the ingredient's recipe; its + buys one.
            var row = kit.Button(t, "IngredientTemplate");
            var template = row.gameObject.AddComponent<PanelCraftIngredientTemplate>();
            Wire(row, template, "ClickItem");
            template.panelCraft = craft;
            template.panelBuyItem = craft.craftBuyItem;
            template.imgIcon = kit.Image(row.transform, "Icon");
            template.textName = kit.Text(row.transform, "Name");
            template.imgCount = kit.Image(row.transform, "CountBack");
            template.textCount = kit.Text(template.imgCount.transform, "Count");
            template.spCountGray = Sprite("UI/count_gray");
            template.spCountRed = Sprite("UI/count_red");
            template.addEnable = Sprite("UI/add_enable");
            template.addDisable = Sprite("UI/add_disable");
            template.BtnBuy = kit.Button(row.transform, "BtnBuy");
            template.BtnBuyImg = template.BtnBuy.GetComponent<Image>();
            Wire(template.BtnBuy, template, "ClickBuyItem");
            row.gameObject.SetActive(false);
            ingredients.panelTemplateRectTransform = row.GetComponent<RectTransform>();

            ingredients.btnMultiplyDec = kit.Button(t, "BtnDec", ingredients.BtnMultiplyDec, "-");
            ingredients.textMultiplyCount = kit.Text(t, "Quantity", "1");
            ingredients.btnMultiplyAdd = kit.Button(t, "BtnAdd", ingredients.BtnMultiplyAdd, "+");
            ingredients.btnMultiplyMax = kit.Button(t, "BtnMax", ingredients.BtnMultiplyMax, L("#Max"));
            ingredients.btnCraft = kit.Button(t, "BtnCraft", ingredients.BtnCraft, L("#Craft"));
            ingredients.CraftImage = ingredients.btnCraft.GetComponent<Image>();
            ingredients.CraftButtonAnimationtSprites = new Sprite[4];
            for (int i = 0; i < 4; i++)
                ingredients.CraftButtonAnimationtSprites[i] = Sprite("UI/craft_" + i);
            ingredients.CraftImage.sprite = ingredients.CraftButtonAnimationtSprites[0];
            return ingredients;
        }

        static void BuildBag(SceneKit kit, Transform parent)
        {
            // Two sub-tabs: the bag's items, and the player's equipment with the statistics.
            var bag = kit.Ui("PanelInventory", parent).AddComponent<PanelInventory>();
            var tabs = kit.Ui("BagTabs", bag.transform);
            var tabGroup = Group(tabs, false);
            var tabItems = kit.Toggle(tabs.transform, "TabItems", true, tabGroup);
            var tabEquipment = kit.Toggle(tabs.transform, "TabEquipment", false, tabGroup);
            var t = kit.Ui("Items", bag.transform).transform;
            tabItems.onValueChanged.AddListener(t.gameObject.SetActive);
            bag.content = kit.Ui("Slots", t).GetComponent<RectTransform>();
            var group = Group(bag.content.gameObject, true);
            var slot = Slot<PanelInventoySlotTemplate>(kit, t, "InventorySlotTemplate", group);
            slot.fakeItem = kit.Ui("FakeItem", slot.transform).GetComponent<RectTransform>();
            slot.fakeItem.gameObject.SetActive(false);
            slot.panelInventory = bag;
            Wire(slot, slot, "BtnClick");
            slot.gameObject.SetActive(false);
            bag.template = slot;
            bag.textName = kit.Text(t, "ItemName");
            bag.textInfo = kit.Text(t, "ItemInfo");
            bag.btnAction = kit.Button(t, "BtnAction", bag.BtnAction, "");
            bag.textAction = bag.btnAction.transform.Find("Text").GetComponent<Text>();
            bag.btnDrop = kit.Button(t, "BtnDrop", bag.BtnDrop, L("#Drop"));
            bag.textBagCost = kit.Text(kit.Button(t, "BtnBuyBag", bag.BtnBuyBag).transform, "Cost");
            var player = BuildPlayer(kit, bag.transform);
            tabEquipment.onValueChanged.AddListener(player.gameObject.SetActive);
            player.gameObject.SetActive(false);
        }

        static readonly EquipedSlot[] EquipSlots =
        {
            EquipedSlot.Head, EquipedSlot.Head2, EquipedSlot.Body, EquipedSlot.HightLeg, EquipedSlot.BottomLeg,
            EquipedSlot.RightArm, EquipedSlot.LeftArm, EquipedSlot.Quiver
        };

        static PanelPlayer BuildPlayer(SceneKit kit, Transform parent)
        {
            var player = kit.Ui("PanelPlayer", parent).AddComponent<PanelPlayer>();
            var t = player.transform;

            var slots = kit.Ui("EquipSlots", t);
            var slotGroup = Group(slots, true);
            player.EquipSlot = new PanelPlayerEquipSlotTemplate[EquipSlots.Length];
            for (int i = 0; i < EquipSlots.Length; i++)
            {
                var slot = Slot<PanelPlayerEquipSlotTemplate>(kit, slots.transform, "Equip" + EquipSlots[i], slotGroup);
                slot.slotName = EquipSlots[i];
                slot.panelPlayer = player;
                slot._thisToogle.onValueChanged.AddListener(on => slot.BtnClick());
                player.EquipSlot[i] = slot;
            }

            // Statistics rows: HP, defense, attack, days, kills, deaths, buildings.
            player.panelInfo = kit.Ui("Stats", t);
            player.textInfoName = new Text[7];
            player.textInfoCount = new Text[7];
            for (int i = 0; i < 7; i++)
            {
                var row = kit.Ui("Stat" + (i + 1), player.panelInfo.transform);
                player.textInfoName[i] = kit.Text(row.transform, "Name");
                player.textInfoCount[i] = kit.Text(row.transform, "Value");
            }

            // The items that fit the chosen slot, with an empty row that takes the item off.
            player.panelList = kit.Ui("ItemList", t);
            player.content = kit.Ui("Items", player.panelList.transform).GetComponent<RectTransform>();
            var group = Group(player.content.gameObject, false);
            player.emptySlot = Slot<PanelPlayerSlotTemplate>(kit, player.content, "EmptySlot", group);
            player.emptySlot.panelPlayer = player;
            kit.Text(player.emptySlot.transform, "Label", L("#Empty"));
            player.emptySlot._thisToogle.onValueChanged.AddListener(on => player.emptySlot.BtnClick());
            var itemRow = Slot<PanelPlayerSlotTemplate>(kit, player.panelList.transform, "ItemRow", group);
            itemRow.panelPlayer = player;
            Wire(itemRow, itemRow, "BtnClick");
            itemRow.gameObject.SetActive(false);
            player.template = itemRow.gameObject;
            player.panelList.SetActive(false);
            return player;
        }

        static void BuildNewItem(SceneKit kit, Transform hud)
        {
            var panel = kit.Ui("PanelNewItem", hud).AddComponent<PanelNewItem>();
            var slot = Slot<PanelNewItemSlotTemplate>(kit, panel.transform, "NewItem", null);
            slot.panelNewItem = panel;
            slot.imgDelete = kit.Image(slot.transform, "Deleted", "UI/delete").gameObject;
            slot.gameObject.SetActive(false);
            panel.template = slot.gameObject;
        }

        static void BuildLoot(SceneKit kit, Transform hud)
        {
            var loot = kit.Ui("PanelLoot", hud).AddComponent<PanelLoot>();
            loot.panel = kit.Ui("LootWindow", loot.transform);
            var t = loot.panel.transform;
            loot.content = kit.Ui("LootItems", t).GetComponent<RectTransform>();
            var toggle = kit.Toggle(t, "LootIconTemplate");
            var icon = toggle.gameObject.AddComponent<LootItemIconTemplate>();
            icon.Selected = kit.Image(toggle.transform, "Selected", "UI/selected").gameObject;
            icon.Icon = kit.Image(toggle.transform, "Icon");
            icon.Durability = kit.Slider(toggle.transform, "Durability");
            icon.Count = kit.Text(toggle.transform, "Count");
            icon.panelLoot = loot;
            Wire(toggle, icon, "OnValueChange");
            icon.Selected.SetActive(false);
            icon.Durability.gameObject.SetActive(false);
            toggle.gameObject.SetActive(false);
            loot.template = icon;
            loot.btnTake = kit.Button(t, "BtnTake", loot.BtnTake, L("#Take"));
            kit.Button(t, "BtnTakeAll", loot.BtnTakeAll, L("#TakeAll"));
            kit.Button(t, "BtnCloseLoot", loot.Hide, "X");
            loot.panel.SetActive(false);
        }
    }
}
