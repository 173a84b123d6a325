/*
 * A slot on the new-game screen that stays clickable even when empty; a click passes PanelNewGame
 * the slot id and whether the slot holds no save.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Menu
{
    public class PanelNewGameSlot : PanelMenuSlot
    {
        public PanelNewGame panelNewGame;
        public Text SlotNumber;

        private void Start()
        {
            SlotNumber.text = Localization.GetText("#SlotNumber") + " " + (id + 1);
        }

        public override void HideSlot()
        {
            base.HideSlot();

            SetBtn(true);
        }

        public override void ClickSlot()
        {
            if (panelNewGame != null)
                panelNewGame.NewGame(id, data == null);
        }
    }
}
