/*
 * A recipe slot on a craft page, built on SlotTemplate: it holds a recipe, shows its icon and
 * owned count, and reports clicks to PanelCraft.
 */
namespace Survival.Interface.Game.Craft
{
    public class PanelCraftSlotTemplate : SlotTemplate
    {
        public RecipeTemplate myItem;
        public PanelCraft panelcraft;


        /// <summary>
        /// A null recipe empties the slot; otherwise the recipe is stored and the toggle made
        /// clickable.
        /// </summary>
        public void SetTemplate(RecipeTemplate val)
        {
            if (val == null)
            {
                HideIcon();
                return;
            }
            myItem = val;
            SetToogleInteractable(true);
        }

        public void LoadImage()
        {
            SetSprite(myItem.GetIcon());
        }

        public void HideImage()
        {
            imgIcon.sprite = null;
        }

        public void UpdateCount()
        {
            if (myItem == null)
            {
                return;
            }

            SetSprite(myItem.GetIcon());
            // The owned count is looked up by recipe name; zero calls the boolean SetCount
            // overload instead.
            int count = MyPlayer.instance.items.GetItemCountByTemplateId(myItem.recipe_name);
            if (count > 0)
            {
                SetCount(count);
            }
            else
            {
                SetCount(false);
            }
        }

        public void BtnClick()
        {
            // Acts only when the toggle is on, so a click that leaves it off selects nothing.
            if (_thisToogle.isOn && panelcraft != null && myItem != null)
            {
                panelcraft.SelectItem(myItem);
            }
        }

        public override void HideIcon()
        {
            base.HideIcon();
            SetToogleInteractable(false);
            // Clearing myItem makes UpdateCount and BtnClick skip this slot.
            myItem = null;
        }
    }
}
