/*
 * Draws one entry in the pet list. Set stores its index and npc, Click reports that index to
 * panelPet.SelectSlot, and Select toggles its highlight. LoadImage and HideImage set or clear the
 * icon separately from UpdateData, which refreshes the name and status sprite.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Pet
{
    public class PanelPetTemplate : MonoBehaviour
    {
        public int id;
        public PanelPet panelPet;
        public Image imgIcon;
        public Image imgStatus;
        public Text txtName;
        public GameObject objSelect;
        public Sprite spNotTame;
        public Sprite spAlive;
        public Sprite spDie;
        public Sprite spCall;
        public NPCTemplate npc;

        public void Set(int id, NPCTemplate npc)
        {
            this.id = id;
            this.npc = npc;
        }

        public void LoadImage()
        {
            imgIcon.sprite = npc.GetIcon();
        }

        public void HideImage()
        {
            imgIcon.sprite = null;
        }

        public void UpdateData()
        {
            txtName.text = npc.GetNameLocalization();
            // Status is checked in a fixed order: untamed, dead, called, alive. A called pet that
            // has died therefore shows the dead sprite, because isDie is tested first.
            if (!MyPlayer.instance.petCollection.isTame(npc.name))
            {
                imgStatus.sprite = spNotTame;
            }
            else if (MyPlayer.instance.petCollection.isDie(npc.name))
            {
                imgStatus.sprite = spDie;
            }
            else if (MyPlayer.instance.pet.id == npc.npc_id)
            {
                imgStatus.sprite = spCall;
            }
            else
            {
                imgStatus.sprite = spAlive;
            }
        }

        public void Click()
        {
            panelPet.SelectSlot(id);
        }

        public void Select(bool value)
        {
            objSelect.SetActive(value);
        }
    }
}
