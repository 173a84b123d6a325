using UnityEngine;

/// <summary>
/// A flying arrow: leaves the bow's arrow point, hits the first collider ahead and harms it if it is
/// an animal, then goes back to the pool (inactive).
/// </summary>
public class Bullet : MonoBehaviour
{
    public float speed = 40f;
    public float lifeTime = 3f;

    string _itemName;
    float _damage;
    float _timer;

    public void StartMove(Transform from, string itemName)
    {
        _itemName = itemName;
        // The bow and arrow stats are read before the arrow leaves the quiver.
        _damage = MyPlayer.instance.GetShootingWeaponStat(StatEnum.ATTACK);
        _timer = lifeTime;
        transform.position = from.position;
        transform.rotation = from.rotation;
        gameObject.SetActive(true);
    }

    void Update()
    {
        float step = speed * Time.deltaTime;
        RaycastHit hit;
        if (Physics.Raycast(new Ray(transform.position, transform.forward), out hit, step, Physics.DefaultRaycastLayers, QueryTriggerInteraction.Ignore)
            && !hit.collider.CompareTag("Player"))
        {
            MyPlayer.instance.Attack(hit.transform, _damage, _itemName);
            gameObject.SetActive(false);
            return;
        }
        transform.position += transform.forward * step;
        _timer -= Time.deltaTime;
        if (_timer <= 0)
        {
            gameObject.SetActive(false);
        }
    }
}
