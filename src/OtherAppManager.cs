using UnityEngine;

/// <summary>
/// Whether the menu offers the studio's other app.
/// </summary>
public class OtherAppManager : MonoBehaviour
{
    public static OtherAppManager instance;

    public bool enable;

    void Awake()
    {
        instance = this;
    }
}
