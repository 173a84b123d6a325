/*
 * Shows a share window that pauses the game, loads a promo image and fills its text with the
 * player's day count. The share button sends a localized subject and a message with the day count,
 * game name and URL to the Android share intent, adding the image if it loaded, and then closes
 * the window. Init must be called to subscribe to EventShowShare, and OnDestroy unsubscribes. A
 * second path takes a screenshot through the save manager's coroutine and shares that texture
 * instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelShare : MonoBehaviour
{
    public Text Main;

    /// <summary>
    /// Set only in Show and read again by Buttonshare, so Show must run before the share button is
    /// used.
    /// </summary>
    private ushort DaysCount;

    public string GameName;
    public string GameUrl;

    private Texture2D shareTexture;

    public void Init()
    {
        Events.instance.AddListener<EventShowShare>(ShowShareListener);
    }

    private void OnDestroy()
    {
        Events.instance.RemoveListener<EventShowShare>(ShowShareListener);
    }

    private void ShowShareListener(EventShowShare res)
    {
        Show();
    }

    public void Show()
    {
        MApplication.pause = true;
        // Resources.Load returns null when no asset exists at this path, which sends Buttonshare
        // to the text-only share call.
        shareTexture = Resources.Load<Texture2D>("Image/PromoArt");

        DaysCount = (ushort) MyPlayer.instance.statistic.daysCount;

        Main.text = string.Format(Localization.GetText("#ShareMainText"), DaysCount);

        gameObject.SetActive(true);
    }

    public void Buttonshare()
    {
        WorldEvents.EventStartLoading();
        MyAppodeal.SetShow(true);

        var subject = Localization.GetText("#Share");

        var message =
            string.Format(Localization.GetText("#SharePostText"), DaysCount, GameName);
        message += "\n" + GameUrl;

        // The two StartShareIntent overloads differ only in whether an image is attached.
        if (shareTexture == null)
        {
            AndroidSocialGate.StartShareIntent(subject, message, string.Empty);
        }
        else
        {
            AndroidSocialGate.StartShareIntent(subject, message, shareTexture, string.Empty);
        }

        // The window closes right after the intent is started; the share result is not awaited.
        CloseWindow();
    }

    public void CloseWindow()
    {
        MApplication.pause = false;
        gameObject.SetActive(false);
        // Dropping this reference before UnloadUnusedAssets lets the promo texture be unloaded,
        // because this field no longer holds it.
        shareTexture = null;
        Resources.UnloadUnusedAssets();
    }

    public void StartShareScreenShot()
    {
        MenuSound.TakeScreenshot();
        // The coroutine is started on the save manager's component rather than this one, and it
        // hands the captured texture to ShareScreenShot.
        SceneIsland.instance.saveManager.StartCoroutine(
            SceneIsland.instance.saveManager.TakeScreanShot(ShareScreenShot, 1));
    }

    public void ShareScreenShot(Texture2D tex)
    {
        var subject = Localization.GetText("#Share");

        var message = Localization.GetText("#DinoShareScreenShot");

        message += "\n" + GameUrl;

        // A null screenshot still shares the text and URL, without an image.
        if (tex == null)
        {
            AndroidSocialGate.StartShareIntent(subject, message, string.Empty);
        }
        else
        {
            AndroidSocialGate.StartShareIntent(subject, message, tex, string.Empty);
        }
    }

    private void OnShareIntentListener(bool result, string appName)
    {
        Debug.Log(result + " " + appName);
    }
}
