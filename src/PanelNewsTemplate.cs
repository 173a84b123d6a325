using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A row of the news list (a clone of the template row) showing a news item's name and picture;
/// pressing it selects the news, which PanelNews then shows in an info panel.
/// </summary>
public class PanelNewsTemplate : MonoBehaviour
{
    public Text textName;
    public Image imgIcon;
    /// <summary>
    /// The highlight shown while this row is selected.
    /// </summary>
    public GameObject selected;
    public PanelNews panelNews;

    public News News { get; private set; }

    private int _id;

    private void Awake()
    {
        GetComponent<Button>().onClick.AddListener(Select);
    }

    public void SetNews(int id, News news)
    {
        _id = id;
        News = news;
    }

    public void LoadImage()
    {
        imgIcon.sprite = Resources.Load<Sprite>(News.image);
    }

    public void UpdateName()
    {
        textName.text = NewsLocalization.GetText(News.name);
    }

    public void Select()
    {
        selected.SetActive(true);
        panelNews.SelectSlot(_id);
    }

    public void UnselectAnimation()
    {
        selected.SetActive(false);
    }
}
