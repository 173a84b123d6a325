/*
 * One page of recipe slots, whose slot components are the page object's own children, cached by
 * index in childDict on first use. SetSelectItem stores the page's recipes and paging flags and
 * fills the slots, fading icons whose recipe belongs to another craft place. Enabling the page
 * selects slot 0 and refreshes counts. SetActive also shows or hides the shared recipe info and
 * ingredient panels depending on whether the page has any recipes.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace Survival.Interface.Game.Craft
{
    public class PanelCraftPage : MonoBehaviour
    {
        public bool isFirst;
        public bool isLast;

        List<RecipeTemplate> selectItems = new List<RecipeTemplate>();
        Dictionary<byte, PanelCraftSlotTemplate> childDict = new Dictionary<byte, PanelCraftSlotTemplate>();

        public void OnEnable()
        {
            foreach (byte i in childDict.Keys)
            {
                PanelCraftSlotTemplate panelCraftSlotTemplate = childDict[i];
                panelCraftSlotTemplate.SetToogleIsOn(false);
            }
            // Depends on slot 0 having already been cached by SetItem.
            childDict[0].SetToogleIsOn(true);
            UpdateItem();
        }

        public void OnDisable()
        {
            foreach (byte i in childDict.Keys)
            {
                PanelCraftSlotTemplate panelCraftSlotTemplate = childDict[i];
                panelCraftSlotTemplate.HideImage();
            }
        }

        public void SetActive(bool value)
        {
            gameObject.SetActive(value);
            if (value)
            {
                if (selectItems.Count < 1)
                {
                    SceneOption.instance.panelCraft.craftRecipeInfo.gameObject.SetActive(false);
                    SceneOption.instance.panelCraft.craftIngredients.gameObject.SetActive(false);
                }
                else
                {
                    SceneOption.instance.panelCraft.craftRecipeInfo.gameObject.SetActive(true);
                    SceneOption.instance.panelCraft.craftIngredients.gameObject.SetActive(true);
                }
            }
        }

        public void SetSelectItem(List<RecipeTemplate> listItems, bool first, bool last, string craftPlace)
        {
            isFirst = first;
            isLast = last;
            selectItems = listItems;
            SetItem(craftPlace);
        }

        public void SetItem(string craftPlace)
        {
            // Every child transform is a slot; slots past the recipe count get their icons hidden.
            byte count_iteam_to_show = (byte)transform.childCount;
            byte count_items = (byte)selectItems.Count;

            for (byte i = 0; i < count_iteam_to_show; i++)
            {
                PanelCraftSlotTemplate slot = GetChildObject(i);
                if (i < count_items)
                {
                    slot.SetTemplate(selectItems[i]);
                    if (selectItems[i].craft_place == craftPlace)
                    {
                        // Recipes made at the open craft place fade to full opacity and others to
                        // 0.2, over 0.5 s. SetUpdate(true) keeps the tween running when the time
                        // scale is zero.
                        slot.imgIcon.DOFade(1, 0.5f).SetUpdate(true);
                    }
                    else
                    {
                        slot.imgIcon.DOFade(0.2f, 0.5f).SetUpdate(true);
                    }
                }
                else
                {
                    slot.HideIcon();
                }
            }
        }

        public void UpdateItem()
        {
            byte count_iteams = (byte)selectItems.Count;
            // Only slots holding recipes are refreshed.
            for (byte i = 0; i < count_iteams; i++)
            {
                PanelCraftSlotTemplate slot = GetChildObject(i);
                slot.UpdateCount();
            }
        }

        public bool FindOnPage(string recipe_name)
        {
            return selectItems.Find(r => r.recipe_name.CompareTo(recipe_name) == 0) != null;
        }

        /// <summary>
        /// Turns on the toggle of every cached slot whose recipe matches the name; empty slots are
        /// skipped.
        /// </summary>
        public void SelectOnPage(string recipe_name)
        {
            foreach (byte i in childDict.Keys)
            {
                PanelCraftSlotTemplate slot = childDict[i];
                if (slot != null)
                {
                    if (slot.myItem != null)
                    {
                        if (slot.myItem.recipe_name.CompareTo(recipe_name) == 0)
                        {
                            slot.SetToogleIsOn(true);
                        }
                    }
                }
            }
        }

        PanelCraftSlotTemplate GetChildObject(byte i)
        {
            // Fetches the component of child i lazily, so i must be below the page's child count.
            if (!childDict.ContainsKey(i))
            {
                Transform slot = transform.GetChild(i);
                PanelCraftSlotTemplate s_slot = slot.GetComponent<PanelCraftSlotTemplate>();
                childDict.Add(i, s_slot);
            }
            return childDict[i];
        }
    }
}
