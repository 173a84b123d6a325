using UnityEngine;

/// <summary>
/// The called pet in the world: its object (null when no pet is out) and its controller. A called
/// pet appears beside the player, a removed one leaves; the ride button mounts and dismounts it.
/// </summary>
public class TameManager : MonoBehaviour
{
    [System.NonSerialized] public GameObject Pet;
    [System.NonSerialized] public PetController petController;
    /// <summary>
    /// Inactive pet body (controller, saddle point) that each called pet is made from; the model
    /// comes from Resources/prefab/NPC/name.
    /// </summary>
    public PetController petTemplate;

    void Awake()
    {
        Events.instance.AddListener<EventPetCall>(OnPetCall);
        Events.instance.AddListener<EventPetRemove>(OnPetRemove);
    }

    void OnDestroy()
    {
        Events.instance.RemoveListener<EventPetCall>(OnPetCall);
        Events.instance.RemoveListener<EventPetRemove>(OnPetRemove);
    }

    void OnPetCall(EventPetCall e)
    {
        OnPetRemove(null);
        petController = Instantiate(petTemplate);
        Pet = petController.gameObject;
        Pet.name = e.pet.template.name;
        GameObject model = Resources.Load<GameObject>("prefab/NPC/" + Pet.name);
        if (model != null)
        {
            Instantiate(model, Pet.transform);
        }
        petController.Warp();
        Pet.SetActive(true);
    }

    void OnPetRemove(EventPetRemove e)
    {
        if (Pet == null)
            return;
        if (MyPlayer.instance.pet.isRiding)
        {
            UserControlPerson.instance.SetUnRide(Pet);
        }
        Destroy(Pet);
        Pet = null;
        petController = null;
    }

    /// <summary>
    /// The ride button.
    /// </summary>
    public void RideClick()
    {
        if (Pet == null)
            return;
        if (MyPlayer.instance.pet.isRiding)
        {
            UserControlPerson.instance.SetUnRide(Pet);
        }
        else
        {
            UserControlPerson.instance.SetRide(Pet);
        }
    }
}
