/*
 * Keeps the player's item stacks in one list and answers queries over it by name, template id,
 * weapon type, slot and equipped state. Adding, count changes, deletions and equip changes first
 * change the stack, then raise a GameEvent through Events.instance, except plain equips, which go
 * through WorldEvents. AddItemSilently, Clear, DeleteNotEqip, LoadItem and durability updates
 * raise nothing. The static ItemFoSave overloads turn stacks, reward lists or a name or id with a
 * count into SavePlayerItems records, reading template data from ParseObjects.instance.items.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The player's inventory: stacks of items, their equipped state and durability. Count changes,
/// deletions and equipping raise the matching events.
/// </summary>
public class PlayerItemsColection
{
    /// <summary>
    /// Slots counted as arms by GetItemsEqipOnArms; BothArm is the two-handed slot.
    /// </summary>
    static readonly EquipedSlot[] Arms = { EquipedSlot.LeftArm, EquipedSlot.RightArm, EquipedSlot.BothArm };

    public List<PlayerItemsTemplate> Items = new List<PlayerItemsTemplate>();

    public List<PlayerItemsTemplate> GetItemsWithName(string itemName)
    {
        return Items.FindAll(i => i.itemInfo.itemName == itemName);
    }

    public PlayerItemsTemplate GetItemWithName(string itemName)
    {
        return Items.Find(i => i.itemInfo.itemName == itemName);
    }

    public int GetItemsCountWithName(string itemName)
    {
        // Adds up every stack with the name: stacks of 3 and 5 give 8; no stack gives 0.
        return GetItemsWithName(itemName).Sum(i => i.itemCount);
    }

    /// <summary>
    /// This overload takes a name, not an id, and counts exactly as GetItemsCountWithName does.
    /// </summary>
    public int GetItemCountByTemplateId(string itemName)
    {
        return GetItemsCountWithName(itemName);
    }

    public int GetItemCountByTemplateId(int itemId)
    {
        // Matches on the template's itemId across all stacks, equipped or not.
        return Items.Where(i => i.itemInfo.itemId == itemId).Sum(i => i.itemCount);
    }

    public PlayerItemsTemplate GetItemType(WeaponType type)
    {
        // First stack of that type in list order, equipped or not; null when none matches.
        return Items.Find(i => i.itemInfo.type == type);
    }

    /// <summary>
    /// The item of that type with the highest attack, or null.
    /// </summary>
    public PlayerItemsTemplate GetMaxItemByTemplateSubtype(WeaponType type)
    {
        // Stacks with equal attack keep their list order, because OrderByDescending is a stable
        // sort.
        return Items.Where(i => i.itemInfo.type == type)
            .OrderByDescending(i => i.itemInfo.getStatValue(StatEnum.ATTACK)).FirstOrDefault();
    }

    public List<PlayerItemsTemplate> GetItemsForSlot(EquipedSlot slot)
    {
        // Items flagged for equipping whose slot matches, whether or not they are equipped now.
        return Items.FindAll(i => i.itemInfo.is_for_equip && i.itemInfo.slot == slot);
    }

    public bool CheckCraft(RecipeTemplate recipe, int mul)
    {
        // mul scales each ingredient, and stacks are summed by name: an ingredient needing 2 with
        // mul 3 needs 6 in total. A null recipe gives false; a recipe with no ingredients gives
        // true.
        return recipe != null && recipe.ingredient.All(ing => GetItemsCountWithName(ing.item_name) >= ing.item_count * mul);
    }

    public PlayerItemsTemplate AddItem(int objectId, int itemTemplateId, int count)
    {
        PlayerItemsTemplate item = AddItemSilently(objectId, itemTemplateId, count);
        // The stack is new, so the whole added count is its delta.
        Events.instance.Raise(new EventItemUpdateCount { item = item, delta = count });
        return item;
    }

    public PlayerItemsTemplate AddItemSilently(int objectId, int itemTemplateId, int count)
    {
        // Each call appends a new stack at full template durability, even when a stack of the same
        // item already exists.
        ItemTemplate info = ParseObjects.instance.items.GetTemplate(itemTemplateId);
        var item = new PlayerItemsTemplate
        {
            itemObjectId = objectId,
            itemInfo = info,
            itemCount = count,
            itemDurability = info.durability
        };
        Items.Add(item);
        return item;
    }

    public void UpdateItemCount(PlayerItemsTemplate item, int count)
    {
        // Signed change: going from 5 to 2 gives -3. A call with an unchanged count still raises
        // an event, with delta 0.
        int delta = count - item.itemCount;
        item.itemCount = count;
        Events.instance.Raise(new EventItemUpdateCount { item = item, delta = delta });
    }

    public void UpdateItem(int itemObjectId, int count, int durability, bool equipped)
    {
        // An unknown object id passes null on to the overload below.
        UpdateItem(Items.Find(i => i.itemObjectId == itemObjectId), count, durability, equipped);
    }

    public void UpdateItem(PlayerItemsTemplate item, int count, int durability, bool equipped)
    {
        // Durability is set without an event; count and equip changes raise events only when the
        // value differs, so an unchanged item raises nothing.
        item.itemDurability = durability;
        if (item.itemCount != count)
            UpdateItemCount(item, count);
        if (item.isEquipped != equipped)
            UpdateItemEquipped(item, equipped);
    }

    public void UpdateItemDurability(PlayerItemsTemplate item, int durability)
    {
        item.itemDurability = durability;
    }

    public void DeleteItem(PlayerItemsTemplate item)
    {
        // Remove returns false for an item not in the list, and then no event is raised.
        if (Items.Remove(item))
            Events.instance.Raise(new EventItemDelete { item = item });
    }

    public void Clear()
    {
        Items.Clear();
    }

    public void DeleteNotEqip()
    {
        // Equipped stacks stay; the removed ones raise no EventItemDelete.
        Items.RemoveAll(i => !i.isEquipped);
    }

    public void LoadItem(List<PlayerItemsTemplate> items)
    {
        // Copies the given list, so later changes to the caller's list do not reach the inventory.
        Items = new List<PlayerItemsTemplate>(items);
    }

    public List<SavePlayerItems> GetListForSave()
    {
        return ItemFoSave(Items);
    }

    public List<PlayerItemsTemplate> GetItemsUneqip()
    {
        return Items.FindAll(i => !i.isEquipped);
    }

    public List<PlayerItemsTemplate> GetItemsEqip()
    {
        return Items.FindAll(i => i.isEquipped);
    }

    public List<PlayerItemsTemplate> GetItemsEqip(EquipedSlot[] slots)
    {
        return Items.FindAll(i => i.isEquipped && slots.Contains(i.itemInfo.slot));
    }

    public List<PlayerItemsTemplate> GetItemsEqipOnArms()
    {
        return GetItemsEqip(Arms);
    }

    public bool GetItemInSlotEqiped(EquipedSlot slot)
    {
        return GetItemInSlot(slot) != null;
    }

    public PlayerItemsTemplate GetItemInSlot(EquipedSlot slot)
    {
        // First equipped stack in that slot, in list order.
        return Items.Find(i => i.isEquipped && i.itemInfo.slot == slot);
    }

    /// <summary>
    /// The right arm, or the two-handed item when the right arm is empty.
    /// </summary>
    public PlayerItemsTemplate GetItemInMainArm()
    {
        return GetItemInSlot(EquipedSlot.RightArm) ?? GetItemInSlot(EquipedSlot.BothArm);
    }

    public PlayerItemsTemplate GetItemInLeftArm()
    {
        return GetItemInSlot(EquipedSlot.LeftArm);
    }

    public bool ShootingWeaponIsEqiped()
    {
        PlayerItemsTemplate weapon = GetItemInSlot(EquipedSlot.BothArm);
        // Only the two-handed slot is checked for a shooting weapon.
        return weapon != null && weapon.itemInfo.forShooting;
    }

    public void UpdateItemEquipped(PlayerItemsTemplate item, bool equipped)
    {
        item.isEquipped = equipped;
        WorldEvents.ItemEqip(item);
    }

    public void UpdateQuickItemEquipped(PlayerItemsTemplate item, bool equipped)
    {
        item.isEquipped = equipped;
        // Quick-item equips raise EventQuickItemEqip instead of going through
        // WorldEvents.ItemEqip.
        Events.instance.Raise(new EventQuickItemEqip { item = item });
    }

    public static List<SavePlayerItems> ItemFoSave(List<ResourceAddItem> items)
    {
        return items.Select(i => ItemFoSave(i.name, i.count)).ToList();
    }

    public static SavePlayerItems ItemFoSave(string itemName, int count)
    {
        // Looked up by name, the template supplies the id and its full durability.
        ItemTemplate info = ParseObjects.instance.items.GetTemplate(itemName);
        return new SavePlayerItems
        {
            itemTemplateId = info.itemId,
            itemName = itemName,
            itemCount = count,
            itemDurability = info.durability
        };
    }

    public static List<SavePlayerItems> ItemFoSave(int itemTemplateId, int count)
    {
        // Goes from id to name and back to the template, returning a list with one record.
        return new List<SavePlayerItems> { ItemFoSave(ParseObjects.instance.items.GetTemplate(itemTemplateId).itemName, count) };
    }

    public static List<SavePlayerItems> ItemFoSave(List<PlayerItemsTemplate> items)
    {
        return items.Select(i => ItemFoSave(i)).ToList();
    }

    public static SavePlayerItems ItemFoSave(PlayerItemsTemplate item)
    {
        // Keeps the stack's current durability, whereas the name-based overload uses the
        // template's full value.
        return new SavePlayerItems
        {
            itemTemplateId = item.itemInfo.itemId,
            itemName = item.itemInfo.itemName,
            itemCount = item.itemCount,
            itemDurability = item.itemDurability
        };
    }
}

/// <summary>
/// delta is the new count minus the old one, negative when the stack shrinks.
/// </summary>
public class EventItemUpdateCount : GameEvent
{
    public PlayerItemsTemplate item;
    public int delta;
}

/// <summary>
/// Raised only when DeleteItem actually removed the item from the list.
/// </summary>
public class EventItemDelete : GameEvent
{
    public PlayerItemsTemplate item;
}

public class EventQuickItemEqip : GameEvent
{
    public PlayerItemsTemplate item;
}
