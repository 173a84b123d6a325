using Survival.Interface.Game.Craft;
using Survival.Interface.Game.Settings;
using Survival.Interface.Game.Shop;
using UnityEngine;

/// <summary>
/// Root of the in-game option screens (inventory, craft, pets, map, shop, settings) and of the
/// news and share windows; it sets those panels up once at start.
/// </summary>
public class SceneOption : MonoBehaviour
{
    public static SceneOption instance;

    public PanelShop panelShop;
    public PanelCraft panelCraft;
    public PanelPet panelPet;
    public PanelOption panelOption;
    public PanelMap panelMap;
    public PanelSettings panelSettings;
    public PanelShare panelShare;
    public PanelNews panelNews;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        panelShop.shopGold.Init();
        panelShop.SalesAddon.Init();
        panelSettings.Init();
        panelShare.Init();
        panelNews.Initialize();
    }
}
