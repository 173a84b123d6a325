using UnityEngine;

/// <summary>
/// The underwater screen: the blue tint while the camera is below the water line, and the diving
/// HUD while the player is under water.
/// </summary>
public class UnderwaterPanel : MonoBehaviour
{
    public GameObject effect;
    public GameObject panel;

    public void SetUnderwaterEffect(bool value)
    {
        effect.SetActive(value);
    }

    public void Show()
    {
        panel.SetActive(true);
    }

    public void Hide()
    {
        panel.SetActive(false);
    }
}
