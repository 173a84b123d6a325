/*
 * Draws one colour tile in the tame panel. PanelPetTame binds it to an index of the npc's colour
 * list, and the tile shows that colour's skin. It shows a tick when the colour matches the
 * previewed one, and its cost until the colour is bought. Click sends its colour back to
 * PanelPetTame.SetColor, which retargets every tile's tick through UpdateColor. Hide clears the
 * sprite and deactivates the tile.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Pet
{
    public class PanelPetTameColor : MonoBehaviour
    {
        public PanelPetTame panelPetTame;
        public Image imgIcon;
        public Text textCost;
        public GameObject selectIcon;
        private bool isBuy;
        private NPCColorEnum color;

        public void Set(NPCTemplate npc, int seletColor, NPCColorEnum petColor)
        {
            gameObject.SetActive(true);
            // seletColor must be a valid index into npc.tame.colors.
            NPCTemplateTameColor colorInfo = npc.tame.colors[seletColor];
            color = colorInfo.color;
            isBuy = MyPlayer.instance.petCollection.isBuyColor(npc.name, color);

            imgIcon.sprite = npc.GetColorSkin(colorInfo.color);
            selectIcon.SetActive(color == petColor);

            if (isBuy == false)
            {
                textCost.gameObject.SetActive(value: true);
                textCost.text = colorInfo.cost.ToString();
            }
            else
            {
                textCost.gameObject.SetActive(value: false);
            }
        }

        public void UpdateColor(NPCColorEnum petColor)
        {
            selectIcon.SetActive(color == petColor);
        }

        public void Click()
        {
            panelPetTame.SetColor(color);
        }

        public void Hide()
        {
            imgIcon.sprite = null;
            gameObject.SetActive(value: false);
        }
    }
}
