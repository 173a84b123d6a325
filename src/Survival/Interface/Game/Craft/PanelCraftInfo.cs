/*
 * Shows either an item's info text or a notice naming the craft place its recipe needs, and lets
 * the player jump from that notice to the recipe of the craft-place item. The fields selectItem
 * and _craftPlace carry state between Show, ShowNeedType and FindCraftplace.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Craft
{
    public class PanelCraftInfo : MonoBehaviour
    {
        public Text textInfo;
        public Image CraftPlaceImage;
        public GameObject NeedPanel;
        public Text NeedText;
        public PanelCraft PanelCraft;

        ItemTemplate selectItem;
        string _craftPlace;
        public void Show(ItemTemplate item)
        {
            NeedPanel.SetActive(false);
            if (item == null)
            {
                return;
            }

            //After clicking on the item in the craft, if the item is displayed
            //and the person craft, then hide the panel.
            if (selectItem != null)
            {
                // Showing the same item again while the panel is visible acts as a toggle: it
                // hides the panel if the item has a recipe, and otherwise leaves it as it is.
                if (item.itemId == selectItem.itemId && gameObject.activeSelf)
                {
                    RecipeTemplate _recipe = ParseObjects.instance.recipes.GetRecipe(item.itemName);
                    if (_recipe != null)
                    {
                        Hide();
                    }
                    return;
                }
            }

            selectItem = item;
            textInfo.gameObject.SetActive(true);
            if (selectItem.is_for_equip)
            {
                textInfo.text = selectItem.GetInfoLocalization();
            }
            else
            {
                textInfo.text = selectItem.GetInfoLocalization();
            }
            gameObject.SetActive(true);
        }

        public void ShowNeedType(ItemTemplate item)
        {
            if (item == null)
            {
                return;
            }
            selectItem = item;
            RecipeTemplate find_recipe = ParseObjects.instance.recipes.GetRecipe(item.itemName);
            // The recipe is expected to exist here; its craft place is kept so FindCraftplace can
            // use it later.
            _craftPlace = find_recipe.craft_place;
            NeedPanel.SetActive(true);
            string need = Localization.GetText("#ForCraftingNeeds" + find_recipe.craft_place);
            CraftPlaceImage.sprite = Resources.Load<Sprite>("icon/" + find_recipe.craft_place);
            textInfo.gameObject.SetActive(false);
            NeedText.text = need;

            gameObject.SetActive(true);
        }

        public void Hide()
        {
            selectItem = null;
            textInfo.text = string.Empty;
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Treats the stored craft place as an item name and asks PanelCraft to find that item's
        /// recipe, so it depends on ShowNeedType having run first.
        /// </summary>
        public void FindCraftplace()
        {
            ItemTemplate itemTemplate = ParseObjects.instance.items.GetTemplate(_craftPlace);
            PanelCraft.FindRecipe(itemTemplate);
        }
    }
}
