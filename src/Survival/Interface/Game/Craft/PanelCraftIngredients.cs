/*
 * Lists the ingredients of the selected recipe and manages the craft multiplier and the craft
 * button. SetTemplate resets the multiplier to 1 and fills rows, reusing pooled clones created by
 * GetChild. UpdateMultiply refreshes the rows after a multiplier change or after an inventory
 * change passed on by PanelCraft.UpdatePage. UpdateValue then asks the player's items whether the
 * current and the next multiplier can be crafted, and enables the buttons accordingly. BtnCraft
 * crafts and plays a sprite-swap coroutine on the button.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Craft
{
    public class PanelCraftIngredients : MonoBehaviour
    {
        public PanelCraft craft;

        public Text textMultiplyCount;
        public Button btnCraft;
        public Button btnMultiplyAdd;
        public Button btnMultiplyDec;
        public Button btnMultiplyMax;
        public RectTransform panelContentRectTransform;
        public RectTransform panelTemplateRectTransform;
        public Image handle;
        public Sprite[] CraftButtonAnimationtSprites;
        public Image CraftImage;


        /// <summary>
        /// Row pool; it grows on demand and is never shrunk, and unused rows are hidden.
        /// </summary>
        List<PanelCraftIngredientTemplate> childObject = new List<PanelCraftIngredientTemplate>();
        RecipeTemplate selectRecipe;
        short multiply = 1;
        private Animator _btnCraftAnimator;
        private const float TemplateHight = 46f;
        private Coroutine _lastRoutine;
        private bool _infinite;


        public void OnDisable()
        {
            for (byte i = 0; i < childObject.Count; i++)
            {
                PanelCraftIngredientTemplate panelCraftIngredientTemplate = GetChild(i);
                panelCraftIngredientTemplate.Hide();
            }
        }

        public void SetTemplate(RecipeTemplate recipe)
        {
            selectRecipe = recipe;
            multiply = 1;
            _btnCraftAnimator = btnCraft.GetComponent<Animator>();

            SetChild();
        }

        private void SetChild()
        {
            byte count_ingr = selectRecipe == null ? (byte)0 : (byte)selectRecipe.ingredient.Length;

            // The scroll handle appears only beyond three rows. Content height is 46 per row, so 4
            // ingredients give 184.
            handle.enabled = count_ingr > 3;
            panelContentRectTransform.sizeDelta = new Vector2(panelContentRectTransform.sizeDelta.x, TemplateHight * count_ingr);
            for (byte i = 0; i < count_ingr; i++)
            {
                PanelCraftIngredientTemplate panelCraftIngredientTemplate = GetChild(i);
                panelCraftIngredientTemplate.SetIngredient(selectRecipe.ingredient[i], multiply);
            }

            // Rows left over from a longer earlier recipe are hidden rather than destroyed.
            for (byte i = count_ingr; i < childObject.Count; i++)
            {
                PanelCraftIngredientTemplate panelCraftIngredientTemplate = GetChild(i);
                panelCraftIngredientTemplate.Hide();
            }
            UpdateValue();
        }

        public void UpdateMultiply()
        {
            byte count_ingr = selectRecipe == null ? (byte)0 : (byte)selectRecipe.ingredient.Length;
            for (byte i = 0; i < count_ingr; i++)
            {
                PanelCraftIngredientTemplate panelCraftIngredientTemplate = GetChild(i);
                panelCraftIngredientTemplate.SetIngredient(selectRecipe.ingredient[i], multiply);
            }
            UpdateValue();
        }

        private void UpdateValue()
        {
            bool can_craft = MyPlayer.instance.items.CheckCraft(selectRecipe, multiply);
            // Checking multiply + 1 decides whether Add and Max can raise the multiplier further.
            bool can_craft_more = MyPlayer.instance.items.CheckCraft(selectRecipe, multiply + 1);
            // Shows the product total, not the multiplier: product_item_count 2 at multiply 3
            // shows 6.
            textMultiplyCount.text = selectRecipe == null ? "0" : (selectRecipe.product_item_count * multiply).ToString();
            btnCraft.interactable = can_craft;
            btnMultiplyDec.interactable = multiply > 1;
            btnMultiplyAdd.interactable = can_craft_more;
            btnMultiplyMax.interactable = can_craft_more;
        }

        PanelCraftIngredientTemplate GetChild(byte i)
        {
            // Clones the template until index i exists, so asking for row 3 on an empty pool
            // creates rows 0 to 3 in order.
            while (i >= childObject.Count)
            {
                GameObject new_child = Instantiate(panelTemplateRectTransform.gameObject);
                RectTransform rect = new_child.GetComponent<RectTransform>();
                new_child.SetActive(true);
                new_child.name = "Item_" + i;
                rect.SetParent(panelContentRectTransform);
                new_child.transform.localScale = Vector3.one;
                PanelCraftIngredientTemplate script = new_child.GetComponent<PanelCraftIngredientTemplate>();
                childObject.Add(script);
            }

            return childObject[i];
        }

        public void BtnMultiplyAdd()
        {
            multiply++;
            UpdateMultiply();
        }

        public void BtnMultiplyDec()
        {
            if (multiply > 1)
            {
                multiply--;
            }
            UpdateMultiply();
        }

        public void BtnMultiplyMax()
        {
            multiply = 1;
            // Counts up until the player cannot afford the amount, then steps back one; when even
            // 1 is unaffordable the count stays 1 and the craft button is disabled.
            while (MyPlayer.instance.items.CheckCraft(selectRecipe, multiply))
            {
                multiply++;
            }

            if (multiply > 1)
            {
                multiply--;
            }
            UpdateMultiply();
        }

        public void BtnCraft()
        {
            // Crafting is refused in or on water, with a system message and no animation or craft.
            if (UserControlPerson.instance.m_Character.inWater || UserControlPerson.instance.m_Character.onWater)
            {
                WorldEvents.SystemMsg(Localization.GetText("#CannotDoItHere"));
                return;
            }

            PlayerSound.CraftItem();
            // Stopping first keeps a single animation coroutine running on CraftImage.
            StopCraftAnimation();
            _lastRoutine = StartCoroutine(CraftAnimation(4));

            MyPlayer.instance.CraftItem(selectRecipe, multiply);
            // PanelCraft.UpdatePage refreshes the recipe slots, the item count and these
            // ingredient rows after the craft changes the inventory.
            craft.UpdatePage();
        }

        public IEnumerator CraftAnimation(int iterations, bool inf = false)
        {
            var animationCount = iterations;
            _infinite = inf;

            // Each cycle shows every sprite for 0.02 s of unscaled time, so 5 sprites over 4
            // cycles take about 0.4 s. With inf set, it repeats until StopCraftAnimation clears
            // _infinite.
            while (animationCount > 0 || _infinite)
            {
                for (int i = 0; i < CraftButtonAnimationtSprites.Length; i++)
                {
                    CraftImage.sprite = CraftButtonAnimationtSprites[i];
                    yield return new WaitForSecondsRealtime(0.02f);
                }

                animationCount--;
            }

            // Runs only when the loop ends on its own; a stopped coroutine leaves whatever frame
            // was showing.
            CraftImage.sprite = CraftButtonAnimationtSprites[0];
        }

        public void StopCraftAnimation()
        {
            _infinite = false;

            if (_lastRoutine != null)
            {
                StopCoroutine(_lastRoutine);
            }
        }
    }
}
