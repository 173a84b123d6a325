using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Root of the game HUD. Once the UI is up it raises EventUILoaded, which opens the main menu.
/// A system message shows in textSystemMsg for a few seconds.
/// </summary>
public class SceneController : MonoBehaviour
{
    public static SceneController instance;

    public PanelInteraction panelInteraction;
    public PanelController panelController;
    public UnderwaterPanel UnderwaterPanel;
    public TutorialController tutorialObject;
    public Text textSystemMsg;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        Events.instance.Raise(new EventUILoaded());
    }

    void OnEnable()
    {
        Events.instance.AddListener<EventSystemMsg>(SystemMsg);
    }

    void OnDisable()
    {
        Events.instance.RemoveListener<EventSystemMsg>(SystemMsg);
    }

    void SystemMsg(EventSystemMsg e)
    {
        textSystemMsg.text = e.msg;
        textSystemMsg.gameObject.SetActive(true);
        CancelInvoke("HideSystemMsg");
        Invoke("HideSystemMsg", 3f);
    }

    void HideSystemMsg()
    {
        textSystemMsg.gameObject.SetActive(false);
    }
}
