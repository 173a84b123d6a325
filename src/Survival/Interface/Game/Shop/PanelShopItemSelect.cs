/*
 * Shows one item at a time from a category list, with previous and next buttons, its price and a
 * buy button. Set loads a list or jumps to an item of the current list by name. SetItem then fills
 * the icon, name, description and count, and UpdateBtn recomputes buttons, price text and fade, so
 * every change calls both in that order. For ADS items CheckActive compares the last stored claim
 * with the cooldown and runs a one-second UniRx countdown that re-enables buying. Buy hands the
 * purchase to PanelShopItem and then refreshes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DG.Tweening;
using Survival.Interface.Game.Sales;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Shop
{
    public class PanelShopItemSelect : MonoBehaviour {

        public GameObject panelInfo;

        public PanelShopItemIngredients panelShopItemIngredients;
        public PanelShopItem panelShopItem;

        public Button btnBuy;
        public Button btnNext;
        public Button btnPrev;
        public Button btnInfo;
        public Image imgIcon;
        public Text textName;
        public Text textDesc;
        public Text textCost;
        public Image imgCount;
        public Text textCount;
        public Image CurrencyIcon;
        public Text TimerText;

        public Transform FadePanel;

        ShopTemplate selectTemplate;
        /// <summary>
        /// Index into selectItems; the prev and next buttons are disabled at the ends, which keeps
        /// it in range.
        /// </summary>
        int selectItem;

        List<ShopTemplate> selectItems = new List<ShopTemplate>();
        /// <summary>
        /// Holds the countdown subscription; it is cleared on every UpdateBtn and when the
        /// countdown ends, so at most one timer runs.
        /// </summary>
        private CompositeDisposable _timerDispose = new CompositeDisposable();

        /// <summary>
        /// Starts at the first template, so the list must hold at least one.
        /// </summary>
        public void Set(List<ShopTemplate> list)
        {
            selectItem = 0;
            selectItems = list;

            SetItem(selectItems[selectItem]);
            UpdateBtn();
        }

        /// <summary>
        /// Finds the item by name within the list already loaded.
        /// </summary>
        public void Set(ShopTemplate item)
        {
            selectItem = selectItems.FindIndex(p => p.name == item.name);

            SetItem(selectItems[selectItem]);
            UpdateBtn();
        }

        public void btnNextClick()
        {
            selectItem++;
            SetItem(selectItems[selectItem]);
            UpdateBtn();
        }

        public void btnPrevClick()
        {
            selectItem--;
            SetItem(selectItems[selectItem]);
            UpdateBtn();
        }

        /// <summary>
        /// Info is enabled only for templates with more than one item. The timer is cleared, its
        /// box hidden and the slot faded in, and the ADS case below may undo those steps.
        /// </summary>
        void UpdateBtn()
        {
            btnInfo.interactable = selectItems[selectItem].GetItemsCount() > 1;
            btnPrev.interactable = selectItem != 0;
            btnNext.interactable = selectItem != selectItems.Count - 1;
            _timerDispose.Clear();
            TimerText.transform.parent.gameObject.SetActive(false);
            FadeSlot(1, .3f, Ease.Linear);
            CurrencyIcon.gameObject.SetActive(true);
            // The label starts as the template cost; the REAL and ADS cases replace it.
            textCost.text = selectTemplate.cost.ToString();
            // Buying charges the sale price, so that is what the balance must cover.
            int cost, amount;
            // Buying charges the sale price, so the balance must cover that cost.
            SalesChecker.Instance.GetCurrentCostAmount(selectTemplate, out cost, out amount);

            switch (selectTemplate.currency)
            {
                case Currency.GOLD:
                    btnBuy.interactable = selectTemplate != null && Balance.golds >= cost;
                    CurrencyIcon.sprite = MyLoad.GetIcon(Currency.GOLD);
                    break;

                case Currency.SAPPHIRE:
                    btnBuy.interactable = selectTemplate != null && Balance.crystalEgg >= cost;
                    CurrencyIcon.sprite = MyLoad.GetIcon(Currency.SAPPHIRE);
                    break;

                // Real-money items show the store's localized price once the product is
                // initialized; otherwise the button is disabled and a localized notice is shown.
                case Currency.REAL:
                    btnBuy.interactable = true;
                    CurrencyIcon.gameObject.SetActive(false);

                    if (MyIAP.instance.GetProductIsInit(selectTemplate.name))
                    {
                        textCost.text = MyIAP.instance.GetLocalizedPriceString(selectTemplate.name);
                        btnBuy.interactable = true;
                    }
                    else
                    {
                        textCost.text = Localization.GetText("#ShopNotWork");
                        btnBuy.interactable = false;
                    }
                    
                    break;
                
                
                case Currency.ADS:
                    
                    CurrencyIcon.sprite = MyLoad.GetIcon(Currency.ADS);
                    textCost.text = Localization.GetText("#Free");
                    CheckActive();
                    break;
            }
        }

        /// <summary>
        /// Refreshes afterwards so the button reflects the new balance or cooldown.
        /// </summary>
        public void Buy()
        {
  
            panelShopItem.Buy(selectTemplate, "Shop");
            UpdateBtn();
        }

        /// <summary>
        /// An item that was never claimed stays buyable. For example, a claim at 12:00 with time
        /// 60, seen at 12:20, disables buying, dims the slot to half alpha and starts the
        /// countdown. At 13:00 UpdateTimer finds under one second left and calls this again.
        /// </summary>
        private void CheckActive()
        {
          
            var purchase =
                ParseObjects.instance.PurchasesSave.Items.FirstOrDefault(itm => itm.name == selectTemplate.name);
            btnBuy.interactable = true;
            if (purchase == null)
            {
                return;
            }
            
            DateTime timeUtcNow = MyNetworkTime.Instance.GetTimeUTC();

            if (purchase.dateTime.AddMinutes(selectTemplate.time) > timeUtcNow)
            {
                btnBuy.interactable = false;
                TimerText.transform.parent.gameObject.SetActive(true);
                FadeSlot(0.5f, .3f, Ease.Linear);

                _timerDispose.Clear();
                // Ticks on the main thread, ignoring time scale, so the countdown runs even while
                // the game is paused.
                Observable.Interval(TimeSpan.FromSeconds(1), Scheduler.MainThreadIgnoreTimeScale)
                    .Subscribe(x =>
                    {
                        UpdateTimer(purchase);
                    })
                    .AddTo(_timerDispose);
            }
            else
            {
                btnBuy.interactable = true;
                TimerText.transform.parent.gameObject.SetActive(false);
                FadeSlot(1, .3f, Ease.Linear);
            }
        }

        /// <summary>
        /// Measured against network UTC time; under one second left stops the timer and rechecks
        /// availability.
        /// </summary>
        private void UpdateTimer(PurchaseTemplate purchaseTemplate)
        {
            var targetTime = purchaseTemplate.dateTime.AddMinutes(selectTemplate.time);
            DateTime timeUtcNow = MyNetworkTime.Instance.GetTimeUTC();
            TimeSpan result = targetTime - timeUtcNow;
            if (result.TotalSeconds < 1)
            {
                _timerDispose.Clear();
                CheckActive();
                return;
            }

            TimerText.text = TimerFormat(result);
        }
        
        /// <summary>
        /// DOKill stops earlier fades before new ones start, and SetUpdate(true) lets them run
        /// regardless of time scale.
        /// </summary>
        private void FadeSlot(float alpha, float time, Ease ease)
        {
            var imgChild = FadePanel.GetComponentsInChildren<Image>();

            foreach (var child in imgChild)
            {
                child.DOKill();
                child.DOFade(alpha, time).SetEase(ease).SetUpdate(true);
            }

            var textChild = FadePanel.GetComponentsInChildren<Text>();

            foreach (var child in textChild)
            {
                child.DOKill();
                child.DOFade(alpha, time).SetEase(ease).SetUpdate(true);
            }
        }

        /// <summary>
        /// Days are folded into hours and nothing is zero-padded. For example, 1 day 2 h 5 min 7 s
        /// gives "26:5:7", 3 min 0 s gives "3:0", and 42 s gives "42".
        /// </summary>
        private string TimerFormat(TimeSpan span)
        {
            var sb = new StringBuilder();
            int hours = span.Days * 24 + span.Hours;
            if (hours > 0)
            {
                sb.Append(hours);
                sb.Append(':');
            }

            if (span.Minutes > 0 || hours > 0)
            {
                sb.Append(span.Minutes);
                sb.Append(':');
            }

            sb.Append(span.Seconds);

            return sb.ToString();
        }

        /// <summary>
        /// The sale addon is updated first. Hiding the ingredient list also restores the info view,
        /// and selectTemplate must be set before the reads below.
        /// </summary>
        void SetItem(ShopTemplate template)
        {
            panelShopItem.panelShop.SalesAddon.UpdateShopItemSale(template);

            panelShopItemIngredients.Hide();
            selectTemplate = template;

            #region  Analytics

            MyAnalytics.ResourceView(template);

            #endregion

            imgIcon.sprite = selectTemplate.GetIcon();
            textName.text = selectTemplate.GetName();
            textDesc.text = selectTemplate.GetItemDescription();

            int count = selectTemplate.GetCount();

            // A count of 1 hides the badge; any other count shows it, for example "x5".
            if (count == 1)
            {
                imgCount.gameObject.SetActive(false);
            }
            else
            {
                imgCount.gameObject.SetActive(true);
                textCount.text = "x" + count.ToString();
            }
        }

        /// <summary>
        /// Swaps the info view for the ingredient list of the shown template.
        /// </summary>
        public void ShowInfo()
        {
            panelInfo.SetActive(false);
            panelShopItemIngredients.SetTemplate(selectTemplate);
        }
    }
}
