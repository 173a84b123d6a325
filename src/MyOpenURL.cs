/*
 * Opens fixed web pages in the device's browser through Application.OpenURL: the store review
 * page, then the studio's community, social and video pages. Each method opens one page.
 */
using UnityEngine;

public static class MyOpenURL
{
    public static void OpenUrlReview()
    {
        Application.OpenURL("https://store.example/island-game/reviews");
    }

    public static void OpenUrlVKontakte()
    {
        Application.OpenURL("https://community.example/island-game");
    }

    public static void OpenUrlFacebook()
    {
        Application.OpenURL("http://social.example/studio-page");
    }

    public static void OpenUrlYoutube()
    {
        Application.OpenURL("https://video.example/channel/studio-channel");
    }
}
