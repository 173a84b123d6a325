/*
 * Drives one shop card: fills it from a ShopTemplate, keeps its button and countdown in step with
 * saved purchases, handles a click by currency, and animates page changes. SetTemplate lays out
 * name, icon or 3D model, ribbons, bonus and price, then ends in CheckActive, which applies the
 * template's conduct rule. SetBtn toggles interactivity and fades the card to full or half alpha.
 * SwitchWithAnimation and HideAnimation slide content in or out and return the card to the resting
 * position StartPosition recorded. One disposable group holds the countdown interval, another the
 * delayed position reset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DG.Tweening;
using JetBrains.Annotations;
using Survival.Incendent;
using Survival.Interface.Game.Offer;
using Survival.Interface.Game.Sales;
using Survival.Save;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

namespace Survival.Interface.Game.Shop
{
    public class PanelShopSlotTemplate : MonoBehaviour
    {
        [NotNull] public PanelShopGold panelShop;

        public Button itemIconTemplateButton;
        public Text textCurrencyAdd;
        public Text textCost;
        public Image imgCost;
        public Image imgItem;
        public Image imgCurrency;
        public RawImage RawImageItem;
        public GameObject BonusRibbon;
        public Text BonusText;
        public Text TimerText;
        public Text FreeText;
        public Text DescriptionText;

        private ShopTemplate template;
        private Button thisBtn;

        /// <summary>
        /// Last value passed to SetBtn; SwitchWithAnimation reads it to decide whether to fade the
        /// card back to full alpha.
        /// </summary>
        private bool _isActive = true;

        /// <summary>
        /// One object per ribbon kind, indexed by the ribbon value minus one.
        /// </summary>
        public GameObject[] bestPurchase;

        public Sprite GroundBack, CloudsBack;
        public GameObject panelSnuck;

        /// <summary>
        /// Resting world position recorded by StartPosition; the slide animations return to it.
        /// </summary>
        private Vector3 _position = Vector3.zero;
        /// <summary>
        /// Holds the one-second countdown subscription. It is cleared before a new countdown starts
        /// and when the card takes a new template, so only its own interval updates TimerText.
        /// </summary>
        private CompositeDisposable _timerDispose = new CompositeDisposable();
        /// <summary>
        /// Holds the delayed position reset from HideAnimation; SwitchWithAnimation clears it so a
        /// pending reset cannot move the card mid-slide.
        /// </summary>
        private CompositeDisposable _disposable = new CompositeDisposable();

        /// <summary>
        /// Returns true and the first entry for cat when the active sale is a CategoryBonusSale
        /// with such an entry; if the sale is another kind or has no entry, it returns false with
        /// pars null.
        /// </summary>
        private bool CheckBonus(ShopCategory cat, out CategoryBonusSaleParams pars)
        {
            CategoryBonusSale bonusSale;
            if (
                CastHelper.Cast(SalesChecker.Instance.CurrentSale.ActiveSale,
                    out bonusSale))
            {
                var bonusSales = bonusSale.CategoriesSale.AsEnumerable()
                    .Where((q) => q.SaleCategory == cat); // Select all bonus sales for this category
                if (bonusSales.Any())
                {
                    pars = bonusSales.ToList()[0];
                    return true;
                }
            }

            pars = null;
            return false;
        }

        /// <summary>
        /// Cards are reused across pages, so every per-template part is reset before filling:
        /// ribbons, bonus ribbon, snuck panel and currency icon go back to defaults first. The
        /// price switch sets the button state, and the closing CheckActive can override it by
        /// conduct.
        /// </summary>
        public void SetTemplate(ShopTemplate newTemplate)
        {
            this.template = newTemplate;
            // A countdown left from the previous template must not run on for this one.
            _timerDispose.Clear();
            gameObject.SetActive(true);
            BonusRibbon.SetActive(false);
            SetView(newTemplate);
            textCurrencyAdd.text = this.template.properties.name;
            imgCurrency.gameObject.SetActive(true);
            panelSnuck.gameObject.SetActive(false);
            Array.ForEach(bestPurchase, r => { r.SetActive(false); });
            // None skips the lookup; other values pick entry ribbon minus one.
            if (newTemplate.ribbon != RibbonType.None)
            {
                bestPurchase[(int) (newTemplate.ribbon - 1)].SetActive(true);
            }

            switch (newTemplate.type)
            {
                case ShopItemType.GOLD:
                    imgCurrency.sprite = MyLoad.GetIcon(Currency.GOLD);
                    SetTimerActive(false);
                    CategoryBonusSaleParams pars;
                    if (CheckBonus(ShopCategory.GOLD, out pars))
                    {
                        BonusRibbon.SetActive(true);
                        // Extra amount from the sale coefficient, rounded down: coefficient 1.25
                        // on 30 gold gives 7.5, shown as +7.
                        BonusText.text = "+" + Mathf.FloorToInt(
                                             (pars.SaleQuantityCoef - 1f) * newTemplate.money[0].amount);
                    }

                    break;
                case ShopItemType.SAPPHIRE:
                    imgCurrency.sprite = MyLoad.GetIcon(Currency.SAPPHIRE);
                    SetTimerActive(false);
                    if (CheckBonus(ShopCategory.SAPPHIRE, out pars))
                    {
                        BonusRibbon.SetActive(true);
                        BonusText.text = "+" + Mathf.FloorToInt(
                                             (pars.SaleQuantityCoef - 1f) * newTemplate.money[0].amount);
                    }

                    break;
                case ShopItemType.SPECIAL:
                    textCurrencyAdd.text = Localization.GetText(template.properties.name);
                    imgCurrency.gameObject.SetActive(false);
                    SetTimerActive(false);
                    break;
            }

            // Price display by currency; a value not listed here throws.
            switch (template.currency)
            {
                case Currency.GOLD:
                    SetBtn(true, true);
                    imgCost.gameObject.SetActive(true);
                    textCost.text = template.cost.ToString();
                    imgCost.sprite = MyLoad.GetIcon(Currency.GOLD);
                    break;
                case Currency.SAPPHIRE:
                    SetBtn(true, true);
                    imgCost.gameObject.SetActive(true);
                    textCost.text = template.cost.ToString();
                    imgCost.sprite = MyLoad.GetIcon(Currency.SAPPHIRE);
                    break;
                case Currency.REAL:
                    imgCost.gameObject.SetActive(false);
                    // Store prices show only once the product is initialized; otherwise the card
                    // shows a not-working text and a disabled button.
                    if (MyIAP.instance.GetProductIsInit(template.name))
                    {
                        textCost.text = MyIAP.instance.GetLocalizedPriceString(template.name);
                        SetBtn(true, true);
                    }
                    else
                    {
                        textCost.text = Localization.GetText("#ShopNotWork");
                        SetBtn(false, true);
                    }

                    break;
                case Currency.ADS:
                    imgCost.gameObject.SetActive(true);
                    imgCost.sprite = MyLoad.GetIcon(Currency.ADS);
                    if (template.currency == Currency.ADS)
                    {
                        textCost.text = Localization.GetText("#Free");
                        SetBtn(true, true);
                    }

                    break;
                case Currency.ANCILLARY:
                    break;
                case Currency.SNUCK:
                    panelSnuck.gameObject.SetActive(true);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // The description's parent is hidden when the text is empty, so no blank box shows.
            if (template.properties.text != string.Empty)
            {
                DescriptionText.text = Localization.GetText(template.properties.text);
                DescriptionText.transform.parent.gameObject.SetActive(true);
            }
            else
            {
                DescriptionText.transform.parent.gameObject.SetActive(false);
            }

            CheckActive();
        }

        private bool _isInit = false;

        private void Start()
        {
            // StartPosition may have added the element already, on the frame the card was shown.
            if (_layoutElement == null)
                _layoutElement = gameObject.AddComponent<LayoutElement>();
        }

        private LayoutElement _layoutElement;

        /// <summary>
        /// Forces a horizontal layout pass and stores the card's world position as its resting
        /// point, then sets ignoreLayout so the layout group stops moving the card and the slide
        /// tweens can offset it. The position is written back after the flag is set so the card
        /// stays where layout placed it.
        /// </summary>
        public void StartPosition()
        {
            if (_layoutElement == null)
                _layoutElement = gameObject.AddComponent<LayoutElement>();
            _layoutElement.CalculateLayoutInputHorizontal();
            _position = transform.position;
            _layoutElement.ignoreLayout = true;
            transform.position = _position;
        }

        /// <summary>
        /// ART shows the sprite icon and hides the image if there is none; MODEL turns on the
        /// render view with a cloud or ground backdrop and builds or reuses the 3D model.
        /// </summary>
        private void SetView(ShopTemplate newTemplate)
        {
            TypeView type = newTemplate.properties.view;
            switch (type)
            {
                case TypeView.ART:
                    RawImageItem.transform.parent.gameObject.SetActive(false);
                    RawImageItem.gameObject.SetActive(false);
                    // Reads the template field, which SetTemplate assigns before calling SetView.
                    imgItem.sprite = template.GetShopIcon();
                    imgItem.gameObject.SetActive(imgItem.sprite != null);
                    break;
                case TypeView.MODEL:

                    imgItem.gameObject.SetActive(false);
                    RawImageItem.transform.parent.gameObject.SetActive(true);
                    var imageParent = RawImageItem.transform.parent.GetComponent<Image>();
                    if (newTemplate.name == "dino_pteranodon")
                    {
                        imageParent.sprite = CloudsBack;
                    }
                    else
                    {
                        imageParent.sprite = GroundBack;
                    }

                    RawImageItem.gameObject.SetActive(true);
                    CreateModel(newTemplate);
                    break;
            }
        }

        private PetUIModel _animalGameObject;

        /// <summary>
        /// Reuses a model from the panel's shared NpcPrefabs list when its template name matches;
        /// otherwise loads a prefab from Resources by icon name plus "Shop", creates it with the
        /// list count as its index and adds it to the list for later cards. If no prefab is found
        /// nothing is shown and _animalGameObject keeps its old value.
        /// </summary>
        private void CreateModel(ShopTemplate newTemplate)
        {
            List<PetUIModel> avatars = SceneOption.instance.panelShop.NpcPrefabs;

            PetUIModel result = avatars.Find(delegate(PetUIModel x)
            {
                return x.Template.name == newTemplate.name;
            });

            if (result != null)
            {
                _animalGameObject = result;
                result.Show(RawImageItem);
            }
            else
            {
                GameObject prefab =
                    Resources.Load<GameObject>("prefab/NPC_UI/" + newTemplate.properties.icon + "Shop");
                if (prefab != null)
                {
                    var dino = new PetUIModel();
                    dino.Create(newTemplate, prefab, SceneOption.instance.panelShop.NpcPrefabs.Count);
                    dino.Show(RawImageItem);
                    _animalGameObject = dino;
                    SceneOption.instance.panelShop.NpcPrefabs.Add(dino);
                }
            }
        }

        /// <summary>
        /// Re-applies the template's conduct rule against the saved purchase with the same name;
        /// does nothing until a template is set.
        /// </summary>
        public void CheckActive()
        {
            if (template == null)
                return;

            PurchaseTemplate purchase =
                ParseObjects.instance.PurchasesSave.Items.FirstOrDefault(itm => itm.name == template.name);

            switch (template.conduct)
            {
                case Conduct.STATIC:
                    break;

                // A TIMER offer is locked for template.time minutes after its last purchase.
                // Example: time 60, bought 20 minutes ago: the lock has 40 minutes left, so the
                // button is disabled and a one-second interval counts down.
                case Conduct.TIMER:
                    Debug.Log(purchase);
                    if (purchase == null)
                    {
                        SetBtn(true, true);
                        SetTimerActive(false);
                        return;
                    }

                    // Network UTC time is used for the comparison, not the device clock.
                    DateTime now = MyNetworkTime.Instance.GetTimeUTC();
                    if (purchase.dateTime.AddMinutes(template.time) > now)
                    {
                        SetBtn(false, true);
                        SetTimerActive(true);
                        // Cleared first so only one interval updates the timer.
                        _timerDispose.Clear();
                        Observable
                            .Interval(TimeSpan.FromSeconds(1), Scheduler.MainThreadIgnoreTimeScale)
                            .Subscribe(x => { UpdateTimer(purchase); })
                            .AddTo(_timerDispose);
                    }
                    else
                    {
                        SetBtn(true, true);
                        SetTimerActive(false);
                    }

                    break;

                // Hides the whole card when the player already holds any of its items.
                case Conduct.INVENTORY:
                    gameObject.SetActive(!HasItem());
                    SetTimerActive(false);
                    break;
                case Conduct.DINO:
                    // If any listed pet is tamed, the card shows purchased and its button cannot
                    // be clicked.
                    if (HasDino())
                    {
                        textCost.text = Localization.instance.getTextByKey("#Purchased");
                        itemIconTemplateButton.interactable = false;
                    }
                    else
                    {
                        gameObject.SetActive(true);
                    }

                    SetTimerActive(false);
                    break;
                case Conduct.PURCHASED:
                    if (template.IsSpeсialActive())
                    {
                        textCost.text = Localization.instance.getTextByKey("#Purchased");
                        itemIconTemplateButton.interactable = false;
                    }

                    break;
                default:
                    SetTimerActive(false);
                    break;
            }
        }

        /// <summary>
        /// Visibility is switched on the timer's parent; also refreshes FreeText from a key built
        /// from the template type, so template must be set before this is called.
        /// </summary>
        private void SetTimerActive(bool active)
        {
            TimerText.gameObject.SetActive(true);
            TimerText.transform.parent.gameObject.SetActive(active);
            FreeText.text = Localization.GetText("#Free" + template.type);
        }

        private bool HasDino()
        {
            foreach (ShopTemplateActionsPet petItem in template.pet)
            {
                if (MyPlayer.instance.petCollection.isTame(petItem.name))
                {
                    return true;
                }
            }

            return false;
        }

        private bool HasItem()
        {
            foreach (ShopTemplateActionsItems itemItem in template.items)
            {
                if (MyPlayer.instance.items.GetItemWithName(itemItem.name) != null)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Recomputes the remaining time on each tick; with under one second left it stops the
        /// interval and reruns CheckActive, which then finds the lock over and enables the button.
        /// </summary>
        private void UpdateTimer(PurchaseTemplate purchaseTemplate)
        {
            DateTime purchaseTime = purchaseTemplate.dateTime.AddMinutes(template.time);
            DateTime now = MyNetworkTime.Instance.GetTimeUTC();
            TimeSpan result = purchaseTime - now;
            if (result.TotalSeconds < 1)
            {
                _timerDispose.Clear();
                CheckActive();
                return;
            }

            TimerText.text = TimerFormat(result);
        }

        /// <summary>
        /// Hours include whole days, leading zero parts are dropped and no field is zero-padded.
        /// Example: 1 day 2 h 5 min 9 s gives 26:5:9; 42 s alone gives 42.
        /// </summary>
        private string TimerFormat(TimeSpan span)
        {
            var str = new StringBuilder();
            int hours = span.Days * 24 + span.Hours;
            if (hours > 0)
            {
                str.Append(hours);
                str.Append(':');
            }

            if (span.Minutes > 0 || hours > 0)
            {
                str.Append(span.Minutes);
                str.Append(':');
            }

            str.Append(span.Seconds);
            return str.ToString();
        }

        public void Hide()
        {
            imgItem.sprite = null;
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Stores the selected template on the shop panel, then pays by currency. With too little
        /// gold or sapphire it switches the shop to that currency's tab and returns. Otherwise the
        /// reward passes through the essence bonus check, the cost is deducted, and the reward
        /// panel shows what CheckForBonus returned.
        /// </summary>
        public void ClickItem()
        {
            SceneOption.instance.panelShop.SelectedShopTemplate = template;
            switch (template.currency)
            {
                case Currency.GOLD:

                    if (Balance.golds < template.cost)
                    {
                        SceneOption.instance.panelShop.SetSelectType(ShopItemType.GOLD);
                        return;
                    }

                    ShopTemplate tempTemplate1 = EssencesBonusManager.Instance.CheckForBonus(
                        template.items,
                        template.money,
                        template.pet,
                        EssenceSourceEnum.shop
                    );
                    Balance.golds -= template.cost;
                    RewardPanel.Instance.Show(tempTemplate1.items, tempTemplate1.money, tempTemplate1.pet,
                        Currency.GOLD, new ActionEntityWhereFromShop());
                    MyAnalytics.BuyInapp(template.name);
                    break;
                case Currency.SAPPHIRE:
                    if (Balance.crystalEgg < template.cost)
                    {
                        SceneOption.instance.panelShop.SetSelectType(ShopItemType.SAPPHIRE);
                        return;
                    }

                    ShopTemplate tempTemplate = EssencesBonusManager.Instance.CheckForBonus(
                        template.items,
                        template.money,
                        template.pet,
                        EssenceSourceEnum.shop
                    );

                    Balance.crystalEgg -= template.cost;
                    MyAnalytics.BuyInapp(template.name);
                    RewardPanel.Instance.Show(tempTemplate.items, tempTemplate.money, tempTemplate.pet, Currency.SAPPHIRE,
                        new ActionEntityWhereFromShop());
                    break;
                case Currency.REAL:
                    if (panelShop != null && template != null)
                    {
                        panelShop.BuyItem(template);
                    }

                    break;
                case Currency.ADS:
                    // A shown rewarded video saves the purchase and reruns CheckActive, which
                    // starts the cooldown for TIMER offers; a video that does not show is reported
                    // instead. The return means ad clicks never reach the select analytics below.
                    if (MyAppodeal.showRewardedVideo("Free_" + template.name, "shop"))
                    {
                        SceneOption.instance.panelShop.AdsCategory = "Bank";
                        SceneOption.instance.panelShop.ShopCategory = string.Empty;
                        SceneController.instance.panelInteraction.UpdateIndicator();
                        SavePurchases.AddPurchase(template);
                        CheckActive();
                    }
                    else
                    {
                        WorldEvents.VideoNotLoad("Free_" + template.name);
                    }

                    return;
                case Currency.ANCILLARY:
                    break;
            }

            // Reached after gold, sapphire, real-money and ancillary clicks, but not when the gold
            // or sapphire balance was too low.
            if (template.type == ShopItemType.SPECIAL)
            {
                MyAnalytics.SelectOffer(template.name);
            }
            else
            {
                MyAnalytics.SelectInapp(template.name);
            }
        }

        /// <summary>
        /// Caches the Button on this object on first use. For TIMER offers the timer's parent is
        /// shown or hidden along with the enabled state. With animation, enabled fades to alpha 1
        /// and disabled to 0.5 over 0.3 s.
        /// </summary>
        public void SetBtn(bool value, bool animation = true)
        {
            if (thisBtn == null)
            {
                thisBtn = GetComponent<Button>();
            }

            if (thisBtn != null)
            {
                thisBtn.interactable = value;
            }

            if (template != null && template.conduct == Conduct.TIMER)
            {
                TimerText.transform.parent.gameObject.SetActive(value);
            }

            _isActive = value;
            if (animation)
            {
                if (value)
                    FadeSlot(1f, 0.3f, Ease.Linear);
                else
                {
                    FadeSlot(.5f, .3f, Ease.Linear);
                }
            }
        }

        /// <summary>
        /// Kills running tweens on every child Image and Text before starting new fades so
        /// overlapping calls do not compete; SetUpdate(true) runs the fades on unscaled time.
        /// </summary>
        public void FadeSlot(float alpha, float time, Ease ease)
        {
            var images = transform.GetComponentsInChildren<Image>();

            foreach (Image imageInChild in images)
            {
                imageInChild.DOKill();
                imageInChild.DOFade(alpha, time).SetEase(ease).SetUpdate(true);
            }

            var texts = transform.GetComponentsInChildren<Text>();

            foreach (Text textInChild in texts)
            {
                textInChild.DOKill();
                textInChild.DOFade(alpha, time).SetEase(ease).SetUpdate(true);
            }
        }

        /// <summary>
        /// Records the resting position on first use, then fades out and slides 80 units toward the
        /// swipe side over 0.15 s. On completion it snaps back to rest, tweens in from the opposite
        /// side with an elastic ease, loads the new template, and fades back in only if it left the
        /// card enabled. Example: a left swipe uses offset -80, moving x to x-80, then tweening
        /// from x+80 to x.
        /// </summary>
        public void SwitchWithAnimation(ShopTemplate newTemplate, RectTransform parentTransform,
            ScrollDirection direction)
        {
            if (!_isInit)
            {
                StartPosition();
                _isInit = true;
            }

            _disposable.Clear();
            FadeSlot(0, 0.15f, Ease.Linear);
            float offset = direction != ScrollDirection.Left ? 80 : -80;
            transform.DOMoveX(transform.position.x + offset, 0.15f).SetEase(Ease.InSine).SetUpdate(true)
                .OnComplete(() =>
                {
                    transform.position = _position;
                    transform.DOMoveX(transform.position.x - offset, 0.3f).SetEase(Ease.OutElastic, 4f, 1f).From()
                        .SetUpdate(true);
                    SetTemplate(newTemplate);
                    if (_isActive)
                    {
                        FadeSlot(1f, 0.3f, Ease.Linear);
                    }
                });

        }


        /// <summary>
        /// Fades out over 0.1 s and disables the button without the alpha animation; the model view
        /// goes off at once, and half a second later the card returns to its resting position. The
        /// card itself stays active.
        /// </summary>
        public void HideAnimation(ScrollDirection direction)
        {
            if (!_isInit)
            {
                StartPosition();
                _isInit = true;
            }

            FadeSlot(0, 0.1f, Ease.Linear);
            SetBtn(false, false);
            _disposable.Clear();
            Observable
                .Timer(TimeSpan.FromSeconds(0.5), Scheduler.MainThreadIgnoreTimeScale)
                .Subscribe((x) => { transform.position = _position; })
                .AddTo(_disposable);
            RawImageItem.gameObject.SetActive(false);
        }
    }
}
