/*
 * Awake stores this root in instance, giving access to panelRateUs.
 */
using UnityEngine;

public class SceneOther : MonoBehaviour
{
    public static SceneOther instance;

    public PanelRateUs panelRateUs;

    void Awake()
    {
        instance = this;
    }
}
