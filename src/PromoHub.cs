using UnityEngine;

/// <summary>
/// The promotion banner shown with the main menu.
/// </summary>
public class PromoHub : MonoBehaviour
{
    static PromoHub instance;

    void Awake()
    {
        instance = this;
    }

    public static void Show()
    {
        instance.gameObject.SetActive(true);
    }

    public static void Hide()
    {
        instance.gameObject.SetActive(false);
    }
}
