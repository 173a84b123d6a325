using UnityEngine;

/// <summary>
/// Asks the player to rate the game; its Rate button opens the store review page.
/// </summary>
public class PanelRateUs : MonoBehaviour
{
    public GameObject btnLater;

    /// <summary>
    /// Opened by the game itself (auto) it offers Later; opened from the menu it does not.
    /// </summary>
    public void ShowPanel(bool auto)
    {
        btnLater.SetActive(auto);
        gameObject.SetActive(true);
    }
}
