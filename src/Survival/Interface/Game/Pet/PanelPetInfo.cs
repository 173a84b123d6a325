/*
 * Show fills the name, the description (key "#" + name + "_desc") and the icon from one NPC
 * template. Hide clears the icon and turns panelPetWindow back on, while Show leaves that window
 * as it is.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Pet
{
    /// <summary>
    /// The pet's description, shown in place of the tame window until closed.
    /// </summary>
    public class PanelPetInfo : MonoBehaviour
    {
        public GameObject panelPetWindow;
        public Text txtName;
        public Text txtInfo;
        public Image imgIcon;

        public void Show(NPCTemplate npc)
        {
            txtName.text = npc.GetNameLocalization();
            txtInfo.text = Localization.GetText("#" + npc.name + "_desc");
            imgIcon.sprite = npc.GetIcon();
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            imgIcon.sprite = null;
            gameObject.SetActive(false);
            panelPetWindow.SetActive(true);
        }
    }
}
