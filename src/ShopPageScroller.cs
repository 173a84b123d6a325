/*
 * Pages a list of shop offers across a fixed pool of slot cards and turns pages on horizontal
 * drags. SetItems stores the list and sets the page index to -1, so the next ShowPage call is not
 * skipped by its same-page check, even for page 0. ShowPage filters the offers, takes one page's
 * worth, and schedules a staggered timer per slot that either swaps the card's content or hides
 * it. All those timers live in one CompositeDisposable that is cleared on each page change. The
 * drag handlers set the scroll direction before calling NextPage or PrevPage, and ShowPage reads
 * that direction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ShopPageScroller : MonoBehaviour, IBeginDragHandler, IDragHandler
{
    /// <summary>
    /// Number of slot cards and offers per page; ShowPage indexes _slots up to this count, so it
    /// must not exceed the number of slots InitializePage created.
    /// </summary>
    public int ItemsToPage = 3;
    public Transform PageMarkersHolder;
    public GameObject SlotTemplate;
    public GameObject MarkerTemplate;
    public Sprite SelectedPageSprite;
    public Sprite NormalPageSprite;

    private List<Survival.Interface.Game.Shop.PanelShopSlotTemplate> _slots =
        new List<Survival.Interface.Game.Shop.PanelShopSlotTemplate>();

    private List<ShopTemplate> _slotItems = new List<ShopTemplate>();
    private List<GameObject> _pageMarker = new List<GameObject>();
    /// <summary>
    /// Starts at 0, so a ShowPage(0) before any SetItems returns at once.
    /// </summary>
    private int _currentPage = 0;
    private bool _isLastPage;
    public ShopItemType _itemType;
    private int _maxPage;
    /// <summary>
    /// Holds the staggered slot timers of the page being shown; clearing it cancels timers from an
    /// earlier switch that have not fired yet.
    /// </summary>
    private CompositeDisposable _disposable = new CompositeDisposable();
    /// <summary>
    /// Set only by OnDrag, so it keeps its default until the first swipe; it picks which loop and
    /// stagger order ShowPage uses.
    /// </summary>
    private ScrollDirection _scrollDirection;
    /// <summary>
    /// Becomes true once the current drag has turned a page, so one drag turns at most one page.
    /// </summary>
    private bool _swiped = false;
    private Vector2 _startDragPosition = Vector2.zero;

    private void Start()
    {
        InitializePage();
    }

    /// <summary>
    /// Creates slot cards from SlotTemplate until there are ItemsToPage, starting from the current
    /// count so a repeat call adds none. Each new card starts inactive and transparent. Every slot
    /// then records its resting position through StartPosition.
    /// </summary>
    public void InitializePage()
    {
        for (int i = _slots.Count; i < ItemsToPage; i++)
        {
            GameObject itemIconTemplate = Instantiate(SlotTemplate);
            RectTransform rectTransform = itemIconTemplate.GetComponent<RectTransform>();
            itemIconTemplate.SetActive(false);
            itemIconTemplate.name = "Item_" + i;
            rectTransform.SetParent(transform);
            itemIconTemplate.transform.localScale = Vector3.one;
            var item = itemIconTemplate.GetComponent<Survival.Interface.Game.Shop.PanelShopSlotTemplate>();
            item.FadeSlot(0, 0, Ease.Linear);
            _slots.Add(item);
        }

        foreach (var slot in _slots)
        {
            slot.StartPosition();
        }
    }

    public void SetItems(List<ShopTemplate> list, ShopItemType type)
    {
        if (_slotItems == list)
        {
            return;
        }

        _itemType = type;
        _slotItems = list;
        if (_slots.Count == 0)
        {
            InitializePage();
        }

        // -1 matches no page index, so the next ShowPage call always redraws.
        _currentPage = -1;
    }

    public void ShowPage(int page = 0)
    {
        if (_currentPage == page)
        {
            return;
        }

        // Cancels timers still pending from a previous switch so an older page's content cannot
        // land on these slots later.
        _disposable.Clear();
        _currentPage = page;
        // Hidden offers are left out before paging, so each offer is on one page only.
        var shown = _slotItems.FindAll(t => t.CanAddInOfferList());
        int length = shown.Count;

        // Example: 7 shown offers with ItemsToPage 3 on page 2 skips 6 and takes the last offer,
        // so slotFilled is 1 and slots 1 and 2 are hidden.
        var currentItems = shown.Skip(_currentPage * ItemsToPage).Take(ItemsToPage).ToList();

        int slotFilled = currentItems.Count;

        // A left swipe walks slots first to last, delaying slot i by i times 0.07 s; with 3 slots
        // the delays are 0, 0.07 and 0.14 s.
        if (_scrollDirection == ScrollDirection.Left)
        {
            for (int i = 0; i < ItemsToPage; i++)
            {
                var slot = _slots[i];

                if (i < slotFilled)
                {
                    // Activated at once so the delayed SwitchWithAnimation runs on an active
                    // object.
                    slot.gameObject.SetActive(true);

                    // Captured per iteration so each delayed callback keeps its own offer.
                    ShopTemplate item = currentItems[i];
                    // MainThreadIgnoreTimeScale keeps the stagger running when Time.timeScale is
                    // zero.
                    Observable
                        .Timer(TimeSpan.FromSeconds(i * 0.07f), Scheduler.MainThreadIgnoreTimeScale)
                        .Subscribe(x =>
                        {
                            slot.SwitchWithAnimation(item, GetComponent<RectTransform>(), _scrollDirection);
                        })
                        .AddTo(_disposable);
                }
                else
                {
                    Observable
                        .Timer(TimeSpan.FromSeconds(i * 0.07f), Scheduler.MainThreadIgnoreTimeScale)
                        .Subscribe(x =>
                        {
                            slot.HideAnimation(_scrollDirection);
                        })
                        .AddTo(_disposable);
                }
            }
        }
        else
        {
            // Otherwise the order reverses: with 3 slots, slot 2 starts at 0 s, slot 1 at 0.07 s
            // and slot 0 at 0.14 s.
            for (int i = ItemsToPage - 1; i >= 0; i--)
            {
                var slot = _slots[i];

                if (i < slotFilled)
                {
                    slot.gameObject.SetActive(true);

                    ShopTemplate item = currentItems[i];
                    Observable
                        .Timer(TimeSpan.FromSeconds((ItemsToPage - i - 1) * 0.07f), Scheduler.MainThreadIgnoreTimeScale)
                        .Subscribe(x =>
                        {
                            slot.SwitchWithAnimation(item, GetComponent<RectTransform>(), _scrollDirection);
                        })
                        .AddTo(_disposable);
                }
                else
                {
                    Observable
                        .Timer(TimeSpan.FromSeconds((ItemsToPage - i - 1) * 0.07f), Scheduler.MainThreadIgnoreTimeScale)
                        .Subscribe(x =>
                        {
                            slot.HideAnimation(_scrollDirection);
                        })
                        .AddTo(_disposable);
                }
            }
        }

        // For example, 7 shown offers at 3 per page gives 3 pages.
        _maxPage = Mathf.CeilToInt((float) length / ItemsToPage);
        // Last page when the next index reaches _maxPage; with 3 pages on page 2, 3 <= 3 is true.
        // With no shown offers _maxPage is 0 and page 0 counts as last.
        _isLastPage = _maxPage <= (_currentPage + 1);
        MyAnalytics.ViewPage(_itemType.ToString(), page.ToString());
        UpdatePageMarkers();
    }

    public void UpdateShopSlotTemplate()
    {
        foreach (var item in _slots)
        {
            item.CheckActive();
        }
    }

    /// <summary>
    /// Grows the marker pool to _maxPage, or hides markers past it; a single page hides them all.
    /// Markers are reused between calls, so each one visible is reset: the current page gets the
    /// selected sprite at 1.4 scale, the rest the normal sprite at scale 1.
    /// </summary>
    private void UpdatePageMarkers()
    {
        if (_maxPage > _pageMarker.Count)
        {
            for (int i = _pageMarker.Count; i < _maxPage; i++)
            {
                var marker = Instantiate(MarkerTemplate, PageMarkersHolder);
                marker.name = "PageMarker_" + i;
                _pageMarker.Add(marker);
            }
        }
        else
        {
            for (int i = _maxPage; i < _pageMarker.Count; i++)
            {
                _pageMarker[i].SetActive(false);
            }
        }

        if (_maxPage == 1)
        {
            foreach (var item in _pageMarker)
            {
                item.SetActive(false);
            }

            return;
        }

        for (int i = 0; i < _maxPage; i++)
        {
            _pageMarker[i].SetActive(true);
            if (i == _currentPage)
            {
                _pageMarker[i].GetComponent<Image>().sprite = SelectedPageSprite;
                _pageMarker[i].transform.localScale = Vector3.one * 1.4f;
            }
            else
            {
                _pageMarker[i].GetComponent<Image>().sprite = NormalPageSprite;
                _pageMarker[i].transform.localScale = Vector3.one;
            }
        }
    }

    private void DisableEmptySlots(int filled)
    {
        for (int i = 0; i < ItemsToPage; i++)
        {
            if (i < filled)
            {
                _slots[i].transform.GetChild(0).gameObject.SetActive(true);
            }
            else
            {
                _slots[i].transform.GetChild(0).gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Makes every slot transparent and hides the model view's parent; the page index is untouched,
    /// so ShowPage for the same page afterward returns early unless SetItems reset it.
    /// </summary>
    public void HidePage()
    {
        foreach (var item in _slots)
        {
            item.FadeSlot(0, 0, Ease.Linear);
            item.RawImageItem.transform.parent.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// _isLastPage comes from the last ShowPage call.
    /// </summary>
    public void NextPage()
    {
        if (_isLastPage)
        {
            return;
        }

        ShowPage(_currentPage + 1);
    }

    public void PrevPage()
    {
        if (_currentPage == 0)
        {
            return;
        }

        ShowPage(_currentPage - 1);
    }

    /// <summary>
    /// The swipe distance in OnDrag is measured from this point.
    /// </summary>
    public void OnBeginDrag(PointerEventData eventData)
    {
        _startDragPosition = eventData.position;
        _swiped = false;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (_swiped)
        {
            return;
        }

        // A move of more than 20 screen units counts as a swipe; moving left means the next page,
        // otherwise the previous one. The direction is stored before paging so ShowPage animates
        // to match.
        var distanceFromStart = Vector2.Distance(_startDragPosition, eventData.position);
        if (distanceFromStart > 20)
        {
            if (_startDragPosition.x > eventData.position.x)
            {
                _swiped = true;
                _scrollDirection = ScrollDirection.Left;
                NextPage();
            }
            else
            {
                _swiped = true;
                _scrollDirection = ScrollDirection.Right;
                PrevPage();
            }
        }
    }
}
