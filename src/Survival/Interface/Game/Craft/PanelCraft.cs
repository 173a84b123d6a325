/*
 * Drives the crafting screen. It holds the selected recipe type, an optional craft place and a
 * page number, and passes them to craftRecipe to build and show the matching page of recipe slots.
 * Category toggles, SetSelectType and SetCraftPlace all funnel into ToogleOnValueChanged and
 * ShowPage, which also switch the option menu between its toggles and a place header. Selecting a
 * slot routes the recipe to craftRecipeInfo and craftIngredients, and FindRecipe jumps to the page
 * holding an item's recipe. While enabled it listens for item-count events and refreshes every
 * sub-panel through UpdatePage.
 */
using Survival;
using System;
using UnityEngine;
using UnityEngine.UI;
using Survival.Interface;

namespace Survival.Interface.Game.Craft
{
    public class PanelCraft : MonoBehaviour
    {
        /// <summary>
        /// Gate that lets ToogleOnValueChanged read selectType from the toggles; SetSelectType
        /// clears it while it writes the toggles itself.
        /// </summary>
        private bool UseToggle = true;
        public PanelCraftRecipe craftRecipe;
        public PanelCraftRecipeInfo craftRecipeInfo;
        public PanelCraftIngredients craftIngredients;
        public PanelCraftBuyItem craftBuyItem;

        public string selectType;
        public string craft_place = string.Empty;
        public byte page;
        public Button btnNextPage;
        public Button btnPrevPage;
        public Button CraftButton;
        /// <summary>
        /// Indexed in step with RecipeCollection.types, and GroupBack needs at least as many
        /// entries.
        /// </summary>
        public Toggle[] toggleGroup;
        public GameObject[] GroupBack;

        private void Start()
        {
            ToogleOnValueChanged();
            ShowPage();
        }

        private void OnDestroy()
        {

        }

        private void OnEnable()
        {
            // The subscription lives only while the panel is enabled; OnDisable removes it, then
            // clears the parsed recipes and unloads unused assets.
            Events.instance.AddListener<EventItemUpdateCount>(ActionItemUpdateCount);
            ToogleOnValueChanged();
            craftBuyItem.Hide();
        }

        private void OnDisable()
        {
            Events.instance.RemoveListener<EventItemUpdateCount>(ActionItemUpdateCount);
            ParseObjects.instance.ClearRecipes();
            Resources.UnloadUnusedAssets();
        }

        private void ActionItemUpdateCount(EventItemUpdateCount arg)
        {
            UpdatePage();
        }

        public void ResetSelectType()
        {
            craft_place = string.Empty;
            SetSelectType(RecipeCollection.types[0]);
        }

        /// <summary>
        /// Takes selectType from the last toggle that is on and mirrors each toggle's state onto
        /// its GroupBack object. It always returns to page 0 before redrawing.
        /// </summary>
        public void ToogleOnValueChanged()
        {
            if (UseToggle)
            {
                for (int i = 0; i < toggleGroup.Length; i++)
                {
                    if (toggleGroup[i].isOn)
                    {
                        selectType = RecipeCollection.types[i];
                    }
                    if (GroupBack[i] != null)
                    {
                        GroupBack[i].SetActive(toggleGroup[i].isOn);
                    }
                }
            }
            page = 0;
            ShowPage();
        }

        public void SetCraftPlace(string place)
        {
            craft_place = place;
            SetSelectType(RecipeCollection.types[0]);
        }

        public void SetSelectType(string type, byte p = 0)
        {
            selectType = type;
            // While false, any call to ToogleOnValueChanged made as these isOn values change skips
            // reading the toggles, so selectType keeps the requested value.
            UseToggle = false;
            for (int i = 0; i < toggleGroup.Length; i++)
            {
                toggleGroup[i].isOn = RecipeCollection.types[i].CompareTo(selectType) == 0;
            }
            UseToggle = true;
            ToogleOnValueChanged();
            // Set after ToogleOnValueChanged, which goes back to page 0.
            page = p;
            ShowPage();
        }

        /// <summary>
        /// The value is cast to byte, so -1 becomes 255 and the byte sum wraps: page 3 plus 255
        /// stores 2.
        /// </summary>
        public void BtnPage(int value)
        {
            page += (byte)value;
            ShowPage();
        }

        private void ShowPage()
        {
            craftRecipe.ShowItems(craft_place, selectType, page);
            if (craft_place != string.Empty)
            {
                SceneOption.instance.panelOption.TogglesMenu.gameObject.SetActive(false);
                SceneOption.instance.panelOption.PlaceHeader.Show(craft_place);
            }
            else
            {
                SceneOption.instance.panelOption.TogglesMenu.gameObject.SetActive(true);
                SceneOption.instance.panelOption.PlaceHeader.Hide();
            }
            btnNextPage.interactable = !craftRecipe.isLast;
            btnPrevPage.interactable = !craftRecipe.isFirst;
        }

        /// <summary>
        /// A recipe bound to a craft place other than the open one shows its item with the
        /// required-place notice and an empty ingredient list. Otherwise the recipe and its
        /// ingredients are shown.
        /// </summary>
        public void SelectItem(RecipeTemplate recipe)
        {
            if (recipe.craft_place != string.Empty)
            {
                if (craft_place != recipe.craft_place)
                {
                    ItemTemplate recipeItem = ParseObjects.instance.items.GetTemplate(recipe.recipe_name);
                    craftRecipeInfo.Show(recipeItem);
                    craftRecipeInfo.ShowNeedType();
                    craftIngredients.SetTemplate(null);

                    return;
                }
            }
            craftRecipeInfo.HideInfo();
            craftRecipeInfo.Show(recipe);
            craftIngredients.SetTemplate(recipe);
            MyAnalytics.CraftRecipeViewed(recipe.recipe_name);
        }

        public void UpdatePage()
        {
            craftRecipe.UpdatePage();
            craftRecipeInfo.UpdateCount();
            craftIngredients.UpdateMultiply();
        }

        /// <summary>
        /// Items without a recipe show plain info, and recipes of a non-static type show the
        /// required-place notice. The rest are searched on pages 0 to 4 with no craft place.
        /// </summary>
        public void FindRecipe(ItemTemplate itemTemplate)
        {
            RecipeTemplate find_recipe = ParseObjects.instance.recipes.GetRecipe(itemTemplate.itemName);
            if (find_recipe == null)
            {
                craftRecipeInfo.Show(itemTemplate);
                craftRecipeInfo.ShowInfo();
                craftIngredients.SetTemplate(null);
                return;
            }

            if (!RecipeCollection.IsStaticTypes(find_recipe.type))
            {
                craftRecipeInfo.Show(itemTemplate);
                craftRecipeInfo.ShowNeedType();
                craftIngredients.SetTemplate(null);
                return;
            }

            // Only five pages are searched, so with 20 recipes per page a recipe past index 99 of
            // its type is not selected; FindOnPage builds each page it looks at.
            for (byte i = 0; i < 5; i++)
            {
                if (craftRecipe.FindOnPage(string.Empty, find_recipe.type, i, find_recipe.recipe_name))
                {
                    // SetSelectType must run first so craftRecipe's current page is the one found,
                    // because SelectOnPage acts on the current page.
                    SetSelectType(find_recipe.type, i);
                    craftRecipe.SelectOnPage(find_recipe.recipe_name);
                    break;
                }
            }
        }

        public Transform GetWeaponToggleImage()
        {
            return toggleGroup[1].transform.GetChild(1).transform;
        }
    }
}
