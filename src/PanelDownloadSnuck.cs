/*
 * Panel that offers to install the external reward app: Show and Hide toggle its GameObject, and
 * OpenURL opens the app's store page.
 */
using UnityEngine;

public class PanelDownloadSnuck : MonoBehaviour
{   // Панель предложения скачать SNUCK
    public void Show()
    {
        gameObject.SetActive(true);
    }
    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void OpenURL()
    {
        string URL = "https://play.google.com/store/apps/details?id=com.unicorn.rewardminer";
        Application.OpenURL(URL);
    }
}
