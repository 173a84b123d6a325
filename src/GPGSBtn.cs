/// <summary>
/// Hides its game object on the AMAZON target market. Otherwise it subscribes GPGSLoginListener to
/// EventGPGSLogin for as long as the object lives.
/// </summary>
public class GPGSBtn : UnityEngine.MonoBehaviour
{
    private void Awake()
    {
        if (BuildSettings.Market == TargetMarket.AMAZON) SetActive(false);
        else Events.instance.AddListener<EventGPGSLogin>(GPGSLoginListener);
    }

    private void OnDestroy()
    {
        Events.instance.RemoveListener<EventGPGSLogin>(GPGSLoginListener);
    }

    private void GPGSLoginListener(EventGPGSLogin arg)
    {
    }

    private void SetInteractable(bool value)
    {
        var btn = GetComponent<UnityEngine.UI.Button>();
        if (btn != null) btn.interactable = value;
    }

    private void SetActive(bool value)
    {
        gameObject.SetActive(value);
    }
}
