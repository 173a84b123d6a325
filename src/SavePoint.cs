using UnityEngine;

/// <summary>
/// A bed: choosing it (WorldEvents.SaveBedPosition with its position) makes it the player's respawn
/// point; the player wakes at spawnPoint beside it.
/// </summary>
public class SavePoint : MonoBehaviour
{
    public Transform spawnPoint;

    void Awake()
    {
        Events.instance.AddListener<EventSaveBedPosition>(OnSaveBed);
    }

    void OnDestroy()
    {
        Events.instance.RemoveListener<EventSaveBedPosition>(OnSaveBed);
    }

    void OnSaveBed(EventSaveBedPosition e)
    {
        if (e.position == transform.position)
        {
            MyPlayer.instance.SetBedPosition(spawnPoint.position, transform.position);
            GPGSLogin.UpdateAchivmentSetSavePoint();
        }
    }
}
