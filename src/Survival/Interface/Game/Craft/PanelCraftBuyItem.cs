/*
 * Pop-up that offers a shop bundle for an ingredient. ClickItem looks up the bundle, fills in
 * icon, count and cost, and shows either a buy button or an add-gold prompt. BuyItem or AddGold
 * then hands off to the shop panel and closes the pop-up.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Craft
{
    public class PanelCraftBuyItem : MonoBehaviour
    {
        public Image itemIcon;
        public Text itemCount;
        public Text itemCost;
        public GameObject btnBuyItem;
        public GameObject btnAddGold;
        public GameObject textMoreGold;
        /// <summary>
        /// Set by ClickItem and read by BuyItem, so BuyItem needs a prior ClickItem.
        /// </summary>
        ShopTemplate shopTemplate;

        public void ClickItem(string name, int needCount)
        {
            shopTemplate = ParseObjects.instance.shop.GetTemplateWithItemCount(name, needCount);

            itemIcon.sprite = shopTemplate.GetIcon();
            itemCount.text = "x " + shopTemplate.GetCount().ToString();
            itemCost.text = shopTemplate.cost.ToString();

            // A cost equal to the gold balance still counts as affordable.
            if (shopTemplate.cost <= Balance.golds)
            {
                btnBuyItem.SetActive(true);
                btnAddGold.SetActive(false);
                textMoreGold.SetActive(false);
            }
            else
            {
                btnBuyItem.SetActive(false);
                btnAddGold.SetActive(true);
                textMoreGold.SetActive(true);
            }
            Show();
        }

        public void BuyItem()
        {
            SceneOption.instance.panelShop.BuyItem(shopTemplate, "Craft");
            // Refreshes the craft screen so its counts reflect the purchase.
            SceneOption.instance.panelCraft.UpdatePage();
            Hide();
        }

        public void AddGold()
        {
            SceneOption.instance.panelShop.AddGold();
            Hide();
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
