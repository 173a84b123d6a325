/*
 * Fills the tame panel's cost block for one npc. It shows the icon of the required item and how
 * many the player holds against how many are needed: the taming count if untamed, the revive count
 * if tamed. A status label completes the block, and Hide only clears the icon.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Pet
{
    public class PanelPetTameBuy : MonoBehaviour
    {
        public Text textStatus;
        public Text textCount;
        public Image iconItem;

        public void Set(NPCTemplate npc)
        {
            bool tame = MyPlayer.instance.petCollection.isTame(npc.name);
            string item = npc.tame.item;
            var itemTemplate = ParseObjects.instance.items.GetTemplate(item);
            iconItem.sprite = (itemTemplate == null) ? null : itemTemplate.GetIcon();

            int itemCount = MyPlayer.instance.items.GetItemCountByTemplateId(item);
            int count = !tame ? npc.tame.count : npc.tame.resurrect;
            textCount.text = string.Format("{0}/{1}", itemCount, count);

            // Holding 2 of 5 shows "2/5" with the #Get label. Holding 5 or more shows #Tame, or
            // #RessurectDino for a tamed pet.
            if (itemCount < count) textStatus.text = Localization.GetText("#Get");
            else textStatus.text = !tame ? Localization.GetText("#Tame") : Localization.GetText("#RessurectDino");
        }

        public void Hide()
        {
            iconItem.sprite = null;
        }
    }
}
