using UnityEngine;

/// <summary>
/// An animal in the world; its typeId is the NPC template id, and it leaves when killed. Once hit
/// it fights back: while the player is within reach it strikes every NPC_ATTACK_DELAY seconds
/// with its template's attack, and calms down when the player is dead or out of reach.
/// </summary>
public class AnimalObject : UniqueObject
{
    public float reach = 3f;

    bool angry;
    float nextStrike;

    void Awake()
    {
        Events.instance.AddListener<EventAnimalDespawn>(OnDespawn);
        Events.instance.AddListener<EventAttackUniqueObject>(OnAttacked);
    }

    void OnDestroy()
    {
        Events.instance.RemoveListener<EventAnimalDespawn>(OnDespawn);
        Events.instance.RemoveListener<EventAttackUniqueObject>(OnAttacked);
    }

    void OnDespawn(EventAnimalDespawn e)
    {
        if (e.objectUniqueId == uniqueId)
        {
            gameObject.SetActive(false);
        }
    }

    void OnAttacked(EventAttackUniqueObject e)
    {
        if (e.obj != this || angry)
            return;
        angry = true;
        nextStrike = Time.time + ParseObjects.instance.defaultValue.NPC_ATTACK_DELAY;
    }

    void Update()
    {
        if (!angry)
            return;
        var player = MyPlayer.instance;
        if (player.stats.GetStatValue(StatEnum.HP) <= 0 || Vector3.Distance(transform.position, UserControlPerson.instance.position) > reach)
        {
            angry = false;
            return;
        }
        if (Time.time < nextStrike)
            return;
        nextStrike = Time.time + ParseObjects.instance.defaultValue.NPC_ATTACK_DELAY;
        player.PlayerAttacked(this, ParseObjects.instance.npcs.GetTemplate(typeId).stats.attack);
    }
}
