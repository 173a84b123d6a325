/*
 * Builds and caches one PanelCraftPage object per combination of craft place, recipe type and page
 * number, keyed by their concatenation, and keeps only the current one active. Each page is cloned
 * from a template and given its 20-recipe slice of the recipes allowed for that place and type.
 * SelectOnPage and UpdatePage act on the page last shown by ShowItems, so ShowItems must run
 * first.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Survival.Interface.Game.Craft
{
    public class PanelCraftRecipe : MonoBehaviour
    {
        const byte ITEM_ON_PAGE = 20;
        public RectTransform panelCraftPageTemplate;

        Dictionary<string, PanelCraftPage> dict = new Dictionary<string, PanelCraftPage>();
        string selectType;
        byte page;
        string key;
        string craft_place = string.Empty;
        public bool isFirst;
        public bool isLast;

        public void ShowItems(string craft_place, string selectType, byte page)
        {
            this.craft_place = craft_place;
            this.selectType = selectType;
            this.page = page;
            // Place "P", type "T" and page 1 give the key "PT1".
            key = this.craft_place + this.selectType + this.page;

            if (!dict.ContainsKey(key))
            {
                CreateNewPage(this.craft_place, this.selectType, this.page, key);
            }
            ShowPage();
        }

        void ShowPage()
        {
            foreach (string k in dict.Keys)
            {
                bool view = k.CompareTo(key) == 0;
                dict[k].SetActive(view);
            }
            // Copies the shown page's paging flags for PanelCraft's navigation buttons.
            isFirst = dict[key].isFirst;
            isLast = dict[key].isLast;
        }

        /// <summary>
        /// Uses its own local key, so the current page stays selected; the page it builds stays
        /// cached for later.
        /// </summary>
        public bool FindOnPage(string craft_place, string selectType, byte page, string recipe_name)
        {
            string key = craft_place + selectType + page;
            if (!dict.ContainsKey(key))
            {
                CreateNewPage(craft_place, selectType, page, key);
            }
            return dict[key].FindOnPage(recipe_name);
        }

        public void SelectOnPage(string recipe_name)
        {
            dict[key].SelectOnPage(recipe_name);
        }

        void CreateNewPage(string craft_place, string selectType, byte page, string key)
        {
            List<RecipeTemplate> pageRecipes = new List<RecipeTemplate>();
            List<RecipeTemplate> AllowedRecipes = ParseObjects.instance.recipes.GetRecipeTemplate(craft_place, selectType);

            // With 45 allowed recipes, page 2 starts at 40 and the slice count is min(60, 45) - 40
            // = 5. The page is last because 45 <= 60.
            int firstIndex = page * ITEM_ON_PAGE;
            int lastIndex = Mathf.Min(firstIndex + ITEM_ON_PAGE, AllowedRecipes.Count);
            lastIndex -= firstIndex;

            for (int i = 0; i < lastIndex; i++)
            {
                pageRecipes.Add(AllowedRecipes[firstIndex + i]);
            }
            GameObject page_item = Instantiate(panelCraftPageTemplate.gameObject);
            page_item.name = key;
            RectTransform rect = page_item.GetComponent<RectTransform>();
            // The clone sits beside the template with the template's scale, size and position.
            rect.SetParent(panelCraftPageTemplate.transform.parent);
            rect.localScale = panelCraftPageTemplate.localScale;
            rect.sizeDelta = panelCraftPageTemplate.sizeDelta;
            rect.anchoredPosition = panelCraftPageTemplate.anchoredPosition;
            PanelCraftPage panelCraftPage = page_item.GetComponent<PanelCraftPage>();
            bool first = page == 0;
            bool last = AllowedRecipes.Count <= (firstIndex + ITEM_ON_PAGE);
            panelCraftPage.SetSelectItem(pageRecipes, first, last, craft_place);
            dict.Add(key, panelCraftPage);
        }

        public void UpdatePage()
        {
            dict[key].UpdateItem();
        }
    }
}
