using UnityEngine;

/// <summary>
/// Root of the game HUD. Once the UI is up it raises EventUILoaded, which opens the main menu.
/// </summary>
public class SceneController : MonoBehaviour
{
    public static SceneController instance;

    public PanelInteraction panelInteraction;
    public PanelController panelController;
    public UnderwaterPanel UnderwaterPanel;
    public TutorialController tutorialObject;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        Events.instance.Raise(new EventUILoaded());
    }
}
