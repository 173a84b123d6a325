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

            // If the item name is unknown, only the count is updated, and the row keeps its
            // previous icon and name.
            if (template != null)
            {
                textName.text = template.GetNameLocalization();
                imgIcon.sprite = template.GetIcon();
            }
            textCount.text = ingredient.amount.ToString();
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
