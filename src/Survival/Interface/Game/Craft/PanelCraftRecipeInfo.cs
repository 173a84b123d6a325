/*
 * Shows the selected item's name, description or stats, icon and owned count, with a buy button
 * whose sprite records whether the shop sells the item. It forwards the same item to
 * PanelCraftInfo for plain info or the required-place notice. ClickBuyItem routes ad-currency
 * items to shop special offers and other items to the buy pop-up.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Craft
{
    public class PanelCraftRecipeInfo : MonoBehaviour
    {
        /// <summary>
        /// Блок с информацие рецепта` крафта
        /// </summary>
        public PanelCraftBuyItem panelBuyItem;
        /// <summary>
        /// Receives selectItem through ShowInfo, ShowNeedType and HideInfo.
        /// </summary>
        public PanelCraftInfo craftInfo;

        public Text textName;
        public Text textInfo;
        public Image imgIcon;
        public Text textCount;

        public Button BtnBuy;
        public Image BtnBuyImg;
        public Sprite addDisable;
        public Sprite addEnable;


        /// <summary>
        /// Holds the last item passed to Show; UpdateCount, ShowInfo, ShowNeedType and ClickBuyItem
        /// all read it, so Show must have received a non-null item first.
        /// </summary>
        ItemTemplate selectItem;

        public void OnDisable()
        {
            imgIcon.sprite = null;
        }

        public void Show(RecipeTemplate recipe)
        {
            // The recipe name is looked up as an item name; a null result leaves the panel
            // unchanged.
            ItemTemplate itemTemplate = ParseObjects.instance.items.GetTemplate(recipe.recipe_name);
            Show(itemTemplate);
        }

        public void Show(ItemTemplate item)
        {
            if (item == null)
            {
                return;
            }

            if (ParseObjects.instance.shop.HasItem(item.itemName))
            {
                BtnBuyImg.sprite = addEnable;
            }
            else
            {
                BtnBuyImg.sprite = addDisable;
            }

            selectItem = item;
            textName.text = item.GetNameLocalization();
            // Equipment shows stats followed by durability; other items show their description.
            if (item.is_for_equip)
            {
                textInfo.text = item.GetStatsLocalization() + item.GetDurabilityLocalization();
            }
            else
            {
                textInfo.text = item.GetDescriptionLocalization();
            }
            imgIcon.sprite = item.GetIcon();
            UpdateCount();
        }

        public void UpdateCount()
        {
            int count = MyPlayer.instance.items.GetItemCountByTemplateId(selectItem.itemName);
            // A count of zero leaves the count text blank.
            if (count > 0)
            {
                textCount.text = count.ToString();
            }
            else
            {
                textCount.text = string.Empty;
            }
        }

        public void ShowInfo()
        {
            craftInfo.Show(selectItem);
        }

        public void ShowNeedType()
        {
            craftInfo.ShowNeedType(selectItem);
        }

        public void HideInfo()
        {
            craftInfo.Hide();
        }

        public void ClickBuyItem()
        {
            // The result is null when the item is not in the shop, and the button then shows
            // addDisable.
            ShopTemplate shopTemplate = ParseObjects.instance.shop.GetTemplateWithItemCount(selectItem.itemName, 1);
            //if true - show special offer UI
            if (shopTemplate != null && shopTemplate.currency == Currency.ADS)
            {
                // Only these two item names open a special offer, each switching to the shop tab
                // on the matching offer and logging a shop page view; other ad-currency items do
                // nothing here.
                if (selectItem.itemName == "Primal_Axe")
                {
                    SceneOption.instance.panelOption.ShowGroup(OptionTabs.Shop);
                    SceneOption.instance.panelShop.OpenSpecialOffer(SpectialOfferType.Axe);
                    MyAnalytics.ShopPageView(SceneOption.instance.panelShop.selectType, "OTHER_TAB", SceneOption.instance.panelShop.shopGold.PageScroller._itemType.ToString());
                }

                if (selectItem.itemName == "Primal_Pickaxe")
                {
                    SceneOption.instance.panelOption.ShowGroup(OptionTabs.Shop);
                    SceneOption.instance.panelShop.OpenSpecialOffer(SpectialOfferType.PickAxe);
                    MyAnalytics.ShopPageView(SceneOption.instance.panelShop.selectType, "OTHER_TAB", SceneOption.instance.panelShop.shopGold.PageScroller._itemType.ToString());
                }
            }
            else if (BtnBuyImg.sprite == addEnable)
            {
                // Non-ad items open the buy pop-up for one unit, but only when the shop sells
                // them.
                panelBuyItem.ClickItem(selectItem.itemName, 1);
            }
        }
    }
}
