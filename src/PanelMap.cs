using UnityEngine;

public class PanelMap : MonoBehaviour
{
    /// <summary>
    /// Set when the egg map is bought, so the map page opens on it the first time.
    /// </summary>
    public bool EggFirstTime;
}
