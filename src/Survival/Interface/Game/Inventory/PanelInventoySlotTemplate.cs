/*
 * An inventory slot built on SlotTemplate. SetTemplate shows an item's icon and either its
 * durability or its count, and BtnClick reports the toggle state to panelInventory as a select or
 * unselect. A null item empties the slot through HideIcon, which clears itemObjectId and myItem
 * and makes the toggle non-interactable.
 */
using DG.Tweening;
using Survival.Interface.Game.Inventory;

using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Inventory
{
    public class PanelInventoySlotTemplate : SlotTemplate
    {
        public PanelInventory panelInventory;

        public int itemObjectId;
        public PlayerItemsTemplate myItem;

        public RectTransform fakeItem;

        public void SetTemplate(PlayerItemsTemplate val)
        {
            if (val == null)
            {
                HideIcon();
                return;
            }

            myItem = val;

            itemObjectId = myItem.itemObjectId;

            SetToogleInteractable(true);

            SetSprite(myItem.itemInfo.GetIcon());

            // Only equipment with a stack size of 1 shows durability, measured against the item
            // info's maximum; everything else, including stackable equipment, shows its count.
            if (myItem.itemInfo.is_for_equip && myItem.itemInfo.max_stack == 1)
                SetDurability(myItem.itemDurability, myItem.itemInfo.durability);
            else
                SetCount(myItem.itemCount);

            SetIsEqiped(myItem.isEquipped);
        }

        public void BtnClick()
        {
            // An empty slot, with myItem null, ignores clicks.
            if (panelInventory != null && myItem != null)
            {
                if (_thisToogle.isOn)
                {
                    panelInventory.SelectItem(myItem);
                }
                else
                {
                    panelInventory.UnSelectItem(myItem);
                }
            }
        }

        public PlayerItemsTemplate GetItem()
        {
            return myItem;
        }

        public override void HideIcon()
        {
            itemObjectId = 0;
            base.HideIcon();
            SetToogleInteractable(false);

            myItem = null;
        }

        /// <summary>
        /// Stops icon tweens and resets the colour, so a slot disabled mid-animation comes back
        /// plain; fakeItem is hidden as well.
        /// </summary>
        private void OnDisable()
        {
            imgIcon.DOKill();
            imgIcon.color = Color.white;
            fakeItem.gameObject.SetActive(false);
        }
    }
}
