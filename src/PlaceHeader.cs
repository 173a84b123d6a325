using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The header shown over the craft screen in place of the category tabs while a crafting station
/// is open: the station's icon and name.
/// </summary>
public class PlaceHeader : MonoBehaviour
{
    public Image imgPlace;
    public Text textPlace;

    public void Show(string place)
    {
        imgPlace.sprite = Resources.Load<Sprite>("icon/" + place);
        textPlace.text = Localization.GetText("#" + place);
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
