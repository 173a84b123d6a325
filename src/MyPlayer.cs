/*
 * Holds all of the player's runtime state in one lazily created singleton: inventory, stats,
 * equipment, pet, buildings, chests and the values restored on respawn. Items come in through the
 * AddItem overloads. These first top up existing stacks of the same name, then open new stacks,
 * and each new stack takes an object id from the pullItemId pool. Equipping only flips flags in
 * items, so UpdateStats must run afterwards to recompute stats from what is equipped. Gathering
 * and combat turn damage into calls on the resource and animal managers, grant the resulting
 * awards through AddItem and wear down equipment. Load rebuilds everything from the save sections
 * on ParseObjects.instance, and the Save methods write fresh snapshots back to the same object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Survival;
using Survival.Save;
using UnityEngine;
using Survival.Interface.Game.Sales;
using Survival.Incendent;
using UniRx;
using Survival.Interface;

public class MyPlayer
{
    /// <summary>
    /// Backing field for the singleton. The instance getter creates it on first access, and NewGame
    /// replaces it with a fresh player.
    /// </summary>
    private static MyPlayer _instance;

    public PlayerItemsColection items;
    public PlayerStats stats;
    public PlayerSkills skills;
    public Bag bag;
    public ResourceManager resources;
    public AnimalsManager animals;
    public DropBoxManager dropBox;
    public PlayerChestManager playerChest;
    public BuildingManager buildings;
    public PlayerPet pet;
    public PlayerPetCollection petCollection;

    /// <summary>
    /// Respawn point set by SetBedPosition. Together with bedRegion, these defaults are also what
    /// DeleteBedPosition restores. Load overwrites both from the saved temp data.
    /// </summary>
    public Vector3 bedPosition = Vector3.zero;
    public string bedRegion = "Island_1";

    /// <summary>
    /// The bed's own position, stored separately from the respawn position. Only SetBedPosition and
    /// DeleteBedPosition write it.
    /// </summary>
    public Vector3 bedRegisterPosition = Vector3.zero;

    public Vector3 diePosition = Vector3.zero;
    public string dieRegion = "Island_1";

    /// <summary>
    /// Filled by Load from the saved player position and rotation. SaveTrashData reads the live
    /// character instead of these fields.
    /// </summary>
    public Vector3 savePosition;
    public Quaternion saveRotation;

    public GameDifficult difficult;

    /// <summary>
    /// Pool of item object ids currently in use. GetNewObjectId takes ids from it, ClearId frees
    /// them, UpdatePullItemId refills it after loading, and DeleteItems empties it together with
    /// the inventory.
    /// </summary>
    public List<int> pullItemId = new List<int>();

    public PlayerStatistic statistic;

    /// <summary>
    /// Starts true. The setter tells WorldEvents.PlayerRotate the opposite value, so rotation is
    /// switched off while in a menu and back on when leaving it.
    /// </summary>
    private bool _inMenu = true;

    public EnumInteractionAction actionType;

    public GameObject WeaponEffect;

    /// <summary>
    /// Records what the arms held before a quick equip replaced them. NONE means no snapshot is
    /// pending, EMPTY means the arms were empty, and FULL means the previous arm items are kept in
    /// MainItems.
    /// </summary>
    enum HandState
    {
        NONE,
        EMPTY,
        FULL
    }

    HandState IsHand = HandState.NONE;
    List<PlayerItemsTemplate> MainItems = new List<PlayerItemsTemplate>();

    /// <summary>
    /// Creates every subsystem from scratch, then runs UpdateStats once so the derived stats and
    /// the HP, food and oxygen values are consistent from the start.
    /// </summary>
    private MyPlayer()
    {
        items = new PlayerItemsColection();
        stats = new PlayerStats();
        skills = new PlayerSkills();
        bag = new Bag();
        pet = new PlayerPet();
        petCollection = new PlayerPetCollection();
        resources = new ResourceManager();
        animals = new AnimalsManager();
        dropBox = new DropBoxManager();
        playerChest = new PlayerChestManager();
        buildings = new BuildingManager();
        difficult = new GameDifficult();
        statistic = new PlayerStatistic();
        UpdateStats();
    }

    public static MyPlayer instance
    {
        get
        {
            // _instance is assigned before MApplication.instance.Init runs. If Init reads
            // MyPlayer.instance again, it gets this same object rather than triggering a second
            // construction.
            if (_instance == null)
            {
                _instance = new MyPlayer();
                MApplication.instance.Init();
            }
            return _instance;
        }
        }

    public bool inMenu
    {
        get
        {
            return _inMenu;
        }
        set
        {
            _inMenu = value;
            WorldEvents.PlayerRotate(!value);
        }
    }

    public void AddStartItems()
    {
    }

    public void AddStartItemsTutorial()
    {
        // Uses the silent path, so these starter items add nothing to the creation statistic and
        // raise no analytics or egg events.
        AddItemSilently("Primal_Pickaxe", 1);
        AddItemSilently("Primal_Axe", 1);
        AddItemSilently("Blue_Lychee", 15);
    }

    public bool CheckAddItem(int itemId, int itemCount)
    {
        // Resolves the template from its numeric id and delegates to the name-based check.
        ItemTemplate iti = ParseObjects.instance.items.GetTemplate(itemId);
        return CheckAddItem(iti.itemName, itemCount);
    }

    /// <summary>
    /// A dry run of AddItem's placement that changes nothing. Example with max_stack 20, existing
    /// stacks of 15 and 20, adding 12: the first stack absorbs 5 and the second absorbs 0. The
    /// remaining 7 need one new slot, so this returns true when items.Items.Count + 1 &lt;=
    /// bag.size.
    /// </summary>
    public bool CheckAddItem(string itemName, int itemCount)
    {
        List<PlayerItemsTemplate> itemIsInInventory = items.GetItemsWithName(itemName);

        // if items exsists in inventory, we are check max stack count that we are could add
        foreach (var playerItemsTemplate in itemIsInInventory)
        {
            int count = Mathf.Min(itemCount, playerItemsTemplate.itemInfo.max_stack - playerItemsTemplate.itemCount);
            itemCount -= count;
            if (itemCount <= 0)
            {
                break;
            }
        }

        // Counts new slots needed as ceil(remaining / max_stack). For example, 45 left with
        // max_stack 20 gives three slots.
        int emptySlot = 0;

        ItemTemplate iti = ParseObjects.instance.items.GetTemplate(itemName);

        // calculations how much empties slots do we need
        while (itemCount > 0)
        {
            int count = Mathf.Min(itemCount, iti.max_stack);
            itemCount -= count;
            emptySlot += 1;
        }

        // check that we are have empty slot in inventory
        if (items.Items.Count + emptySlot <= bag.size)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Adds without checking capacity, so callers must call CheckAddItem first; the
    /// List&lt;SavePlayerItems&gt; overload does this. Existing stacks are topped up before new
    /// stacks are created with fresh object ids. Returns every entry that was changed or created.
    /// If the name has no template, existing stacks are still topped up, but any remainder is not
    /// added.
    /// </summary>
    public List<PlayerItemsTemplate> AddItem(string itemName, int itemCount, string place, bool ignoreProgress = false)
    {
        if (!ignoreProgress)
            statistic.AddCreateDict(itemName, itemCount);

        var result = new List<PlayerItemsTemplate>();

        // if item item exsists in inventory, we are try to do max stack in these slots
        List<PlayerItemsTemplate> itemIsInInventory = items.GetItemsWithName(itemName);
        foreach (var playerItemsTemplate in itemIsInInventory)
        {
            int count = Mathf.Min(itemCount, playerItemsTemplate.itemInfo.max_stack - playerItemsTemplate.itemCount);
            if (count <= 0)
                continue;
            items.UpdateItemCount(playerItemsTemplate, playerItemsTemplate.itemCount + count);
            itemCount -= count;

            result.Add(playerItemsTemplate);

            if (itemCount <= 0)
            {
                break;
            }
        }

        ItemTemplate iti = ParseObjects.instance.items.GetTemplate(itemName);

        if (iti == null)
        {
            return result;
        }

        // we are add items in new slot
        while (itemCount > 0)
        {
            int count = Mathf.Min(itemCount, iti.max_stack);
            itemCount -= count;
            PlayerItemsTemplate csItem = items.AddItem(GetNewObjectId(), iti.itemId, count);
            result.Add(csItem);
        }

        // The first food item added while no current food is selected becomes the current food.
        if (iti.type == WeaponType.Food
            && PanelFood.instance.CurrentFood == null)
            PanelFood.instance.SetCurrentFoodByName(iti.itemName);

        // WhatDino finds the NPC whose name appears in the egg's name. Once the egg count reaches
        // tame.count (for example 3 eggs against a tame count of 3), DinoCollected is reported. It
        // is reported again on every later addition while the count stays at or above that number.
        if (iti.type == WeaponType.Egg)
        {
            var dinoTemplate = WhatDino(iti.itemName);
            if (dinoTemplate != null && items.GetItemsCountWithName(itemName) >= dinoTemplate.tame.count)
            {
                MyAnalytics.DinoCollected(dinoTemplate.name);
            }
        }

        MyAnalytics.AddItem(itemName, place);

        return result;
    }

    /// <summary>
    /// Returns the first NPC in list order whose name is a substring of eggName, or null. When
    /// names overlap, list order decides the match.
    /// </summary>
    private NPCTemplate WhatDino(string eggName)
    {
        var dinoTemplates = ParseObjects.instance.npcs.NPCs;
        foreach (var dinoTemplate in dinoTemplates)
        {
            if (eggName.Contains(dinoTemplate.name))
                return dinoTemplate;
        }
        return null;
    }

    /// <summary>
    /// Converts the resource award list into save entries, so the awards go through the
    /// capacity-checking path and anything that does not fit is dropped.
    /// </summary>
    public void AddItem(List<ResourceAddItem> listItems, string place, bool ignoreProgress = false)
    {
        if (listItems == null)
            return;

        AddItem(PlayerItemsColection.ItemFoSave(listItems), place, ignoreProgress);
    }

    public void AddItem(SavePlayerItems listItems, string place, bool ignoreProgress = false)
    {
        List<SavePlayerItems> list = new List<SavePlayerItems>();
        list.Add(listItems);
        AddItem(list, place, ignoreProgress);
    }


    /// <summary>
    /// Checks each entry against the inventory as it stands at that moment, so earlier entries use
    /// up room that later ones might have needed. All entries that do not fit are passed to
    /// PlayerDropItem in one batch, followed by a single inventory-full message.
    /// </summary>
    public void AddItem(List<SavePlayerItems> listItems, string place, bool ignoreProgress = false)
    {
        if (listItems == null)
            return;
        List<SavePlayerItems> notGiveItems = new List<SavePlayerItems>();
        for (int i = 0; i < listItems.Count; ++i)
        {
            // if item enough space in inventory we are add
            //  else we are drop it
            if (CheckAddItem(listItems[i].itemTemplateId, listItems[i].itemCount))
            {
                // This local list shadows the items field, which is why the following lines use
                // this.items to reach the collection.
                List<PlayerItemsTemplate> items = AddItem(listItems[i].itemName, listItems[i].itemCount, place, ignoreProgress);
                // A single equippable item that lands in a one-count stack gets the durability
                // from its save entry written onto it, and is left unequipped.
                if (listItems[i].itemCount == 1 && items[0].itemCount == 1 && items[0].itemInfo.is_for_equip)
                {
                    this.items.UpdateItem(items[0], 1, listItems[i].itemDurability, false);
                }
            }
            else
            {
                notGiveItems.Add(listItems[i]);
            }
        }

        if (notGiveItems.Count > 0)
        {
            WorldEvents.PlayerDropItem(notGiveItems);
            WorldEvents.SystemMsg(Localization.GetText("#InventoryIsFull"));
        }
    }

    public void AddItem(RouletteAwards awards, string place, bool ignoreProgress = false)
    {
        // Currencies are credited through Balance first. Analytics receives the whole money list
        // only when it is non-empty, and the items then go through the name-and-amount array
        // overload.
        for (int i = 0; i < awards.moneys.Count; i++)
        {
            Balance.Add(awards.moneys[i].currency, awards.moneys[i].amount);
        }
        if (awards.moneys.Count > 0)
            MyAnalytics.AddCurrency(awards.moneys, "Resources");
        AddItem(awards.items.ToArray(), place, ignoreProgress);
    }

    public void AddItem(ShopTemplateActionsItems[] add_item, string place, bool ignoreProgress = false)
    {
        if (add_item == null || add_item.Length <= 0)
        {
            return;
        }
        // Each name and amount becomes its own save entry and is added separately, so each one
        // gets its own capacity check and its own drop message if the bag is full.
        for (int i = 0; i < add_item.Length; ++i)
        {
            string name = add_item[i].name;
            int count = add_item[i].amount;
            AddItem(PlayerItemsColection.ItemFoSave(name, count), place, ignoreProgress);
        }
    }

    /// <summary>
    /// Uses the same stacking as AddItem but goes through items.AddItemSilently. It records no
    /// statistic, sends no analytics, skips the egg check and returns nothing. It still sets the
    /// current food when none is selected.
    /// </summary>
    public void AddItemSilently(string itemName, int itemCount)
    {
        List<PlayerItemsTemplate> addedItems = new List<PlayerItemsTemplate>();

        List<PlayerItemsTemplate> itemIsInInventory = items.GetItemsWithName(itemName);
        foreach (var playerItemsTemplate in itemIsInInventory)
        {
            int count = Mathf.Min(itemCount, playerItemsTemplate.itemInfo.max_stack - playerItemsTemplate.itemCount);
            if (count <= 0)
                continue;
            items.UpdateItemCount(playerItemsTemplate, playerItemsTemplate.itemCount + count);
            itemCount -= count;

            addedItems.Add(playerItemsTemplate);

            if (itemCount <= 0)
            {
                break;
            }
        }

        ItemTemplate iti = ParseObjects.instance.items.GetTemplate(itemName);

        if (iti == null)
        {
            return;
        }

        while (itemCount > 0)
        {
            int count = Mathf.Min(itemCount, iti.max_stack);
            itemCount -= count;
            PlayerItemsTemplate csItem = items.AddItemSilently(GetNewObjectId(), iti.itemId, count);
            addedItems.Add(csItem);
        }

        if (iti.type == WeaponType.Food
            && PanelFood.instance.CurrentFood == null)
            PanelFood.instance.SetCurrentFoodByName(iti.itemName);
    }

    /// <summary>
    /// Applies the item's HP and FOOD actions; actions on any other stat have no effect here. It
    /// then consumes one unit, writing a count of 0 before deleting the entry once the stack runs
    /// out.
    /// </summary>
    public void UseItem(PlayerItemsTemplate item)
    {
        foreach (ItemActions Action in item.itemInfo.actions)
        {
            switch (Action.stat)
            {
                case StatEnum.HP:
                    AddHP("use_item", Action.value);
                    break;
                case StatEnum.FOOD:
                    AddFood(Action.value);
                    break;
            }
        }

        int newCount = item.itemCount;
        newCount--;
        items.UpdateItemCount(item, newCount);
        if (newCount <= 0)
        {
            items.DeleteItem(item);
        }
        PlayerSound.EatItem();
    }

    /// <summary>
    /// Any FOOD action on the item heals the pet's HP by that value instead of feeding the player.
    /// One unit is consumed in the same way as in UseItem.
    /// </summary>
    public void UseItemPet(PlayerItemsTemplate item)
    {
        PlayerSound.EatingDino();
        foreach (ItemActions Action in item.itemInfo.actions)
        {
            switch (Action.stat)
            {
                case StatEnum.FOOD:
                    pet.AddHP(Action.value);
                    break;
            }
        }

        int newCount = item.itemCount;
        newCount--;
        items.UpdateItemCount(item, newCount);
        if (newCount <= 0)
        {
            items.DeleteItem(item);
        }
        PlayerSound.EatItem();
    }

    /// <summary>
    /// An item may be both equippable and usable, and then both branches run. Equipping toggles: an
    /// equipped item is unequipped and an unequipped one is equipped.
    /// </summary>
    public void ActionItem(PlayerItemsTemplate itemTemplate)
    {
        if (itemTemplate == null || itemTemplate.itemInfo == null)
            return;

        if (itemTemplate.itemInfo.is_for_equip)
        {
            MyAnalytics.EquipItem(itemTemplate.itemInfo.itemName);
            EquipItem(itemTemplate, !itemTemplate.isEquipped);
        }

        if (itemTemplate.itemInfo.properties.is_for_use)
        {
            UseItem(itemTemplate);
        }
    }

    public void DeleteItem(int itemId, int itemCount)
    {
        ItemTemplate iti = ParseObjects.instance.items.GetTemplate(itemId);
        DeleteItem(iti.itemName, itemCount);
    }

    /// <summary>
    /// Sorts the stacks using PlayerItemsTemplate's own ordering, then drains them in that order.
    /// Example with stacks of 5 and 8, removing 7: the 5-stack is deleted and its id freed, and the
    /// 8-stack becomes 6 while keeping its durability and equipped flag. If all stacks run out
    /// before the count is met, the error is logged and whatever was already removed stays removed.
    /// </summary>
    public void DeleteItem(string itemName, int itemCount)
    {
        List<PlayerItemsTemplate> itemIsInInventory = items.GetItemsWithName(itemName);
        itemIsInInventory.Sort((v1, v2) => v1.CompareTo(v2));
        foreach (var playerItemsTemplate in itemIsInInventory)
        {
            int count = Mathf.Min(playerItemsTemplate.itemCount, itemCount);

            if (count == playerItemsTemplate.itemCount)
            {
                ClearId(playerItemsTemplate.itemObjectId);
                items.DeleteItem(playerItemsTemplate);
            }
            else
            {
                items.UpdateItem(playerItemsTemplate.itemObjectId,
                                    playerItemsTemplate.itemCount - count,
                                    playerItemsTemplate.itemDurability,
                                    playerItemsTemplate.isEquipped);
            }

            itemCount -= count;
            if (itemCount <= 0)
                return;

        }
        MyDebug.LogError(string.Format("Item not remove: {0}", itemName));
    }

    public void DeleteItem(PlayerItemsTemplate item)
    {
        // Unequips the item and recomputes stats before deleting it, so its bonuses do not outlive
        // the item.
        if (item.isEquipped)
        {
            items.UpdateItemEquipped(item, false);
            UpdateStats();
        }
        ClearId(item.itemObjectId);
        items.DeleteItem(item);
    }

    /// <summary>
    /// Clears the inventory and the id pool together so they stay consistent. Stats are not
    /// recomputed here; DropAll does that itself afterwards.
    /// </summary>
    public void DeleteItems()
    {
        items.Clear();
        pullItemId.Clear();
    }

    public void DeleteNotEqip()
    {
        items.DeleteNotEqip();
    }

    /// <summary>
    /// Ingredients are removed first, without checking they are present, and then the product is
    /// added through the capacity-checking path. Example: 3 wood per craft with mul 2 removes 6
    /// wood, and a product count of 1 yields 2 items. If the bag is full, the product is dropped.
    /// </summary>
    public void CraftItem(RecipeTemplate recipe, int mul)
    {
        foreach (var ingredient in recipe.ingredient)
        {
            DeleteItem(ingredient.item_name, ingredient.item_count * mul);
        }

        int itemCount = recipe.product_item_count * mul;
        AddItem(PlayerItemsColection.ItemFoSave(recipe.recipe_name, itemCount), "Craft");
        statistic.AddCraftItem(recipe.recipe_name, itemCount);

        MyAnalytics.CraftRecipeCraft(recipe.recipe_name);
    }

    /// <summary>
    /// Returns the id after the first gap in the sorted pool, or one past the highest id. Examples:
    /// empty gives 1, [1,2,5] gives 3, [1,2,3] gives 4, and [3,4] gives 5, so ids below the
    /// smallest in use are not reused. An id filled into a gap is appended at the end, which is why
    /// the pool is sorted again on each call.
    /// </summary>
    int GetNewObjectId()
    {
        if (pullItemId.Count == 0)
        {
            pullItemId.Add(1);
            return pullItemId[pullItemId.Count - 1];
        }

        pullItemId.Sort((v1, v2) => v1.CompareTo(v2));
        for (int i = 0; i < pullItemId.Count - 1; ++i)
        {
            if (pullItemId[i + 1] - pullItemId[i] > 1)
            {
                pullItemId.Add(pullItemId[i] + 1);
                return pullItemId[pullItemId.Count - 1];
            }
        }

        pullItemId.Add(pullItemId[pullItemId.Count - 1] + 1);
        return pullItemId[pullItemId.Count - 1];
    }

    /// <summary>
    /// List.Remove removes only the first occurrence of the id.
    /// </summary>
    void ClearId(int id)
    {
        pullItemId.Remove(id);
    }

    /// <summary>
    /// Appends the object id of every loaded item so that new ids skip them. Load calls this after
    /// items.LoadItem for that reason.
    /// </summary>
    void UpdatePullItemId()
    {
        items.Items.ForEach(item =>
        {
            pullItemId.Add(item.itemObjectId);
        });
    }

    /// <summary>
    /// Does nothing on an empty inventory. Otherwise it emits every item as a drop, clears the
    /// inventory and id pool, and recomputes stats, since equipped gear is gone too.
    /// </summary>
    public void DropAll()
    {
        if (items.Items.Count <= 0)
            return;
        WorldEvents.PlayerDropItem(items.GetListForSave());
        DeleteItems();
        UpdateStats();

    }

    /// <summary>
    /// Only raises the drop event for unequipped items and leaves them in the inventory;
    /// DeleteNotEqip performs the removal.
    /// </summary>
    public void DropNotEqip()
    {
        if (items.GetItemsUneqip().Count <= 0)
            return;

        List<SavePlayerItems> notEqiptItems = PlayerItemsColection.ItemFoSave(items.GetItemsUneqip());
        WorldEvents.PlayerDropItem(notEqiptItems);
    }

    /// <summary>
    /// Raises the drop event for this single item but does not remove it from the inventory.
    /// </summary>
    public void DropItem(PlayerItemsTemplate item)
    {
        if (item == null)
        {
            return;
        }
        List<SavePlayerItems> dropItem = new List<SavePlayerItems>();
        dropItem.Add(PlayerItemsColection.ItemFoSave(item));
        WorldEvents.PlayerDropItem(dropItem);
    }

    public void GetDropBox(DropBox box, List<SavePlayerItems> Items)
    {
        // Works on a copy so that removing from box.items cannot disturb the enumeration, even
        // when the caller passes box.items itself. Items that do not fit in the bag are dropped
        // again by AddItem, and CheckDestroy then decides what happens to the emptied box.
        List<SavePlayerItems> list = new List<SavePlayerItems>();
        list.AddRange(Items);
        foreach (var csItem in list)
        {
            box.items.Remove(csItem);
        }

        AddItem(list, "DropBox");

        dropBox.CheckDestroy(box);
    }

    /// <summary>
    /// Slot exclusion happens before the flag changes, without recomputing stats each time, and
    /// stats are recomputed once at the end. Example: equipping a BothArm bow while a sword is in
    /// RightArm and a torch in LeftArm unequips both. Equipping a RightArm item unequips any
    /// BothArm item. With idEqip false, the item's slot is still cleared first.
    /// </summary>
    public void EquipItem(PlayerItemsTemplate item, bool idEqip)
    {
        UnEquipItem(item.itemInfo.slot, false);
        if (idEqip && item.itemInfo.slot == EquipedSlot.BothArm)
        {
            UnEquipItem(EquipedSlot.RightArm, false);
            UnEquipItem(EquipedSlot.LeftArm, false);
        }

        if (idEqip && (item.itemInfo.slot == EquipedSlot.RightArm || item.itemInfo.slot == EquipedSlot.LeftArm))
        {
            if (items.GetItemInSlotEqiped(EquipedSlot.BothArm))
                UnEquipItem(EquipedSlot.BothArm, false);
        }

        items.UpdateItemEquipped(item, idEqip);
        UpdateStats();
    }

    /// <summary>
    /// Clears every equipped item whose slot matches. Passing updateStat false lets callers make
    /// several changes and recompute stats once.
    /// </summary>
    public void UnEquipItem(EquipedSlot slotName, bool updateStat = true)
    {
        List<PlayerItemsTemplate> itemsEqip = items.GetItemsEqip();
        foreach (var playerItem in itemsEqip)
        {
            if (playerItem.itemInfo.slot == slotName)
            {
                items.UpdateItemEquipped(playerItem, false);
            }
        }
        if (updateStat)
            UpdateStats();
    }

    /// <summary>
    /// Runs EquipItem again for each equipped arm item, which reapplies slot exclusion and
    /// recomputes stats for each one.
    /// </summary>
    public void ReEquipWeapons()
    {
        List<PlayerItemsTemplate> itemsEqip = items.GetItemsEqip()
                                                .Where(itm => itm.itemInfo.slot == EquipedSlot.LeftArm
                                                            || itm.itemInfo.slot == EquipedSlot.RightArm
                                                            || itm.itemInfo.slot == EquipedSlot.BothArm)
                                                .ToList();
        foreach (var playerItem in itemsEqip)
        {
            EquipItem(playerItem, true);
        }

    }

    /// <summary>
    /// Raises only the no-animation equip event for each equipped arm item; equipped flags and
    /// stats are not changed.
    /// </summary>
    public void ReEquipWeaponsNoAnimation()
    {
        List<PlayerItemsTemplate> itemsEqip = items.GetItemsEqip()
                                                .Where(itm => itm.itemInfo.slot == EquipedSlot.LeftArm
                                                            || itm.itemInfo.slot == EquipedSlot.RightArm
                                                            || itm.itemInfo.slot == EquipedSlot.BothArm)
                                                .ToList();
        foreach (var playerItem in itemsEqip)
        {
            WorldEvents.ItemEqipNoAnimation(playerItem);
        }

    }

    //В особом случае факела, мы запускаем все события поплевше:
    public void UnEquipTorch()
    {
        // Looks up any equipped item named Torch. If one is found, it clears the entire LeftArm
        // slot and recomputes stats.
        PlayerItemsTemplate itemsEqipTorch = items.GetItemsEqip()
            .Find(itm => itm.itemInfo.itemName == "Torch");
        if (itemsEqipTorch != null)
            UnEquipItem(EquipedSlot.LeftArm);
    }

    public void DiasbleWeaponInWater()
    {
        List<PlayerItemsTemplate> itemsEqip = items.GetItemsEqip()
                                                .Where(itm => itm.itemInfo.slot == EquipedSlot.LeftArm
                                                            || itm.itemInfo.slot == EquipedSlot.RightArm
                                                            || itm.itemInfo.slot == EquipedSlot.BothArm)
                                                .ToList();
    }

    /// <summary>
    /// A null item clears the default RightArm slot. A non-null item clears its own slot, then
    /// receives the quick-equip flag. When isSaveItem is set, the previous arm contents are
    /// recorded for QuickReturnItem.
    /// </summary>
    public void QuickEquipItem(PlayerItemsTemplate item, bool idEqip, bool isSaveItem)
    {
        if (item != null)
            QuickUnEquipItem(false, isSaveItem, item.itemInfo.slot);
        else
            QuickUnEquipItem(false, isSaveItem);

        if (item != null)
            items.UpdateQuickItemEquipped(item, idEqip);
        UpdateStats();
    }

    /// <summary>
    /// A BothArm argument clears all arm items; otherwise only items in the given slot are cleared.
    /// A snapshot is taken only when requested and none is pending, so nested quick equips keep the
    /// original arm contents. The snapshot is the arm list fetched before clearing, so it includes
    /// items in the other arm too.
    /// </summary>
    public void QuickUnEquipItem(bool updateStat = true, bool IsSaveItem = false, EquipedSlot slot = EquipedSlot.RightArm)
    {
        List<PlayerItemsTemplate> itemsEqip = items.GetItemsEqipOnArms();

        foreach (var playerItem in itemsEqip)
        {
            if (playerItem.itemInfo.slot == slot || slot == EquipedSlot.BothArm)
            {
                items.UpdateQuickItemEquipped(playerItem, false);
            }
        }

        if (IsSaveItem && (MainItems.Count == 0) && (IsHand == HandState.NONE))
        {
            if (itemsEqip.Count == 0)
            {
                IsHand = HandState.EMPTY;
            }
            else
            {
                IsHand = HandState.FULL;
                MainItems = itemsEqip;
            }
        }

        if (updateStat)
            UpdateStats();
    }

    /// <summary>
    /// FULL re-equips each saved item with isSaveItem false, so no new snapshot is taken during the
    /// restore. EMPTY clears the default RightArm slot. In both cases the state then returns to
    /// NONE.
    /// </summary>
    public void QuickReturnItem()
    {
        if (MainItems.Count > 0)
        {
            foreach (var item in MainItems)
            {
                QuickEquipItem(item, true, false);
            }
            MainItems.Clear();
        }
        else if (IsHand == HandState.EMPTY)
        {
            QuickUnEquipItem(false, false);
        }
        IsHand = HandState.NONE;
    }

    public void UnEquipAll()
    {
        List<PlayerItemsTemplate> itemsEqip = items.GetItemsEqip();
        foreach (var playerItem in itemsEqip)
        {
            items.UpdateItemEquipped(playerItem, false);
        }
        UpdateStats();
    }

    /// <summary>
    /// Keeps the HP, food and oxygen percentages across the recompute. Example: HP 50 of 100, then
    /// armour raises max HP to 120, so HP becomes 60. Only the listed slots count, so a Quiver item
    /// adds nothing to the player's stats here.
    /// </summary>
    public void UpdateStats()
    {
        EquipedSlot[] inSlots = { EquipedSlot.LeftArm, EquipedSlot.RightArm, EquipedSlot.BothArm, EquipedSlot.Head, EquipedSlot.Head2, EquipedSlot.Body, EquipedSlot.HightLeg, EquipedSlot.BottomLeg };

        float oldPercentHp = stats.GetStatValue(StatEnum.HP) / stats.GetStatValue(StatEnum.MAX_HP);

        float oldPercentFood = stats.GetStatValue(StatEnum.FOOD) / stats.GetStatValue(StatEnum.MAX_FOOD);

        float oldPercentOxygen = stats.GetStatValue(StatEnum.OXYGEN) / stats.GetStatValue(StatEnum.MAX_OXYGEN);

        List<PlayerItemsTemplate> itms = items.GetItemsEqip(inSlots);

        var updateStats = stats.CalculateStats(itms);


        stats.SetStats(updateStats);

        stats.SetStatValue(StatEnum.HP, stats.GetStatValue(StatEnum.MAX_HP) * oldPercentHp);
        stats.SetStatValue(StatEnum.FOOD, stats.GetStatValue(StatEnum.MAX_FOOD) * oldPercentFood);
        stats.SetStatValue(StatEnum.OXYGEN, stats.GetStatValue(StatEnum.MAX_OXYGEN) * oldPercentOxygen);
        WorldEvents.UpdateHP();
        WorldEvents.UpdateFood();
        WorldEvents.UpdateOxygen();
        WorldEvents.UpdateSpeedBtn();
    }

    /// <summary>
    /// Computes stats from this slot alone and returns 0 when the stat is absent. UpdateDurability
    /// uses this to get each armour piece's share of defense.
    /// </summary>
    public float GetStatsInEquipedSlot(EquipedSlot slot, StatEnum stat)
    {
        EquipedSlot[] inSlots = { slot };

        List<PlayerItemsTemplate> itms = items.GetItemsEqip(inSlots);

        Dictionary<StatEnum, float> updateStats = stats.CalculateStats(itms);

        if (!updateStats.ContainsKey(stat))
        {
            return 0;
        }
        return updateStats[stat];
    }

    /// <summary>
    /// Only armour-type items wear. Each loses damage times its share of total DEFENSE, at least 1,
    /// truncated to an int. Example: 20 damage, total DEFENSE 40, helmet giving 10 loses 5. A piece
    /// whose template durability is above 0 and that reaches 0 is unequipped and deleted. Another
    /// stack with the same name is then equipped if one exists.
    /// </summary>
    public void UpdateDurability(float damage)
    {
        List<PlayerItemsTemplate> itms = items.GetItemsEqip();
        float totalArmor = stats.GetStatValue(StatEnum.DEFENSE);
        foreach (var playerItemsTemplate in itms)
        {
            if (!ParseObjects.instance.items.Properties.ContainsInList(ItemGlobalPropertiesListType.armor, playerItemsTemplate.itemInfo.type))
                continue;
            float itemArmor = GetStatsInEquipedSlot(playerItemsTemplate.itemInfo.slot, StatEnum.DEFENSE);
            int durability = playerItemsTemplate.itemDurability;
            float breakValue = damage * (itemArmor / totalArmor);
            if (breakValue < 1)
                breakValue = 1;
            durability -= (int)breakValue;
            items.UpdateItemDurability(playerItemsTemplate, durability);

            if (durability <= 0 && playerItemsTemplate.itemInfo.durability > 0)
            {
                string exceptItemName = playerItemsTemplate.itemInfo.itemName;
                EquipItem(playerItemsTemplate, false);
                items.DeleteItem(playerItemsTemplate);

                var item = items.GetItemWithName(exceptItemName);
                if (item != null)
                    EquipItem(item, true);
            }
        }
    }



    public void UpdateDurabilityWeapon(float damage, EquipedSlot[] inSlots)
    {
        // Because totalAttack equals damage, each item loses roughly its own ATTACK value, at
        // least 1. Example: an axe with 8 and a left tool with 4 hitting for 12 lose 8 and 4. An
        // item with no ATTACK loses 1.
        float totalAttack = damage;

        List<PlayerItemsTemplate> itms = items.GetItemsEqip(inSlots);

        foreach (var playerItemsTemplate in itms)
        {
            float itemAtk = playerItemsTemplate.itemInfo.getStatValue(StatEnum.ATTACK);
            int durability = playerItemsTemplate.itemDurability;
            float breakValue = damage * (itemAtk / totalAttack);
            if (breakValue < 1)
                breakValue = 1;
            durability -= (int)breakValue;
            items.UpdateItemDurability(playerItemsTemplate, durability);

            if (durability <= 0 && playerItemsTemplate.itemInfo.durability > 0)
            {
                string exceptItemName = playerItemsTemplate.itemInfo.itemName;
                EquipItem(playerItemsTemplate, false);
                MyAnalytics.BrokeItem(playerItemsTemplate.itemInfo.itemName);
                items.DeleteItem(playerItemsTemplate);
                var item = items.GetItemWithName(exceptItemName);
                if (item != null)
                {
                    EquipItem(item, true);
                }
            }
        }
    }

    /// <summary>
    /// Уменьшение срока службы оружия при выстреле
    /// </summary>
    public void UpdateDurabilityShoot()
    {
        // Expects a bow in BothArm and an arrow in Quiver. The bow loses the truncated average of
        // the two ATTACK values, so 10 and 5 costs it 7 durability.
        var bow = items.GetItemInSlot(EquipedSlot.BothArm);
        var arrow = items.GetItemInSlot(EquipedSlot.Quiver);

        int dmg = (int)((bow.itemInfo.getStatValue(StatEnum.ATTACK) + arrow.itemInfo.getStatValue(StatEnum.ATTACK)) / 2.0f);
        items.UpdateItemDurability(bow, bow.itemDurability - dmg);
    }

    /// <summary>
    /// Returns false with nothing changed when there is not enough gold. Otherwise it spends the
    /// gold, adds one cell and reports the new size.
    /// </summary>
    public bool BuyBag()
    {
        if (Balance.golds < bag.cost)
            return false;

        MyAnalytics.SpendCurrency(Currency.GOLD, bag.cost, "Inventory", string.Empty);

        Balance.golds -= bag.cost;



        bag.AddNewCell();

        MyAnalytics.Purchase("New Inventory slot", bag.size.ToString());

        return true;
    }

    public bool CanGatherWithWeapon(ResourcesTemplate resourcesTemplate)
    {
        // True only when the main-arm item's type equals the resource's type.
        var itemgathering = items.GetItemInMainArm();
        return itemgathering != null && itemgathering.itemInfo.type == resourcesTemplate.type;
    }

    /// <summary>
    /// Damage starts at 1. A matching tool gives its attack, and a matching left-hand tool adds its
    /// own attack. Otherwise base attack is used, scaled by the weapon factor
    /// when anything is held, and all arm slots take wear. Resources whose type_hp is not hp always
    /// get damage 1.
    /// </summary>
    public void ResourceGather(UniqueObject uniqueObject, ResourcesTemplate resourcesTemplate)
    {
        float damage = 1;

        List<EquipedSlot> useArm = new List<EquipedSlot>();

        PlayerItemsTemplate armMain = items.GetItemInMainArm();
        PlayerItemsTemplate armLeft = items.GetItemInLeftArm();

        if (resourcesTemplate.type_hp == ResourcesTypeHP.hp)
        {
            if (armMain != null && armMain.itemInfo.type == resourcesTemplate.type)
            {
                if (armMain.itemInfo.type == resourcesTemplate.type)
                {
                    useArm.Add(armMain.itemInfo.slot);
                    damage = armMain.itemInfo.getStatValue(StatEnum.ATTACK);
                    if (armLeft != null && armLeft.itemInfo.type == resourcesTemplate.type)
                    {
                        useArm.Add(armLeft.itemInfo.slot);
                        damage += armLeft.itemInfo.getStatValue(StatEnum.ATTACK);
                    }
                }
            }
            else
            {
                // With no matching tool, base ATTACK is truncated and, when anything is held,
                // scaled by the weapon factor and truncated again. For example, 7.9 gives 7, and a
                // factor of 0.5 gives 3. In that case all three arm slots take wear.
                damage = (int)stats.GetStatValue(StatEnum.ATTACK);
                if (armLeft != null || armMain != null)
                {
                    damage = (int)(damage * ParseObjects.instance.items.Properties.GetK(ItemGlobalPropertiesListType.weapon));
                    useArm = new List<EquipedSlot> { EquipedSlot.BothArm, EquipedSlot.LeftArm, EquipedSlot.RightArm };
                }

            }
        }

        if (damage < 1)
            damage = 1;

        // The award and the wear apply only when DoAction accepts the hit. The roulette is scaled
        // by damage, and despawning the object also runs the collection check, shows an
        // interstitial and records the resource statistic.
        ResourcesTemplateAction actionTemplate = resources.GetResourceCount(uniqueObject.uniqueId, resourcesTemplate);
        if (resources.DoAction(actionTemplate, resourcesTemplate.name, damage))
        {
            RouletteAwards roulette = ResourceManager.AddItem(resourcesTemplate, damage);
            AddItem(roulette, "World");

            if (resources.CheckDespawn(uniqueObject.uniqueId, actionTemplate, resourcesTemplate))
            {
                CollectingController.instance.CheckCollection(uniqueObject);

                MyAppodeal.showInterstitial("RewardInterstitional");

                statistic.AddResources(uniqueObject.typeId);
            }

            if (useArm.Count > 0)
                UpdateDurabilityWeapon(damage, useArm.ToArray());
        }
    }

    #region Attack

    /// <summary>
    /// Атака животного игроком
    /// </summary>
    /// <param name="attackedObject"></param>
    /// <param name="damage"></param>
    /// <param name="itemName"></param>
    /// <param name="petName"></param>
    public void Attack(Transform attackedObject, float damage, string itemName = "", string petName = "")
    {
        if (attackedObject == null)
            return;

        // Only objects tagged Animals that carry a UniqueObject component are attacked; everything
        // else is ignored silently.
        if (!attackedObject.tag.Equals("Animals"))
            return;

        UniqueObject uniqueObject = attackedObject.GetComponent<UniqueObject>();
        if (uniqueObject == null)
            return;

        AttackAnimals(uniqueObject, damage, itemName, petName);
    }

    /// <summary>
    /// Атака животного, из тригера
    /// </summary>
    /// <param name="uniqueObject"></param>
    public void PlayerAttackAnimals(UniqueObject uniqueObject)
    {
        // Damage is the ATTACK stat, at least 1. All arm slots take wear on every call, even when
        // AttackAnimals finds no animal for the object.
        float damage = stats.GetStatValue(StatEnum.ATTACK);
        if (damage < 1)
            damage = 1;

        AttackAnimals(uniqueObject, damage);

        EquipedSlot[] inSlots = { EquipedSlot.BothArm, EquipedSlot.LeftArm, EquipedSlot.RightArm };
        UpdateDurabilityWeapon(damage, inSlots);
    }

    /// <summary>
    /// Атака животного
    /// </summary>
    public void AttackAnimals(UniqueObject uniqueObject, float damage, string itemName = "", string petName = "")
    {
        if (uniqueObject == null)
            return;

        // Unknown animals return before any attack event is raised.
        AttackAnimal animal = animals.GetAnimal(uniqueObject.uniqueId, uniqueObject.typeId);
        if (animal == null)
            return;

        WorldEvents.AttackUniqueObject(uniqueObject);

        bool animalKilled = animals.Attack(animal, damage, itemName);

        // Shows the localized name looked up under "#" plus the template name, along with current
        // and maximum HP.
        WorldEvents.AttackObjectPanel(Localization.GetText("#" + animal.template.name), animal.hp, animal.template.stats.max_hp);

        if (animalKilled)
        {
            statistic.AddKills(uniqueObject.typeId);

            animals.Remove(uniqueObject.uniqueId);
            RouletteAwards roulette = AnimalsManager.AddItem(animal.template);
            roulette.AddAward(animals.AddItem(animal));

            // The rewards actually granted are the items and money of the ShopTemplate returned by
            // CheckForBonus, not the original roulette.
            ShopTemplate shopTemplate = EssencesBonusManager.Instance.CheckForBonus(roulette.items.ToArray(), roulette.moneys.ToArray(), null, EssenceSourceEnum.dino);
            RouletteAwards rouletteWithoutEssences = new RouletteAwards();
            rouletteWithoutEssences.items = shopTemplate.items.ToList();
            rouletteWithoutEssences.moneys = shopTemplate.money.ToList();

            AddItem(rouletteWithoutEssences, "Dino_Hunt");

            // The inventory save runs one second later through a UniRx timer, not immediately.
            Observable
                .Timer(TimeSpan.FromSeconds(1))
                .Subscribe(x =>
                {
                    SaveInventory();
                });

            if (items.ShootingWeaponIsEqiped() && !pet.isRiding)
                GPGSLogin.UpdateAchivmentKillsThisBow();
        }
    }

    /// <summary>
    /// Атака игрока
    /// </summary>
    public void PlayerAttacked(UniqueObject obj, float inDamage)
    {
        MusicController.instance.SetMusicTypeBATTLE();
        if (!pet.isRiding)
        {
            // DEFENSE acts as a percentage. 20 damage against 25 DEFENSE gives 15, and DEFENSE of
            // 100 or more would give 0 or less, which becomes 1.
            float damage = inDamage - inDamage * (stats.GetStatValue(StatEnum.DEFENSE) / 100);
            if (damage <= 0)
                damage = 1;
            PlayerSound.GetDamage();
            AddHP("Enemy_" + obj.name, -damage);
            UpdateDurability(damage);

            WorldEvents.PlayerAttacked(obj);
        }
        else
        {
            // While riding, the pet takes the full damage unreduced, with a minimum of 1.
            float damage = inDamage;
            if (damage <= 0)
                damage = 1;
            pet.AddHP(-damage);
            WorldEvents.PetAttacked(obj);
        }
    }

    #endregion

    #region Building

    /// <summary>
    /// Поставить здание на локацию
    /// </summary>
    public void BuildingSpawn(int buildingId, int clickObjectId, Vector3 pos, int heading)
    {
        GPGSLogin.UpdateAchivmentBuilder(pos);
        this.statistic.AddBuilds();
        PlayerSound.SetBuilding();
        // The building id also serves as the item template id, so one matching item is consumed
        // after spawning.
        buildings.BuildingSpawn(buildingId, clickObjectId, pos, heading);
        // забираем itemId
        DeleteItem(buildingId, 1);
    }

    /// <summary>
    /// Убрать здание с локации
    /// </summary>
    public void BuildingDespawn(int buildingId)
    {
        // Refuses to remove a chest that still holds items. Otherwise the building's item comes
        // back with ignoreProgress set, so the return does not count in the creation statistic.
        if (playerChest.GetItemsCount(buildingId) > 0)
        {
            WorldEvents.SystemMsg(Localization.GetText("#CanNotRemoveChestWithThings"));
            return;
        }

        int itemId = buildings.GetTemplate(buildingId);
        buildings.BuildingDespawn(buildingId);
        AddItem(PlayerItemsColection.ItemFoSave(itemId, 1), "Building_Despawn", true);
    }

    #endregion

    public void AddHP(string place, float count = 0f, bool forcePlayer = false)
    {
        if (PanelAdmin.InfinityStat)
            return;

        float currentValue = stats.GetStatValue(StatEnum.HP);
        float max = stats.GetStatValue(StatEnum.MAX_HP);
        currentValue += count;
        // Damage is counted in the statistic only when the hit is not lethal. With HP 10 and count
        // -15, the new value is -5, so it is not counted.
        if (currentValue > 0 && count < 0)
            statistic.AddDamage(-count);
        currentValue = Mathf.Clamp(currentValue, 0, max);

        // Reaching zero triggers death once; a player already at zero is not killed again.
        if (currentValue <= 0 && stats.GetStatValue(StatEnum.HP) > 0)
        {
            statistic.AddDeads();
            PlayerSound.PlayerDeath();
            WorldEvents.PlayerDie();
            UserControlPerson.instance.m_Character.SetDeathAnim(1f);
            if (pet != null)
                pet.PetRemove();
            MyAnalytics.PlayerDie(UserControlPerson.instance.position, place);
        }
        stats.SetStatValue(StatEnum.HP, currentValue);
        WorldEvents.UpdateHP();
    }

    /// <summary>
    /// Under InfinityStat it returns the current value unchanged. Otherwise the value is clamped to
    /// 0..MAX_FOOD and the new value is returned.
    /// </summary>
    public float AddFood(float count = 0f)
    {
        float currentValue = stats.GetStatValue(StatEnum.FOOD);
        if (PanelAdmin.InfinityStat)
            return currentValue;

        float max = stats.GetStatValue(StatEnum.MAX_FOOD);
        currentValue += count;
        currentValue = Mathf.Clamp(currentValue, 0, max);
        stats.SetStatValue(StatEnum.FOOD, currentValue);
        WorldEvents.UpdateFood();
        WorldEvents.UpdateSpeedBtn();
        return currentValue;
    }

    public float AddOxygen(float count = 0f)
    {
        // Same clamp and InfinityStat rule as AddFood, limited by MAX_OXYGEN.
        float currentValue = stats.GetStatValue(StatEnum.OXYGEN);
        if (PanelAdmin.InfinityStat)
            return currentValue;

        float max = stats.GetStatValue(StatEnum.MAX_OXYGEN);
        currentValue += count;
        currentValue = Mathf.Clamp(currentValue, 0, max);
        stats.SetStatValue(StatEnum.OXYGEN, currentValue);
        WorldEvents.UpdateOxygen();
        return currentValue;
    }

    public int GetShootingWeaponStat(StatEnum stat)
    {
        // Expects an item in BothArm. Returns 0 unless it is a shooting weapon and an arrow sits
        // in the Quiver; otherwise returns the combined bow-and-arrow stat, truncated.
        var bow = items.GetItemInSlot(EquipedSlot.BothArm);
        if (bow.itemInfo.forShooting)
        {
            var arrow = items.GetItemInSlot(EquipedSlot.Quiver);
            if (arrow != null)
            {
                List<PlayerItemsTemplate> itms = new List<PlayerItemsTemplate> { bow, arrow };
                Dictionary<StatEnum, float> updateStats = stats.CalculateStats(itms);
                return !updateStats.ContainsKey(stat) ? 0 : (int)updateStats[stat];
            }
        }
        return 0;
    }

    /// <summary>
    /// pos is the respawn point and bedPos the bed itself. The region is taken from the scene that
    /// is current when this is called.
    /// </summary>
    public void SetBedPosition(Vector3 pos, Vector3 bedPos)
    {
        bedPosition = pos;
        bedRegion = SceneIsland.instance.Region;
        bedRegisterPosition = bedPos;
    }

    public void DeleteBedPosition()
    {
        bedPosition = Vector3.zero;
        bedRegion = "Island_1";
        bedRegisterPosition = Vector3.zero;
    }

    public void Resurrect()
    {
        // Clears the death animation and fills HP, food and oxygen to their maximums before
        // refreshing the UI.
        UserControlPerson.instance.m_Character.SetDeathAnim(0f);
        float value = stats.GetStatValue(StatEnum.MAX_HP);
        stats.SetStatValue(StatEnum.HP, value);
        value = stats.GetStatValue(StatEnum.MAX_FOOD);
        stats.SetStatValue(StatEnum.FOOD, value);
        value = stats.GetStatValue(StatEnum.MAX_OXYGEN);
        stats.SetStatValue(StatEnum.OXYGEN, value);
        SceneController.instance.panelInteraction.OnGroundEnter();
        WorldEvents.UpdateHP();
        WorldEvents.UpdateOxygen();
        WorldEvents.UpdateFood();
        WorldEvents.UpdateSpeedBtn();
    }

    #region Save & Load & New

    public void Save()
    {
    }

    /// <summary>
    /// Copies each entry field by field into a new object, so later inventory changes do not alter
    /// the snapshot's entries. The itemInfo reference is shared rather than copied.
    /// </summary>
    void SaveItems(SaveItems saveItems)
    {
        saveItems.Items = new List<PlayerItemsTemplate>();
        foreach (var playerItemsTemplate in items.Items)
        {
            PlayerItemsTemplate item = new PlayerItemsTemplate
            {
                isEquipped = playerItemsTemplate.isEquipped,
                itemCount = playerItemsTemplate.itemCount,
                itemDurability = playerItemsTemplate.itemDurability,
                itemInfo = playerItemsTemplate.itemInfo,
                itemObjectId = playerItemsTemplate.itemObjectId,
            };
            saveItems.Items.Add(item);
        }
    }

    /// <summary>
    /// Clears only drop boxes and buildings; the inventory and stats are replaced later in Load.
    /// </summary>
    public void Clear()
    {
        dropBox.Clear();
        buildings.Clear();
    }

    /// <summary>
    /// Order matters. UpdatePullItemId must follow items.LoadItem so new ids avoid the loaded ones.
    /// The final UpdateStats recomputes from the loaded equipment while keeping the loaded HP, food
    /// and oxygen percentages.
    /// </summary>
    public void Load(bool isGate = false)
    {
        Clear();
        UserControlPerson.instance.m_Character.SetDeathAnim(0f);

        statistic = ParseObjects.instance.PlayerStatistic.GetStatistic();

        // Sky time and weather are restored only when those scene objects exist.
        if (TOD_Sky.Instance != null && TOD_Sky.Instance.Cycle != null)
        {
            TOD_Sky.Instance.Cycle.DateTime = ParseObjects.instance.Temp.Cycle;
        }

        var weather = UnityEngine.Object.FindObjectOfType<TOD_Weather>();
        if (weather != null)
        {
            weather.Clouds = ParseObjects.instance.Temp.Clouds;
            weather.Weather = ParseObjects.instance.Temp.Weather;
            weather.timer = ParseObjects.instance.Temp.timer;
            weather.isRainNow = ParseObjects.instance.Temp.isRainNow;
            weather.changeWeather = ParseObjects.instance.Temp.changeWeather;
            weather.countWeather = ParseObjects.instance.Temp.countWeather;
            if (weather.rainController != null)
            {
                weather.rainController.Intensity = ParseObjects.instance.Temp.rainRangeIntensity;
                weather.rainController.intensity = ParseObjects.instance.Temp.rainintensity;
                weather.rainController.FogRange = ParseObjects.instance.Temp.rainFogRange;
            }
        }

        diePosition = (Vector3)ParseObjects.instance.Temp.diePosition;
        dieRegion = ParseObjects.instance.Temp.dieRegion;

        bedPosition = (Vector3)ParseObjects.instance.Temp.bedPosition;
        bedRegion = ParseObjects.instance.Temp.bedRegion;

        savePosition = (Vector3)ParseObjects.instance.PlayerPosition.playerPosition;
        saveRotation = (Quaternion)ParseObjects.instance.PlayerPosition.playerRotation;

        SceneController.instance.panelInteraction.StartGiftTimer(ParseObjects.instance.Temp.giftEndTime);

        bag.size = ParseObjects.instance.ItemsSave.bagSize;

        items.LoadItem(ParseObjects.instance.ItemsSave.Items);

        PanelFood.instance.SetCurrentFoodByName(ParseObjects.instance.Temp.fast_food);

        UpdatePullItemId();

        // Without saved stats, default stats are used.
        if (ParseObjects.instance.Stats.playerStats != null)
        {
            stats = new PlayerStats(ParseObjects.instance.Stats.playerStats);
        }
        else
        {
            stats = new PlayerStats();
        }

        resources.SetDespawed(ParseObjects.instance.DespawnedResources.despawnResource);
        animals.SetDespawed(ParseObjects.instance.DespawnedResources.despawnAnimals);
        if (ParseObjects.instance.DespawnedResources.despawnBuilding != null)
            buildings.SetDespawed(ParseObjects.instance.DespawnedResources.despawnBuilding);

        if (ParseObjects.instance.Chests.boxes != null)
            playerChest.boxs = ParseObjects.instance.Chests.boxes;
        dropBox.boxs = ParseObjects.instance.Buildings.boxes;
        dropBox.Load();

        buildings.SetBuildings(ParseObjects.instance.Buildings.buildings);
        buildings.Load();

        pet = ParseObjects.instance.Temp.PlayerPet.GetPet();
        pet.Load();

        // With no saved collection but an initialized active pet, a new collection is created
        // containing that pet in NORMAL colour.
        if (ParseObjects.instance.Pets.PetCollection != null)
        {
            petCollection = ParseObjects.instance.Pets.PetCollection.GetCollection();
        }
        else if (pet.IsInit)
        {
            petCollection = new PlayerPetCollection();
            petCollection.BuyPet(pet.template, NPCColorEnum.NORMAL);
        }

        if (ParseObjects.instance.PlayerStatistic.Difficult != null)
        {
            difficult = ParseObjects.instance.PlayerStatistic.Difficult;
        }
        UpdateStats();
        if (SceneIsland.instance.CurrentScene.canBuild)
            SceneController.instance.panelInteraction.BuildButtonOn();
        else
            SceneController.instance.panelInteraction.BuildButtonOff();
    }

    /// <summary>
    /// Writes the inventory, a clone of the stats, chests, buildings and the statistics to
    /// ParseObjects.instance.
    /// </summary>
    public void SaveMainData()
    {
        SaveInventory();

        SaveStats saveStats = new SaveStats();
        saveStats.playerStats = stats.playerStats.Clone();
        ParseObjects.instance.Stats = saveStats;

        SaveChest chests = new SaveChest();
        chests.boxes = playerChest.boxs;
        ParseObjects.instance.Chests = chests;

        SaveBuildings();

        SaveStatistics();
    }

    public void SaveDespawnedResources()
    {
        // Builds new lists from each manager's despawned entries for animals, resources and
        // buildings.
        SaveDespawnedResources saveDespawned = new SaveDespawnedResources();
        saveDespawned.despawnAnimals = new List<ResourceDespawed>(animals.GetDespawed());
        saveDespawned.despawnResource = new List<ResourceDespawed>(resources.GetDespawed());
        saveDespawned.despawnBuilding = new List<ResourceDespawed>(buildings.GetDespawed());
        ParseObjects.instance.DespawnedResources = saveDespawned;
    }

    public void SaveTrashData()
    {
        SaveTemp temp = new SaveTemp();
        temp.diePosition = diePosition;
        temp.dieRegion = dieRegion;
        temp.bedPosition = bedPosition;
        temp.bedRegion = bedRegion;
        temp.playerRegion = SceneIsland.instance.Region;
        temp.NasatoceratopsEggCollectionCount = CollectingController.instance.NasatoceratopsEgg.currentCount;
        temp.fast_food = PanelFood.instance.GetCurrentFoodName();
        temp.PlayerPet = new SavePlayerPet(pet);
        // Live weather, rain and sky values are saved when those objects exist. Otherwise the
        // previous Temp values are carried over, so a scene without them does not erase what was
        // saved. Without a TOD_Weather, the Cycle also comes from the previous Temp.
        var weather = UnityEngine.Object.FindObjectOfType<TOD_Weather>();
        if (weather != null)
        {
            temp.Clouds = weather.Clouds;
            temp.Weather = weather.Weather;
            temp.timer = weather.timer;
            temp.isRainNow = weather.isRainNow;
            temp.changeWeather = weather.changeWeather;
            temp.countWeather = weather.countWeather;
            if (weather.rainController != null)
            {
                temp.rainRangeIntensity = weather.rainController.Intensity;
                temp.rainintensity = weather.rainController.intensity;
                temp.rainFogRange = weather.rainController.FogRange;
            }
            else
            {
                temp.rainRangeIntensity = ParseObjects.instance.Temp.rainRangeIntensity;
                temp.rainintensity = ParseObjects.instance.Temp.rainintensity;
                temp.rainFogRange = ParseObjects.instance.Temp.rainFogRange;
            }
            if (TOD_Sky.Instance != null && TOD_Sky.Instance.Cycle != null)
            {
                temp.Cycle = TOD_Sky.Instance.Cycle.DateTime;
            }
            else
            {
                temp.Cycle = ParseObjects.instance.Temp.Cycle;
            }
        }
        else
        {
            temp.Clouds = ParseObjects.instance.Temp.Clouds;
            temp.Weather = ParseObjects.instance.Temp.Weather;
            temp.timer = ParseObjects.instance.Temp.timer;
            temp.isRainNow = ParseObjects.instance.Temp.isRainNow;
            temp.changeWeather = ParseObjects.instance.Temp.changeWeather;
            temp.countWeather = ParseObjects.instance.Temp.countWeather;
            temp.rainRangeIntensity = ParseObjects.instance.Temp.rainRangeIntensity;
            temp.rainintensity = ParseObjects.instance.Temp.rainintensity;
            temp.rainFogRange = ParseObjects.instance.Temp.rainFogRange;
            temp.Cycle = ParseObjects.instance.Temp.Cycle;
        }
        temp.giftEndTime = SceneController.instance.panelInteraction.GiftEndTime;
        ParseObjects.instance.Temp = temp;

        // This local shadows the savePosition field. The position and rotation come from the live
        // character.
        SavePlayerPosition savePosition = new SavePlayerPosition();
        Debug.Log(savePosition + " " + UserControlPerson.instance + " " + UserControlPerson.instance.position);
        savePosition.playerPosition = UserControlPerson.instance.position;
        savePosition.playerRotation = UserControlPerson.instance.rotation;
        ParseObjects.instance.PlayerPosition = savePosition;

        SalesChecker.Instance.SaveAllSales();

        SaveDespawnedResources();
    }

    public void SaveInventory()
    {
        // Saves the bag size together with the item snapshot, since Load restores both.
        SaveItems itemsSave = new SaveItems();
        itemsSave.bagSize = bag.size;
        SaveItems(itemsSave);
        ParseObjects.instance.ItemsSave = itemsSave;
    }

    public void SaveQuests()
    {
        IncendentChecker.Instance.SaveIncendents();
    }

    public void SaveBuildings()
    {
        SaveBuildings save = new SaveBuildings();
        // Buildings and drop boxes are stored as clones.
        save.buildings = buildings.GetBuildings().Clone();
        save.boxes = dropBox.boxs.Clone();
        ParseObjects.instance.Buildings = save;
    }

    public void SaveStatistics()
    {
        ParseObjects.instance.PlayerStatistic = new SavePlayerStatistic(statistic, difficult);
    }

    public void NewGame()
    {
        // Replaces the singleton with a fresh player. Unlike the getter, it does not call
        // MApplication.instance.Init.
        _instance = new MyPlayer();
    }

    #endregion
}
