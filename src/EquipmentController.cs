using UnityEngine;

/// <summary>
/// Keeps which item model each slot of the character shows; an empty name shows none.
/// </summary>
public class EquipmentController : MonoBehaviour
{
    public ThirdPersonCharacter character;

    public EquipmentSlot RightArm = new EquipmentSlot();
    public EquipmentSlot LeftArm = new EquipmentSlot();
    public EquipmentSlot BothArm = new EquipmentSlot();
    public EquipmentSlot Quiver = new EquipmentSlot();
    public EquipmentSlot Head = new EquipmentSlot();
    public EquipmentSlot Torso = new EquipmentSlot();
    public EquipmentSlot Legs = new EquipmentSlot();
    public EquipmentSlot Foots = new EquipmentSlot();

    public void SetSlot(EquipmentSlot slot, string itemName)
    {
        slot.current = itemName;
        slot.hidden = false;
        slot.Apply();
    }

    public void SetRightHand(string itemName) { SetSlot(RightArm, itemName); }
    public void SetLeftHand(string itemName) { SetSlot(LeftArm, itemName); }
    public void SetBothHand(string itemName) { SetSlot(BothArm, itemName); }
    public void SetQuiver(string itemName) { SetSlot(Quiver, itemName); }
    public void SetHead(string itemName) { SetSlot(Head, itemName); }
    /// <summary>
    /// A Head2 item (a full helmet) takes the head slot's place.
    /// </summary>
    public void SetHead2(string itemName) { SetSlot(Head, itemName); }
    public void SetTorso(string itemName) { SetSlot(Torso, itemName); }
    public void SetLegs(string itemName) { SetSlot(Legs, itemName); }
    public void SetFoots(string itemName) { SetSlot(Foots, itemName); }

    /// <summary>
    /// Hides the hand models (while swimming) without forgetting them.
    /// </summary>
    public void ClearWeapons()
    {
        SetWeaponsHidden(true);
    }

    public void ReEquipWeaponsNoAnimation()
    {
        SetWeaponsHidden(false);
    }

    /// <summary>
    /// Shows the hand models again through the draw animation of the held item.
    /// </summary>
    public void ReEquipWeapons()
    {
        SetWeaponsHidden(false);
        PlayerItemsTemplate item = character.GetItemTemplate();
        if (item != null)
        {
            character.SetToTake(item);
        }
    }

    void SetWeaponsHidden(bool value)
    {
        foreach (EquipmentSlot slot in new[] { RightArm, LeftArm, BothArm })
        {
            slot.hidden = value;
            slot.Apply();
        }
    }
}
