namespace Survival.Interface.Game.Player
{
    /// <summary>
    /// A row of the player panel's item list (or its empty row, with no item): choosing it equips
    /// its item in the selected slot, or empties the slot.
    /// </summary>
    public class PanelPlayerSlotTemplate : SlotTemplate
    {
        public PanelPlayer panelPlayer;
        public PlayerItemsTemplate myItem;

        /// <summary>
        /// The row's toggle is on while its item is equipped.
        /// </summary>
        public void SetTemplate(PlayerItemsTemplate val)
        {
            if (val == null)
            {
                HideIcon();
                return;
            }
            myItem = val;
            SetToogleInteractable(true);
            SetSprite(myItem.itemInfo.GetIcon());
            if (myItem.itemInfo.max_stack == 1)
                SetDurability(myItem.itemDurability, myItem.itemInfo.durability);
            else
                SetCount(myItem.itemCount);
            SetToogleIsOn(myItem.isEquipped);
        }

        /// <summary>
        /// Ignored while the panel fills its rows, and when the toggle turns off.
        /// </summary>
        public void BtnClick()
        {
            if (panelPlayer.isFilling || !_thisToogle.isOn)
            {
                return;
            }
            panelPlayer.SelectItem(myItem);
        }

        public override void HideIcon()
        {
            base.HideIcon();
            SetToogleInteractable(false);
            myItem = null;
        }
    }
}
