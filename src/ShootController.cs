/*
 * Singleton that drives the local player's bow shots in two animation-timed steps. ShootStart
 * checks that a shooting weapon and a quiver item are equipped, takes a pooled projectile named
 * after the quiver item, and caches its Bullet component in bulletObj and bulletCmp. It then sets
 * isShoot and shows the matching arrow model in the hand. ShootEvent does nothing unless
 * ShootStart succeeded. It launches the cached bullet from arrowPointT, updates shooting
 * durability and removes one quiver item. When the stack had a count of 1, it re-equips a
 * same-named item if GetItemWithName finds one.
 */
using UnityEngine;

public class ShootController : MonoBehaviour
{
    // Singleton
    private static ShootController _instance;
    /// <summary>
    /// Resolved with FindObjectOfType on first access and then cached; returns null while no
    /// ShootController exists in the scene.
    /// </summary>
    public static ShootController instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<ShootController>();
            }

            return _instance;
        }
    }

    public Transform arrowPointF;
    public Transform arrowPointT;
    public Transform[] arrowsF;
    public Transform[] arrowsT;

    /// <summary>
    /// Picks the hand arrow model whose GameObject name equals the equipped quiver item's name, or
    /// null when no model name matches.
    /// </summary>
    Transform arrowPlayer
    {
        get
        {
            PlayerItemsTemplate template = MyPlayer.instance.items.GetItemInSlot(EquipedSlot.Quiver);
            foreach (Transform t in arrowsT)
            {
                if (t.name.CompareTo(template.itemInfo.itemName) == 0)
                {
                    return t;
                }
            }
            return null;
        }
    }
    Transform arrowPoint
    {
        get
        {
            return arrowPointT;
        }
    }

    private GameObject bulletObj;
    private Bullet bulletCmp;

    public bool isShoot = false;

    public bool CanAttack()
    {
        // Without a shooting weapon, attacks need no ammunition, so a melee attack is always
        // allowed.
        if (!MyPlayer.instance.items.ShootingWeaponIsEqiped())
        {
            return true;
        }

        PlayerItemsTemplate template = MyPlayer.instance.items.GetItemInSlot(EquipedSlot.Quiver);
        if (template == null)
        {
            return false;
        }

        return MyPlayer.instance.items.GetItemCountByTemplateId(template.itemInfo.itemId) > 0;
    }

    public void ShootStart()
    {
        if (isShoot)
            return;

        if (!MyPlayer.instance.items.ShootingWeaponIsEqiped())
        {
            return;
        }

        PlayerItemsTemplate template = MyPlayer.instance.items.GetItemInSlot(EquipedSlot.Quiver);
        if (template == null)
        {
            return;
        }

        bulletObj = PullObjects.Get(template.itemInfo.itemName);
        if (bulletObj == null)
        {
            return;
        }

        bulletCmp = bulletObj.GetComponent<Bullet>();
        if (bulletCmp == null)
        {
            return;
        }

        isShoot = true;
        arrowPlayer.gameObject.SetActive(true);
    }
    public void ShootEvent()
    {
        if (!isShoot)
            return;

        PlayerSound.PlayerAttackBow();

        MyPlayer.instance.statistic.AddShoot();

        PlayerItemsTemplate template = MyPlayer.instance.items.GetItemInSlot(EquipedSlot.Quiver);
        string name = template.itemInfo.itemName;

        isShoot = false;
        arrowPlayer.gameObject.SetActive(false);
        bulletCmp.StartMove(arrowPoint, name);

        MyPlayer.instance.UpdateDurabilityShoot();
        MyPlayer.instance.DeleteItem(template.itemInfo.itemName, 1);
        if (template.itemCount == 1)
        {
            // Последняя стрела, все выстрелили
            template = MyPlayer.instance.items.GetItemWithName(name);
            if (template != null)
            {
                MyPlayer.instance.EquipItem(template, true);
            }
        }
    }
}
