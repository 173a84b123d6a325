using UnityEngine;

/// <summary>
/// The egg roulette window.
/// </summary>
public class PanelRoulette : MonoBehaviour
{
    /// <summary>
    /// 0 spins for gold, 1 for crystals.
    /// </summary>
    public int currency;

    public void Show(int currency)
    {
        this.currency = currency;
        gameObject.SetActive(true);
    }
}
