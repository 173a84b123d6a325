using UnityEngine;

/// <summary>
/// The in-game controls (joystick and action buttons), hidden while the menu is open.
/// </summary>
public class PanelController : MonoBehaviour
{
    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
