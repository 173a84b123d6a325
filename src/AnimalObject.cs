/// <summary>
/// An animal in the world; its typeId is the NPC template id, and it leaves when killed.
/// </summary>
public class AnimalObject : UniqueObject
{
    void Awake()
    {
        Events.instance.AddListener<EventAnimalDespawn>(OnDespawn);
    }

    void OnDestroy()
    {
        Events.instance.RemoveListener<EventAnimalDespawn>(OnDespawn);
    }

    void OnDespawn(EventAnimalDespawn e)
    {
        if (e.objectUniqueId == uniqueId)
        {
            gameObject.SetActive(false);
        }
    }
}
