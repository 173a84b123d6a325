using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Inventory
{
    /// <summary>
    /// The bag: one slot per bag cell (copies of template under content) showing
    /// MyPlayer.instance.items, and the selected item's name, text and its use/equip and drop
    /// buttons, and the button that buys one more cell.
    /// </summary>
    public class PanelInventory : MonoBehaviour
    {
        public PanelInventoySlotTemplate template;
        public RectTransform content;
        public Text textName;
        public Text textInfo;
        public Button btnAction;
        public Text textAction;
        public Button btnDrop;
        public Text textBagCost;

        List<PanelInventoySlotTemplate> childObject = new List<PanelInventoySlotTemplate>();
        PlayerItemsTemplate selectItem;

        private void OnEnable()
        {
            Events.instance.AddListener<EventItemUpdateCount>(ItemUpdateCount);
            Events.instance.AddListener<EventItemDelete>(ItemDelete);
            Events.instance.AddListener<EventItemEqip>(ItemEqip);
            UpdateSlots();
        }

        private void OnDisable()
        {
            Events.instance.RemoveListener<EventItemUpdateCount>(ItemUpdateCount);
            Events.instance.RemoveListener<EventItemDelete>(ItemDelete);
            Events.instance.RemoveListener<EventItemEqip>(ItemEqip);
        }

        private void ItemUpdateCount(EventItemUpdateCount arg)
        {
            UpdateSlots();
        }

        private void ItemDelete(EventItemDelete arg)
        {
            UpdateSlots();
        }

        private void ItemEqip(EventItemEqip arg)
        {
            UpdateSlots();
        }

        /// <summary>
        /// Fills the slots in inventory order; the selection stays only while its item is still
        /// in the bag.
        /// </summary>
        private void UpdateSlots()
        {
            List<PlayerItemsTemplate> items = MyPlayer.instance.items.Items;
            int count = Mathf.Max(MyPlayer.instance.bag.size, items.Count);
            if (selectItem != null && !items.Contains(selectItem))
            {
                selectItem = null;
            }
            for (int i = 0; i < count; i++)
            {
                PanelInventoySlotTemplate slot = GetChild(i);
                slot.SetTemplate(i < items.Count ? items[i] : null);
                slot.SetToogleIsOn(selectItem != null && slot.myItem == selectItem);
            }
            for (int i = count; i < childObject.Count; i++)
            {
                childObject[i].gameObject.SetActive(false);
            }
            textBagCost.text = MyPlayer.instance.bag.cost.ToString();
            UpdateInfo();
        }

        public void SelectItem(PlayerItemsTemplate item)
        {
            selectItem = item;
            UpdateInfo();
        }

        public void UnSelectItem(PlayerItemsTemplate item)
        {
            if (selectItem == item)
            {
                selectItem = null;
                UpdateInfo();
            }
        }

        private void UpdateInfo()
        {
            bool has = selectItem != null;
            textName.text = has ? selectItem.itemInfo.GetNameLocalization() : string.Empty;
            textInfo.text = has ? selectItem.itemInfo.GetInfoLocalization() : string.Empty;
            btnAction.interactable = has && (selectItem.itemInfo.is_for_equip || selectItem.itemInfo.properties.is_for_use);
            textAction.text = !has ? string.Empty
                : selectItem.itemInfo.is_for_equip ? Localization.GetText(selectItem.isEquipped ? "#UnEquip" : "#Equip")
                : Localization.GetText("#Use");
            btnDrop.interactable = has;
        }

        /// <summary>
        /// Equips or unequips an equippable item, uses a usable one.
        /// </summary>
        public void BtnAction()
        {
            if (selectItem == null)
            {
                return;
            }
            MyPlayer.instance.ActionItem(selectItem);
            UpdateSlots();
        }

        /// <summary>
        /// The stack leaves the bag and lies in the world as a drop.
        /// </summary>
        public void BtnDrop()
        {
            if (selectItem == null)
            {
                return;
            }
            PlayerItemsTemplate item = selectItem;
            MyPlayer.instance.DropItem(item);
            MyPlayer.instance.DeleteItem(item);
            UpdateSlots();
        }

        /// <summary>
        /// One more bag cell for gold; short of gold, the shop opens on the gold tab.
        /// </summary>
        public void BtnBuyBag()
        {
            if (!MyPlayer.instance.BuyBag())
            {
                SceneOption.instance.panelOption.ShowGroup(OptionTabs.Shop);
                SceneOption.instance.panelShop.SetSelectType(ShopItemType.GOLD);
                return;
            }
            UpdateSlots();
        }

        PanelInventoySlotTemplate GetChild(int i)
        {
            while (i >= childObject.Count)
            {
                PanelInventoySlotTemplate slot = Instantiate(template, content);
                slot.name = "Slot" + (childObject.Count + 1);
                slot.panelInventory = this;
                childObject.Add(slot);
            }
            childObject[i].gameObject.SetActive(true);
            return childObject[i];
        }
    }
}
