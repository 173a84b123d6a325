namespace Survival.Interface.Game.Player
{
    /// <summary>
    /// One equipment slot of the player panel, showing what is worn there; choosing it lists the
    /// items that fit, and choosing it off goes back to the statistics.
    /// </summary>
    public class PanelPlayerEquipSlotTemplate : SlotTemplate
    {
        public PanelPlayer panelPlayer;
        public EquipedSlot slotName;

        public void SetTemplate(PlayerItemsTemplate item)
        {
            if (item == null)
            {
                HideIcon();
                return;
            }
            SetSprite(item.itemInfo.GetIcon());
            if (item.itemInfo.max_stack == 1)
                SetDurability(item.itemDurability, item.itemInfo.durability);
            else
                SetCount(item.itemCount);
        }

        public void BtnClick()
        {
            if (_thisToogle.isOn)
            {
                panelPlayer.SelectSlot(this);
            }
            else if (!System.Array.Exists(panelPlayer.EquipSlot, s => s._thisToogle.isOn))
            {
                panelPlayer.SelectSlot(null);
            }
        }
    }
}
