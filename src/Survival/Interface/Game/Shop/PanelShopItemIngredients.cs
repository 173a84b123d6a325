/*
 * Lists the ingredient items of one shop template as rows in a content rect. SetTemplate stores
 * the template and calls SetChild, which sizes the content, fills one pooled row per item and
 * hides leftover rows. Hide shows the select panel's info view again before hiding itself.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Survival.Interface.Game.Shop
{
    public class PanelShopItemIngredients : MonoBehaviour
    {

        public PanelShopItemSelect panelShopItemSelect;

        /// <summary>
        /// Height of one row; the content gets 50 units per item, so 3 items make it 150 high.
        /// </summary>
        const float TemplateHight = 50;

        public RectTransform panelContentRectTransform;
        public RectTransform panelTemplateRectTransform;

        ShopTemplate selectTemplate;

        List<PanelShopItemIngredientTemplate> childObject = new List<PanelShopItemIngredientTemplate>();

        public void SetTemplate(ShopTemplate template)
        {
            gameObject.SetActive(true);

            selectTemplate = template;
            SetChild();
        }

        public void Hide()
        {
            // The info view is turned back on here, so hiding this list always restores it.
            panelShopItemSelect.panelInfo.SetActive(true);
            gameObject.SetActive(false);
        }

        void SetChild()
        {
            // A null template is treated as having no items, which empties and collapses the list.
            int c = (selectTemplate == null) ? 0 : selectTemplate.items.Length;

            panelContentRectTransform.sizeDelta = new Vector2(panelContentRectTransform.sizeDelta.x, TemplateHight * c);

            for (int i = 0; i < c; i++)
            {
                var o = GetChild(i);
                o.SetIngredient(selectTemplate.items[i]);
            }
            // Rows beyond the current count are hidden but kept for reuse.
            for (int i = c; i < childObject.Count; i++)
            {
                var o = GetChild(i);
                o.Hide();
            }
        }

        /// <summary>
        /// Grows the pool until index i exists, cloning the row template under the content; the
        /// scale is reset because SetParent keeps the world transform.
        /// </summary>
        PanelShopItemIngredientTemplate GetChild(int i)
        {
            while (i >= childObject.Count)
            {
                var o = Instantiate(panelTemplateRectTransform.gameObject);
                var t = o.GetComponent<RectTransform>();
                o.SetActive(true);
                o.name = "Item_" + i;
                t.SetParent(panelContentRectTransform);
                o.transform.localScale = Vector3.one;

                childObject.Add(o.GetComponent<PanelShopItemIngredientTemplate>());
            }

            return childObject[i];
        }
    }
}
