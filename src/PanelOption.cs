using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The option screen: a row of tab toggles (in one ToggleGroup, each showing its page) over the
/// pages.
/// </summary>
public class PanelOption : MonoBehaviour
{
    public Toggle[] toggles = new Toggle[0];
    /// <summary>
    /// The toggle index of each OptionTabs value.
    /// </summary>
    public int[] tabToggles = new int[0];
    public GameObject TogglesMenu;
    public PlaceHeader PlaceHeader;
    public GameObject ShopIndicator;

    public void ShowGroup(OptionTabs tab)
    {
        gameObject.SetActive(true);
        ChangeToggle(tabToggles[(int)tab]);
    }

    public void ChangeToggle(int index)
    {
        toggles[index].isOn = true;
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}
