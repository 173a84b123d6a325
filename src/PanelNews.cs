/*
 * Builds a scrolling list of news rows from a text asset and shows the selected item in one of two
 * info panels that swap with a slide. It also animates the whole panel in and out. Initialize must
 * run before the first OnEnable, because it fills _panels and _currentNews, which ActivateChilds
 * and SelectSlot read. GetChild creates rows on demand and keeps them for reuse. ActivateChilds
 * refreshes them once per enable, guarded by _isInit, which OnDisable clears. Update selects the
 * first row once while _isShown is false.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class PanelNews : MonoBehaviour
{
    /// <summary>
    /// Overwritten by Initialize from the template's height; ActivateChilds multiplies it by the
    /// row count to size the content.
    /// </summary>
    public float TemplateHight;

    private bool _isInit = false;
    private List<News> _localNews;

    [HideInInspector]
    public GameObject NewsIndicator;

    public bool _isShown;
    public RectTransform PanelContentRectTransform;
    public RectTransform PanelTemplateRectTransform;

    public PanelNewsInfo NewsInfo;
    public PanelNewsInfo NewsInfoSecond;

    public RectTransform TransformToScale;

    private List<PanelNewsTemplate> _childObject = new List<PanelNewsTemplate>();
    /// <summary>
    /// -1 means no row is selected; OnEnable and SelectSlot both check it.
    /// </summary>
    private int _selectSlot = -1;
    private PanelNewsInfo[] _panels;
    /// <summary>
    /// _currentPanel is the info panel holding the selected news and _toMovePanel the one sliding
    /// out; both stay -1 until SwitchPanel first runs.
    /// </summary>
    private int _currentPanel;
    private int _toMovePanel;
    private int ShelfLife;
    private List<News> _currentNews = new List<News>();
    public bool InfoAnimationComplete = true;

    private string _link;
    private float _alpha;

    public void Initialize()
    {
        TemplateHight = PanelTemplateRectTransform.sizeDelta.y;
        _panels = new PanelNewsInfo[2];
        _panels[0] = NewsInfo;
        _panels[1] = NewsInfoSecond;
        _currentPanel = -1;
        _toMovePanel = -1;
        // The news shipped in Resources; a dated one stays on the list for ShelfLife days.
        var localFile = NewsCollection.LoadFromTextAsset("News/news");
        _localNews = localFile.news;
        ShelfLife = localFile.shelfLife;
        _currentNews = _localNews.FindAll(news => news.OnShelf(ShelfLife));
    }

    void OnEnable()
    {
        ActivateChilds();
        // SelectSlot always runs SwitchPanel when it sets _selectSlot, so _currentPanel is a valid
        // index here.
        if (_selectSlot >= 0)
        {
            _panels[_currentPanel].UpdateInfo(_childObject[_selectSlot].News);
        }
    }

    void OnDisable()
    {
        _isInit = false;
    }

    private void Update()
    {
        // Within this class _isShown is only ever set to true, so this selects a row once; with no
        // rows it still sets the flag.
        if (!_isShown)
        {
            var firstRow = _childObject.FirstOrDefault();
            if (firstRow != null)
            {
                firstRow.Select();
            }
            _isShown = true;
        }
    }

    public void UpdateNotLoockedIndicator()
    {
    }

    public void Show()
    {
        gameObject.SetActive(true);
        _alpha = GetComponent<Image>().color.a;
        // From() makes each tween start at a quarter scale or zero alpha and run back to the
        // current value. SetUpdate(true) runs them on unscaled time, so they play even while
        // Time.timeScale is 0.
        TransformToScale.DOScale(Vector3.one / 4, 1f).From().SetUpdate(true).SetEase(Ease.OutExpo).Play();
        foreach (var image in GetComponentsInChildren<Image>())
        {
            image.DOFade(0f, 1f).From().SetUpdate(true).Play().SetEase(Ease.OutExpo);
        }
        foreach (var text in GetComponentsInChildren<Text>())
        {
            text.DOFade(0f, 1f).From().SetUpdate(true).Play().SetEase(Ease.OutExpo);
        }
    }

    public void Hide()
    {
        // After shrinking to zero, the panel is disabled and its scale is restored to one so the
        // next Show starts from full size. The root Canvas is then passed to CanvasSwitcher.
        TransformToScale.DOScale(Vector3.zero, 0.4f).SetUpdate(true).SetEase(Ease.OutSine).Play().OnComplete(() =>
        {
            gameObject.SetActive(false);
            TransformToScale.localScale = Vector3.one;
            CanvasSwitcher.SwitchOffCanvas(transform.root.GetComponent<Canvas>());
        });
    }

    public void SelectSlot(int id)
    {
        // Re-selecting the current row does nothing, so no slide replays.
        if (id == _selectSlot)
            return;
        if (_selectSlot >= 0)
        {
            _childObject[_selectSlot].UnselectAnimation();
        }
        _selectSlot = id;
        // The panels are flipped before the news is written, so the content goes into the panel
        // that slides in.
        SwitchPanel();
        _panels[_currentPanel].UpdateInfo(_childObject[id].News);
        _link = _childObject[id].News.Link;
        ShowNewsAnimation();
        UpdateNotLoockedIndicator();
    }

    public void OnButtonClick()
    {
        Application.OpenURL(_link);
    }

    void ActivateChilds()
    {
        if (_isInit)
            return;

        _isInit = true;

        var count = _currentNews.Count;

        // Content height is rows times template height; for example, 5 rows of 120 gives 600.
        PanelContentRectTransform.sizeDelta = new Vector2(PanelContentRectTransform.sizeDelta.x, TemplateHight * count);

        for (var i = 0; i < count; i++)
        {
            var child = GetChild(i);
            child.SetNews(i, _currentNews[i]);
            child.LoadImage();
            child.UpdateName();
        }
    }

    PanelNewsTemplate GetChild(int i)
    {
        // Instantiates template copies under the content until index i exists; rows are added to
        // _childObject and reused on later calls.
        while (i >= _childObject.Count)
        {
            var rtGo = Instantiate(PanelTemplateRectTransform.gameObject);
            var o = rtGo.GetComponent<RectTransform>();
            rtGo.SetActive(true);
            rtGo.name = "Item_" + i;
            o.SetParent(PanelContentRectTransform);
            rtGo.transform.localScale = Vector3.one;
            var child = rtGo.GetComponent<PanelNewsTemplate>();
            _childObject.Add(child);
        }

        return _childObject[i];
    }

    public void OnVKBtnClick()
    {
        Application.OpenURL(@"https://community.example/island-game");
    }

    public void OnFBBtnClick()
    {
        Application.OpenURL(@"http://social.example/studio-page");
    }

    public void OnYouTubeBtnClick()
    {
        Application.OpenURL(@"https://video.example/channel/studio-channel");
    }

    /// <summary>
    /// Alternates between 0 and 1; starting from -1, the first call picks 1 as current and 0 as the
    /// panel to move out.
    /// </summary>
    private void SwitchPanel()
    {
        if (_currentPanel == 1)
        {
            _currentPanel = 0;
            _toMovePanel = 1;
        }
        else
        {
            _currentPanel = 1;
            _toMovePanel = 0;
        }
    }

    private void ShowNewsAnimation()
    {
        // Before the list has been shown, the outgoing panel is simply hidden, with no slide.
        if (!_isShown)
        {
            _panels[_toMovePanel].gameObject.SetActive(false);
            return;
        }
        InfoAnimationComplete = false;
        _panels[_currentPanel].gameObject.SetActive(true);
        _panels[_toMovePanel].gameObject.SetActive(true);
        // The incoming panel starts one panel height above and slides to 0, while the outgoing one
        // slides from 0 down by the same height, both over one second. DOKill first stops any
        // slide still running.
        var height = _panels[_currentPanel].GetComponent<RectTransform>().rect.height;
        _panels[_currentPanel].GetComponent<RectTransform>().DOKill();
        _panels[_currentPanel].GetComponent<RectTransform>().anchoredPosition = new Vector2(0, height);
        _panels[_currentPanel].GetComponent<RectTransform>().DOAnchorPosY(0, 1f).SetUpdate(true).SetEase(Ease.InOutExpo).Play();

        _panels[_toMovePanel].GetComponent<RectTransform>().DOKill();
        _panels[_toMovePanel].GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        _panels[_toMovePanel].GetComponent<RectTransform>().DOAnchorPosY(_panels[_toMovePanel].GetComponent<RectTransform>().anchoredPosition.y - height, 1f).SetUpdate(true).SetEase(Ease.InOutExpo).Play().OnComplete
            (
            () =>
            {
                // The callback reads the panel indices when it runs. It hides the outgoing panel,
                // moves it onto the incoming one's position and sets InfoAnimationComplete back to
                // true.
                _panels[_toMovePanel].gameObject.SetActive(false);
                _panels[_toMovePanel].transform.position = _panels[_currentPanel].transform.position;
                InfoAnimationComplete = true;
            }
            );
    }

}
