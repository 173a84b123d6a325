using UnityEngine;

/// <summary>
/// Shown when the player dies. What the player carries is left in a drop box where they fell: on
/// EASY the items not equipped, on HARD everything. Resurrect brings the player back at the bed.
/// </summary>
public class PanelDeath : MonoBehaviour
{
    public GameObject panel;

    void Awake()
    {
        Events.instance.AddListener<EventPlayerDie>(OnPlayerDie);
    }

    void OnDestroy()
    {
        Events.instance.RemoveListener<EventPlayerDie>(OnPlayerDie);
    }

    /// <summary>
    /// A game saved while dead loads on this panel; what fell stays where it fell. A new game and an
    /// alive game's load close it, and the player stands.
    /// </summary>
    public void Show(bool dead)
    {
        UserControlPerson.instance.m_Character.SetDeathAnim(dead ? 1f : 0f);
        panel.SetActive(dead);
    }

    // A death while the panel is already up is not taken again.
    void OnPlayerDie(EventPlayerDie e)
    {
        if (panel.activeSelf)
            return;
        var player = MyPlayer.instance;
        player.diePosition = UserControlPerson.instance.position;
        player.dieRegion = SceneIsland.instance.Region;
        if (player.difficult.difficult == Difficult.HARD)
        {
            player.DropAll();
        }
        else
        {
            player.DropNotEqip();
            player.DeleteNotEqip();
        }
        panel.SetActive(true);
    }

    public void BtnResurrectClick()
    {
        panel.SetActive(false);
        MyPlayer.instance.Resurrect();
        SceneIsland.instance.saveManager.SetPlayerOnBedPosition();
    }
}
