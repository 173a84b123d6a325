using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Pet
{
    /// <summary>
    /// Tells a player short of a pet's tame item where that item is found (its description).
    /// </summary>
    public class PanelPetInfoPlace : MonoBehaviour
    {
        public Text txtName;
        public Text txtInfo;
        public Image imgIcon;

        public void Show(NPCTemplate npc)
        {
            ItemTemplate item = ParseObjects.instance.items.GetTemplate(npc.tame.item);
            txtName.text = item == null ? npc.tame.item : item.GetNameLocalization();
            txtInfo.text = item == null ? string.Empty : item.GetDescriptionLocalization();
            imgIcon.sprite = item == null ? null : item.GetIcon();
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
