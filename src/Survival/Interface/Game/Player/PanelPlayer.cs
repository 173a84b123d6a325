/*
 * Runs the player equipment screen. With no equip slot selected it shows a stats summary.
 * Selecting a slot switches to a list of the player's items that fit it, and arm slots also list
 * BothArm items. The list rows come from the FillScrollBox base through FillItems, childObject and
 * the itemCountAll and itemCountFill counters. SelectItem equips or unequips for the selected
 * slot, then redraws every equip slot from the player's data. On disable, the selection and icons
 * are dropped and unused assets are unloaded.
 */
using Survival;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Player
{
    public class PanelPlayer : FillScrollBox
    {

        public GameObject panelList;
        public GameObject panelInfo;
        public Text[] textInfoName, textInfoCount;
        public PanelPlayerSlotTemplate emptySlot;
        public PanelPlayerEquipSlotTemplate[] EquipSlot;

        private PanelPlayerEquipSlotTemplate selectSlot;
        private List<PlayerItemsTemplate> itemsSelect = new List<PlayerItemsTemplate>();
        /// <summary>
        /// Row components cached by row index and filled lazily by GetChildObject. The keys run
        /// from 0 upward without gaps.
        /// </summary>
        private Dictionary<int, PanelPlayerSlotTemplate> childDict = new Dictionary<int, PanelPlayerSlotTemplate>();

        /// <summary>
        /// True only while SetValueInItems assigns rows and sets the empty-slot toggle.
        /// </summary>
        public bool isFilling;

        public void OnEnable()
        {
            // Starts on the stats view with every slot toggle switched off.
            SelectSlot(null);
            UpdateSlotValue(UpdateIsOn: true);
        }

        public void OnDisable()
        {
            selectSlot = null;
            itemsSelect = new List<PlayerItemsTemplate>();
            HideChild();
            Resources.UnloadUnusedAssets();
        }

        private void HideChild()
        {
            // Indexes by 0 to Count-1, which relies on the keys being contiguous from 0.
            for (int i = 0; i < childDict.Keys.Count; i++)
            {
                var child = childDict[i];
                child.HideIcon();
            }
        }

        private void UpdateSlotValue(bool UpdateIsOn = true)
        {
            foreach (PanelPlayerEquipSlotTemplate panelPlayerEquipSlotTemplate in EquipSlot)
            {
                if (UpdateIsOn == true)
                {
                    // UpdateIsOn is true on enable, so all toggles switch off. After SelectItem it
                    // is false, so the open slot stays selected.
                    panelPlayerEquipSlotTemplate._thisToogle.isOn = false;
                }

                var item = MyPlayer.instance.items.GetItemInSlot(panelPlayerEquipSlotTemplate.slotName);
                if (item == null)
                {
                    // An empty arm slot falls back to the BothArm item, so a two-handed item shows
                    // in both arm slots.
                    if (panelPlayerEquipSlotTemplate.slotName == EquipedSlot.RightArm || panelPlayerEquipSlotTemplate.slotName == EquipedSlot.LeftArm)
                    {
                        item = MyPlayer.instance.items.GetItemInSlot(EquipedSlot.BothArm);
                    }
                }

                panelPlayerEquipSlotTemplate.SetTemplate(item);
            }
        }



        public void SelectSlot(PanelPlayerEquipSlotTemplate slot)
        {
            selectSlot = slot;
            // A slot opens its item list; null returns to the stats view.
            if (selectSlot != null)
            {
                panelList.SetActive(true);
                panelInfo.SetActive(false);
                ShowItems();
            }
            else
            {
                panelList.SetActive(false);
                panelInfo.SetActive(true);
                SetInfo();
            }
        }

        private void ShowItems()
        {
            itemsSelect = MyPlayer.instance.items.GetItemsForSlot(selectSlot.slotName);
            if (selectSlot.slotName == EquipedSlot.RightArm || selectSlot.slotName == EquipedSlot.LeftArm)
            {
                itemsSelect.AddRange(MyPlayer.instance.items.GetItemsForSlot(EquipedSlot.BothArm));
            }

            // Both counts equal the list length, so every row gets an item. For example, 4
            // right-arm items plus 2 BothArm items give 6 rows.
            itemCountAll = itemCountFill = itemsSelect.Count;
            FillItems();

            SetValueInItems();
        }

        private void SetValueInItems()
        {
            isFilling = true;
            var noneEquipped = true;
            for (int i = 0; i < itemCountAll; i++)
            {
                var child = GetChildObject(i);
                // A row whose component is missing is skipped.
                if (child)
                {
                    if (i < itemCountFill)
                    {
                        child.SetTemplate(itemsSelect[i]);
                    }
                    else
                    {
                        child.HideIcon();
                    }

                    // noneEquipped becomes false when any listed item is equipped. If none is equipped,
                    // the empty-slot toggle is switched on.
                    if (noneEquipped && itemsSelect[i].isEquipped) noneEquipped = false;
                }
            }

            // The empty-slot toggle is only switched on here, never off.
            if (noneEquipped) emptySlot._thisToogle.isOn = noneEquipped;
            isFilling = false;
        }

        private void SetInfo()
        {
            // Rows 0 to 6 show HP, defence, attack, days on the island, kills, deaths and
            // buildings. Each null Text is skipped, but both arrays need at least seven entries.
            // HP values are truncated, so 87.6 of 100 shows as " 87 / 100".
            if (textInfoName[0] != null)
            {
                textInfoName[0].text = Localization.GetText("#Stat_HP");
            }

            if (textInfoCount[0] != null)
            {
                textInfoCount[0].text = " " + (int)MyPlayer.instance.stats.GetStatValue(StatEnum.HP) + " / " +
                                        (int)MyPlayer.instance.stats.GetStatValue(StatEnum.MAX_HP);
            }

            if (textInfoName[1] != null)
            {
                textInfoName[1].text = Localization.GetText("#Stat_DEFENSE");
            }

            if (textInfoCount[1] != null)
            {
                textInfoCount[1].text = " " + MyPlayer.instance.stats.GetStatValue(StatEnum.DEFENSE);
            }

            if (textInfoName[2] != null)
            {
                textInfoName[2].text = Localization.GetText("#Stat_ATTACK");
            }

            if (textInfoCount[2] != null)
            {
                textInfoCount[2].text = " " + MyPlayer.instance.stats.GetStatValue(StatEnum.ATTACK);
            }

            if (textInfoName[3] != null)
            {
                textInfoName[3].text = Localization.GetText("#DaysOnTheIsland");
            }

            if (textInfoCount[3] != null)
            {
                textInfoCount[3].text = " " + MyPlayer.instance.statistic.daysCount;
            }

            if (textInfoName[4] != null)
            {
                textInfoName[4].text = Localization.GetText("#Kills");
            }

            if (textInfoCount[4] != null)
            {
                textInfoCount[4].text = " " + MyPlayer.instance.statistic.Kills;
            }

            if (textInfoName[5] != null)
            {
                textInfoName[5].text = Localization.GetText("#Dies");
            }

            if (textInfoCount[5] != null)
            {
                textInfoCount[5].text = " " + MyPlayer.instance.statistic.Deads;
            }

            if (textInfoName[6] != null)
            {
                textInfoName[6].text = Localization.GetText("#CreateBuildings");
            }

            if (textInfoCount[6] != null)
            {
                textInfoCount[6].text = " " + MyPlayer.instance.statistic.Builds;
            }
        }

        public void SelectItem(PlayerItemsTemplate clickItem)
        {
            // A null item clears the selected slot. Either way, a slot must already be selected
            // through SelectSlot.
            if (clickItem != null)
            {
                // The slot icon is set before the equip call. UpdateSlotValue then redraws all
                // slots from the player's data without touching toggles.
                selectSlot.SetTemplate(clickItem);

                MyAnalytics.EquipItem(clickItem.itemInfo.itemName);
                MyPlayer.instance.EquipItem(clickItem,idEqip: true);
            }
            else
            {
                selectSlot.HideIcon();
                MyPlayer.instance.UnEquipItem(selectSlot.slotName, true);
            }

            UpdateSlotValue(UpdateIsOn: false);
        }

        private PanelPlayerSlotTemplate GetChildObject(int i)
        {
            if (!childDict.ContainsKey(i))
            {
                // Reads from the base class's childObject, which must already hold index i.
                var comp = childObject[i].GetComponent<PanelPlayerSlotTemplate>();
                childDict.Add(i, comp);
            }

            return childDict[i];
        }
    }
}
