using UnityEngine;

/// <summary>
/// The egg roulette window.
/// </summary>
public class PanelRoulette : MonoBehaviour
{
    public void Show(int currency)
    {
        gameObject.SetActive(true);
    }
}
