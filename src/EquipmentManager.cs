/*
 * Routes equip and unequip requests from the event bus to the character's visible gear. Arm items
 * go through SetItemForEqip or QuickSetItemForEqip, which remember the pending item in equipedItem
 * or unequipedItem and start a hide or take animation. HideWeaponEvent or TakeWeaponEvent then
 * swaps the hand model, and SwitchWeaponEnd clears the switching flag and one pending item.
 * Quiver, head, body and leg items change the controller at once. EquipWeaponNoAnimation sets an
 * arm slot directly, without touching the pending items or the flag.
 */
using UnityEngine;

public class EquipmentManager : MonoBehaviour
{
	public EquipmentController controller;
	public ThirdPersonCharacter character;

	/// <summary>
	/// Arm item with isEquipped true whose take animation has been started or requested; read by
	/// TakeWeaponEvent.
	/// </summary>
	PlayerItemsTemplate equipedItem;
	/// <summary>
	/// Arm item with isEquipped false whose hide animation has been started or requested; read by
	/// HideWeaponEvent.
	/// </summary>
	PlayerItemsTemplate unequipedItem;

	private void Awake ()
	{
		// Subscribed in Awake and removed in OnDestroy, so the handlers live exactly as long as
		// this component.
		Events.instance.AddListener<EventItemEqip> (ActionEqipItem);
		Events.instance.AddListener<EventQuickItemEqip> (ActionQuickEqipItem);
		Events.instance.AddListener<EventItemEqipNoAniamtion> (ActionEqipItemNoAnimation);
	}

	private void OnDestroy ()
	{
		Events.instance.RemoveListener<EventItemEqip> (ActionEqipItem);
		Events.instance.RemoveListener<EventQuickItemEqip> (ActionQuickEqipItem);
		Events.instance.RemoveListener<EventItemEqipNoAniamtion> (ActionEqipItemNoAnimation);
	}

	void ActionEqipItem (EventItemEqip obj)
	{
		EqipItem (obj.item);
	}

	void ActionQuickEqipItem (EventQuickItemEqip obj)
	{
		QuickEqipItem (obj.item);
	}

	void ActionEqipItemNoAnimation (EventItemEqipNoAniamtion obj)
	{
		EquipWeaponNoAnimation (obj.item);
	}

	/// <summary>
	/// Clears the hand slot of the item being hidden by passing an empty name; does nothing if no
	/// hide is pending.
	/// </summary>
	public void HideWeaponEvent ()
	{
		if (unequipedItem == null)
		{
			return;
		}
		else
		{
			SwitchWeaponEqipItem (string.Empty, unequipedItem.itemInfo.slot);

			if (unequipedItem.isEquipped)
			{
				PlayerSound.EquipItem (unequipedItem.itemInfo.type);
			}
		}
	}

	public void TakeWeaponEvent ()
	{
		if (equipedItem == null)
		{
			return;
		}
		else
		{
			// An empty name leaves the slot empty if the item was unequipped after the take
			// started.
			string name = equipedItem.isEquipped ? equipedItem.itemInfo.itemName : string.Empty;
			SwitchWeaponEqipItem (name, equipedItem.itemInfo.slot);

			if (equipedItem.isEquipped)
			{
				PlayerSound.EquipItem (equipedItem.itemInfo.type);
			}
		}
	}

	/// <summary>
	/// Maps the slot to the matching controller hand call. Slots other than the three arm slots
	/// change no model, but SwitchMovementType still runs.
	/// </summary>
	public void SwitchWeaponEqipItem (string itemName, EquipedSlot slot)
	{
		switch (slot)
		{
			case EquipedSlot.RightArm:
			{
				controller.SetRightHand (itemName);

				break;
			}
			case EquipedSlot.LeftArm:
			{
				controller.SetLeftHand (itemName);

				break;
			}
			case EquipedSlot.BothArm:
			{
				controller.SetBothHand (itemName);

				break;
			}
		}
		UserControlPerson.instance.m_Character.SwitchMovementType ();
	}

	public void EquipWeaponNoAnimation (PlayerItemsTemplate curItem)
	{
		// Equipped items show their model; otherwise an empty name clears the slot. Non-arm slots
		// are ignored.
		string itemName = curItem.isEquipped ? curItem.itemInfo.itemName : string.Empty;
		EquipedSlot slot = curItem.itemInfo.slot;

		switch (slot)
		{
			case EquipedSlot.RightArm:
			{
				controller.SetSlot (controller.RightArm, itemName);

				break;
			}
			case EquipedSlot.LeftArm:
			{
				controller.SetSlot (controller.LeftArm, itemName);

				break;
			}
			case EquipedSlot.BothArm:
			{
				controller.SetSlot (controller.BothArm, itemName);

				break;
			}
		}
	}

	/// <summary>
	/// Clears only one pending item per call, the hide first. If a hide and a take are both
	/// pending, the take stays until the next call.
	/// </summary>
	public void SwitchWeaponEnd ()
	{
		character.isSwitchingWeapon = false;

		if (unequipedItem != null)
		{
			unequipedItem = null;
		}
		else if (equipedItem != null)
		{
			equipedItem = null;
		}
	}

	/// <summary>
	/// Tries each slot handler in turn; the first one whose slot matches handles the item and ends
	/// the search. Only arm slots animate; the rest apply at once.
	/// </summary>
	void EqipItem (PlayerItemsTemplate item)
	{

		if (EqipRightArm (item))
		{
			return;
		}

		if (EqipLeftArm (item))
		{
			return;
		}

		if (EqipBothArm (item))
		{
			return;
		}

		if (EqipQuiver (item))
		{
			return;
		}

		if (EqipHead (item))
		{
			return;
		}

		if (EqipHead2 (item))
		{
			return;
		}

		if (EqipBody (item))
		{
			return;
		}

		if (EqipHightLeg (item))
		{
			return;
		}

		if (EqipBottomLeg (item))
		{
			return;
		}
		Debug.Log ("Not eqip " + item.itemInfo.itemName + " to " + item.itemInfo.slot);
	}

	bool EqipRightArm (PlayerItemsTemplate item)
	{
		if (item == null || item.itemInfo.slot != EquipedSlot.RightArm)
		{
			return false;
		}

		SetItemForEqip (item);

		return true;
	}

	bool EqipLeftArm (PlayerItemsTemplate item)
	{
		if (item == null || item.itemInfo.slot != EquipedSlot.LeftArm)
		{
			return false;
		}

		SetItemForEqip (item);

		return true;
	}

	bool EqipBothArm (PlayerItemsTemplate item)
	{
		if (item == null || item.itemInfo.slot != EquipedSlot.BothArm)
		{
			return false;
		}

		SetItemForEqip (item);
		// Only the two-handed slot refreshes the aim circle here; the one-hand slots do not.
		WorldEvents.UpdateAimCircle ();

		return true;
	}

	/// <summary>
	/// A new request of the same kind replaces the pending item and resets the flag, so the
	/// animation restarts with the newer item. A request of the other kind during a running switch
	/// only records the item and starts no animation.
	/// </summary>
	void SetItemForEqip (PlayerItemsTemplate item)
	{
		if (item.isEquipped == false)
		{
			if (unequipedItem != null)
			{
				character.isSwitchingWeapon = false;
			}

			unequipedItem = item;

			if (character.isSwitchingWeapon == false)
			{
				character.isSwitchingWeapon = true;
				UserControlPerson.instance.m_Character.Hide (item);
			}
		}
		else
		{
			if (equipedItem != null)
			{
				character.isSwitchingWeapon = false;
			}
			equipedItem = item;

			if (character.isSwitchingWeapon == false)
			{
				character.isSwitchingWeapon = true;
				UserControlPerson.instance.m_Character.SetToTake (item);
			}
		}

	}

	/// <summary>
	/// Same slot search as EqipItem but limited to arm slots, using the quick hide and take
	/// animations.
	/// </summary>
	void QuickEqipItem (PlayerItemsTemplate item)
	{
		if (QuickEqipRightArm (item))
		{
			return;
		}

		if (QuickEqipLeftArm (item))
		{
			return;
		}

		if (QuickEqipBothArm (item))
		{
			return;
		}

		Debug.Log ("Not eqip " + item.itemInfo.itemName + " to " + item.itemInfo.slot);
	}

	bool QuickEqipRightArm (PlayerItemsTemplate item)
	{
		if (item == null || item.itemInfo.slot != EquipedSlot.RightArm)
		{
			return false;
		}

		QuickSetItemForEqip (item);
		return true;
	}

	bool QuickEqipLeftArm (PlayerItemsTemplate item)
	{
		if (item == null || item.itemInfo.slot != EquipedSlot.LeftArm)
		{
			return false;
		}

		QuickSetItemForEqip (item);

		return true;
	}

	bool QuickEqipBothArm (PlayerItemsTemplate item)
	{
		if (item == null || item.itemInfo.slot != EquipedSlot.BothArm)
		{
			return false;
		}

		QuickSetItemForEqip (item);
		WorldEvents.UpdateAimCircle ();
		return true;
	}

	/// <summary>
	/// Same bookkeeping as SetItemForEqip, but it calls QuickHide and QuickTake instead of Hide and
	/// SetToTake.
	/// </summary>
	void QuickSetItemForEqip (PlayerItemsTemplate item)
	{
		if (item.isEquipped == false)
		{
			if (unequipedItem != null)
			{
				character.isSwitchingWeapon = false;
			}

			unequipedItem = item;

			if (character.isSwitchingWeapon == false)
			{
				character.isSwitchingWeapon = true;
				UserControlPerson.instance.m_Character.QuickHide (item);
			}
		}
		else
		{
			if (equipedItem != null)
			{
				character.isSwitchingWeapon = false;
			}

			equipedItem = item;

			if (character.isSwitchingWeapon == false)
			{
				character.isSwitchingWeapon = true;
				UserControlPerson.instance.m_Character.QuickTake (item);
			}
		}
	}

	bool EqipQuiver (PlayerItemsTemplate item)
	{
		if (item == null || item.itemInfo.slot != EquipedSlot.Quiver)
		{
			return false;
		}

		string itemName = item.isEquipped ? item.itemInfo.itemName : string.Empty;
		controller.SetQuiver (itemName);
		if (item.isEquipped)
		{
			PlayerSound.EquipItem (item.itemInfo.type);
		}

		// The aim circle is refreshed on every quiver change, both equip and unequip.
		WorldEvents.UpdateAimCircle ();

		return true;
	}

	bool EqipHead (PlayerItemsTemplate item)
	{
		if (item == null || item.itemInfo.slot != EquipedSlot.Head)
		{
			return false;
		}

		// A filled Head2 slot takes priority over Head, so the head model only changes while Head2
		// is empty. The sound still plays either way.
		PlayerItemsTemplate head2Item = MyPlayer.instance.items.GetItemInSlot (EquipedSlot.Head2);

		if (head2Item == null)
		{
			string itemName = item.isEquipped ? item.itemInfo.itemName : string.Empty;
			controller.SetHead (itemName);
		}
		if (item.isEquipped)
		{
			PlayerSound.EquipItem (item.itemInfo.type);
		}
		return true;
	}

	bool EqipHead2 (PlayerItemsTemplate item)
	{
		if (item == null || item.itemInfo.slot != EquipedSlot.Head2)
		{
			return false;
		}

		// Removing the Head2 item shows the Head item again, or clears the head when Head is empty
		// too.
		if (item.isEquipped)
		{
			controller.SetHead2 (item.itemInfo.itemName);
		}
		else
		{
			PlayerItemsTemplate headItem = MyPlayer.instance.items.GetItemInSlot (EquipedSlot.Head);

			string itemName = headItem == null ? string.Empty : headItem.itemInfo.itemName;
			controller.SetHead (itemName);
		}

		if (item.isEquipped)
		{
			PlayerSound.EquipItem (item.itemInfo.type);
		}
		return true;
	}

	bool EqipBody (PlayerItemsTemplate item)
	{
		if (item == null || item.itemInfo.slot != EquipedSlot.Body)
		{
			return false;
		}

		string itemName = item.isEquipped ? item.itemInfo.itemName : string.Empty;
		controller.SetTorso (itemName);

		if (item.isEquipped)
		{
			PlayerSound.EquipItem (item.itemInfo.type);
		}

		return true;
	}

	bool EqipHightLeg (PlayerItemsTemplate item)
	{
		if (item == null || item.itemInfo.slot != EquipedSlot.HightLeg)
		{
			return false;
		}

		string itemName = item.isEquipped ? item.itemInfo.itemName : string.Empty;
		controller.SetLegs (itemName);

		if (item.isEquipped)
		{
			PlayerSound.EquipItem (item.itemInfo.type);
		}

		return true;
	}

	bool EqipBottomLeg (PlayerItemsTemplate item)
	{
		if (item == null || item.itemInfo.slot != EquipedSlot.BottomLeg)
		{
			return false;
		}

		string itemName = item.isEquipped ? item.itemInfo.itemName : string.Empty;
		controller.SetFoots (itemName);

		if (item.isEquipped)
		{
			PlayerSound.EquipItem (item.itemInfo.type);
		}

		return true;
	}
}
