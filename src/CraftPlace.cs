using UnityEngine;

/// <summary>
/// A crafting station (Firecamp, Bonfire, Tannery, Smeltery, Sawmill); the craft screen opened here
/// lists the recipes made at this station.
/// </summary>
public class CraftPlace : MonoBehaviour
{
    public string type;

    public void Open()
    {
        SceneOption.instance.panelOption.ShowGroup(OptionTabs.Bag);
        SceneOption.instance.panelOption.ChangeToggle(1); // the craft tab of the bag group
        SceneOption.instance.panelCraft.SetCraftPlace(type);
    }
}
