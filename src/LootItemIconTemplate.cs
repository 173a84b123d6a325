/*
 * Shows one loot cell. SetItem fills the icon, durability bar and count and stores the cell's slot
 * position, and OnValueChange passes that position to panelLoot.CheckSlots. SetOn and SetOff keep
 * the Toggle, the IsOn flag and the Selected marker in step.
 */
using UnityEngine;
using UnityEngine.UI;

public class LootItemIconTemplate : MonoBehaviour
{
    public bool IsOn;
    public GameObject Selected;
    public Image Icon;
    public Slider Durability;
    public Text Count;
    /// <summary>
    /// Slot index set by SetItem; it stays 0 until SetItem is first called.
    /// </summary>
    int position;
    public PanelLoot panelLoot;

    public void OnValueChange()
    {
        panelLoot.CheckSlots(position);
    }

    public void SetOn()
    {
        GetComponent<Toggle>().isOn = true;
        Selected.SetActive(IsOn = true);
    }

    public void SetOff()
    {
        GetComponent<Toggle>().isOn = false;
        Selected.SetActive(IsOn = false);
    }

    public void SetItem(Sprite icon, float durability, float maxDurability, int count, int pos)
    {
        position = pos;
        Icon.sprite = icon;
        // The bar shows only for a durable item. The ratio assumes maxDurability is non-zero; for
        // example, 30 of 120 gives 0.25.
        Durability.gameObject.SetActive(durability > 0);
        if (durability > 0)
        {
            Durability.value = durability / maxDurability;
        }

        Count.text = count.ToString();
    }
}
