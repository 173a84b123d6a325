using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One of the news panel's two info panels: the selected news item's name, picture and text.
/// </summary>
public class PanelNewsInfo : MonoBehaviour
{
    public Text textName;
    public Image imgIcon;
    public Text textInfo;

    public void UpdateInfo(News news)
    {
        textName.text = NewsLocalization.GetText(news.name);
        imgIcon.sprite = Resources.Load<Sprite>(news.image);
        textInfo.text = NewsLocalization.GetText(news.text);
    }
}
