/*
 * Awake stores this root in instance, giving access to panelRoulette.
 */
using UnityEngine;

public class SceneRoulette : MonoBehaviour
{
    public static SceneRoulette instance;

    public PanelRoulette panelRoulette;

    void Awake()
    {
        instance = this;
    }
}
