/*
 * One row of the ingredient list. SetIngredient stores an ingredient and a multiplier, resolves
 * the item template for name and icon, and shows owned versus needed counts. Clicking the row
 * leads to the ingredient's own recipe through PanelCraft, and the buy button opens the buy pop-up
 * when the shop sells the item.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Craft
{
    public class PanelCraftIngredientTemplate : MonoBehaviour
    {
        public PanelCraft panelCraft;
        public PanelCraftBuyItem panelBuyItem;
        public Image imgIcon;
        public Text textName;
        public Text textCount;
        public Image imgCount;
        public Sprite spCountGray;
        public Sprite spCountRed;
        public Button BtnBuy;
        public Image BtnBuyImg;
        public Sprite addDisable;
        public Sprite addEnable;

        Ingredients ingredient;
        ItemTemplate itemTemplate;
        ShopTemplate shopTemplate;
        short multiply;

        public void SetIngredient(Ingredients ingredient, short multiply)
        {
            gameObject.SetActive(true);
            this.ingredient = ingredient;
            UpdateTemplate();
            UpdateCount(multiply);
        }

        public void Hide()
        {
            imgIcon.sprite = null;
            gameObject.SetActive(false);
        }

        void UpdateTemplate()
        {
            itemTemplate = ParseObjects.instance.items.GetTemplate(ingredient.item_name);
            if (itemTemplate != null)
            {
                textName.text = itemTemplate.GetNameLocalization();
                imgIcon.sprite = itemTemplate.GetIcon();
            }
            else
            {
                textName.text = string.Empty;
                imgIcon.sprite = null;
            }
            // The buy button's sprite doubles as the flag that ClickBuyItem checks.
            if (ParseObjects.instance.shop.HasItem(ingredient.item_name))
            {
                BtnBuyImg.sprite = addEnable;
            }
            else
            {
                BtnBuyImg.sprite = addDisable;
            }
        }

        void UpdateCount()
        {
            UpdateCount(multiply);
        }

        /// <summary>
        /// The needed count is the recipe amount times the multiplier: item_count 3 with multiply 2
        /// needs 6, so owning 4 shows "4/6" on the red sprite.
        /// </summary>
        void UpdateCount(short multiply)
        {
            this.multiply = multiply;
            int have_count = MyPlayer.instance.items.GetItemCountByTemplateId(ingredient.item_name);
            int needs_count = ingredient.item_count * multiply;
            string text_count = have_count + "/" + needs_count;
            imgCount.sprite = have_count < needs_count ? spCountRed : spCountGray;
            textCount.text = text_count;
        }

        /// <summary>
        /// Does nothing when the ingredient name resolved to no item template.
        /// </summary>
        public void ClickItem()
        {
            if (panelCraft != null)
            {
                if (itemTemplate != null)
                {
                    panelCraft.FindRecipe(itemTemplate);
                }
            }
        }

        public void ClickBuyItem()
        {
            if (BtnBuyImg.sprite == addEnable)
            {
                // Requests the shop bundle with needCount 1, not the shortfall shown in the row.
                panelBuyItem.ClickItem(ingredient.item_name, 1);
            }
        }
    }
}
