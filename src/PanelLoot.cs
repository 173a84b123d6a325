/*
 * Opens on EventLootOpenBox and shows each stack in the box as an icon from a growing pool. Icon i
 * always stands for box.items[i], so picks are read by index. Picked stacks, or all of them, go to
 * MyPlayer.GetDropBox. Afterwards the panel closes if the box is empty; otherwise the icons are
 * rebuilt from what is left.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The loot of an opened drop box or chest: one LootItemIconTemplate (copied from template under
/// content) per stack; the player picks stacks and takes them, or takes all.
/// </summary>
public class PanelLoot : MonoBehaviour
{
    public GameObject panel;
    public LootItemIconTemplate template;
    public RectTransform content;
    public Button btnTake;

    List<LootItemIconTemplate> icons = new List<LootItemIconTemplate>();
    /// <summary>
    /// Null while hidden; UpdateIcons, BtnTake and Take read it, so they need Show to have run
    /// first.
    /// </summary>
    DropBox box;

    void Awake()
    {
        Events.instance.AddListener<EventLootOpenBox>(OpenBox);
    }

    void OnDestroy()
    {
        Events.instance.RemoveListener<EventLootOpenBox>(OpenBox);
    }

    void OpenBox(EventLootOpenBox arg)
    {
        Show(arg.box);
    }

    public void Show(DropBox box)
    {
        if (box == null)
        {
            return;
        }
        this.box = box;
        panel.SetActive(true);
        UpdateIcons();
    }

    public void Hide()
    {
        box = null;
        panel.SetActive(false);
    }

    void UpdateIcons()
    {
        for (int i = 0; i < box.items.Count; i++)
        {
            SavePlayerItems item = box.items[i];
            ItemTemplate info = ParseObjects.instance.items.GetTemplate(item.itemName);
            LootItemIconTemplate icon = GetChild(i);
            icon.gameObject.SetActive(true);
            icon.name = "Loot_" + item.itemName;
            icon.SetItem(info.GetIcon(), item.itemDurability, info.durability, item.itemCount, i);
            // Every rebuild clears all picks and disables Take, because indexes shift once stacks
            // leave the box.
            icon.SetOff();
        }
        // Pool icons beyond the stack count are hidden, not destroyed. For example, with 5 icons
        // and 3 stacks, icons 3 and 4 go inactive.
        for (int i = box.items.Count; i < icons.Count; i++)
        {
            icons[i].gameObject.SetActive(false);
        }
        btnTake.interactable = false;
    }

    /// <summary>
    /// The icon at position follows its toggle; Take is enabled while any icon is picked.
    /// </summary>
    public void CheckSlots(int position)
    {
        LootItemIconTemplate icon = icons[position];
        if (icon.GetComponent<Toggle>().isOn)
        {
            icon.SetOn();
        }
        else
        {
            icon.SetOff();
        }
        btnTake.interactable = icons.Exists(i => i.gameObject.activeSelf && i.IsOn);
    }

    public void BtnTake()
    {
        List<SavePlayerItems> picked = new List<SavePlayerItems>();
        // Only the first box.items.Count icons are checked, so hidden pool icons are never taken.
        for (int i = 0; i < box.items.Count; i++)
        {
            if (icons[i].IsOn)
            {
                picked.Add(box.items[i]);
            }
        }
        Take(picked);
    }

    public void BtnTakeAll()
    {
        Take(box.items);
    }

    void Take(List<SavePlayerItems> items)
    {
        MyPlayer.instance.GetDropBox(box, items);
        // The count left after GetDropBox decides between closing the panel and redrawing the
        // remaining stacks.
        if (box.items.Count == 0)
        {
            Hide();
        }
        else
        {
            UpdateIcons();
        }
    }

    LootItemIconTemplate GetChild(int i)
    {
        // Adds clones one at a time until index i exists. Each clone is given this panel as
        // panelLoot.
        while (i >= icons.Count)
        {
            LootItemIconTemplate icon = Instantiate(template, content);
            icon.panelLoot = this;
            icons.Add(icon);
        }
        return icons[i];
    }
}
