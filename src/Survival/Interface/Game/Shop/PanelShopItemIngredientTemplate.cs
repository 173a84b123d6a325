using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Shop
{
    /// <summary>
    /// One row in the ingredient list.
    /// </summary>
    public class PanelShopItemIngredientTemplate : MonoBehaviour
    {
        public Image imgIcon;
        public Text textName;
        public Text textCount;

        public void SetIngredient(ShopTemplateActionsItems ingredient)
        {
            gameObject.SetActive(true);

            var template = ParseObjects.instance.items.GetTemplate(ingredient.name);

            // If the item name is unknown, the row shows no icon and name, rather than those of
            // the ingredient it showed before.
            if (template != null)
            {
                textName.text = template.GetNameLocalization();
                imgIcon.sprite = template.GetIcon();
            }
            else
            {
                textName.text = string.Empty;
                imgIcon.sprite = null;
            }
            textCount.text = ingredient.amount.ToString();
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
