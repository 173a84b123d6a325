/*
 * Awake stores this menu root in instance and initializes its panelMenu.
 */
using Survival.Interface.Menu;
using UnityEngine;

public class SceneMenu : MonoBehaviour
{
    public static SceneMenu instance;

    public PanelMenu panelMenu;

    void Awake()
    {
        instance = this;
        panelMenu.Init();
    }
}
