/// <summary>
/// The player's sound effects; each plays through MySound, which prints it.
/// </summary>
public class PlayerSound
{
    static PlayerSound _instance;
    public static PlayerSound instance
    {
        // Created on first access and reused after that.
        get { return _instance ?? (_instance = new PlayerSound()); }
    }

    /// <summary>
    /// The only sound kept as a field; every other effect builds a new MySound per call.
    /// </summary>
    public MySound sndSwimDown = new MySound("SwimDown");

    static void Play(string name)
    {
        new MySound(name).play();
    }

    public static void EatItem() { Play("EatItem"); }
    public static void EatingDino() { Play("EatingDino"); }
    public static void GetDamage() { Play("GetDamage"); }
    public static void SetBuilding() { Play("SetBuilding"); }
    public static void PlayerDeath() { Play("PlayerDeath"); }
    public static void PlayerResourcesTake() { Play("PlayerResourcesTake"); }
    /// <summary>
    /// Weapon sounds append the WeaponType's enum name to the key: a type named X plays
    /// PlayerResourcesAction_X.
    /// </summary>
    public static void PlayerResourcesAction(WeaponType type) { Play("PlayerResourcesAction_" + type); }
    public static void PlayerAttackAnimal() { Play("PlayerAttackAnimal"); }
    public static void PlayerAttackBow() { Play("PlayerAttackBow"); }
    public static void EquipItem(WeaponType type) { Play("EquipItem_" + type); }
    /// <summary>
    /// Mounting and dismounting play different sounds.
    /// </summary>
    public static void SetRide(bool ride) { Play(ride ? "Ride" : "Dismount"); }
    public static void CraftItem() { Play("CraftItem"); }
    public static void BuyItem() { Play("BuyItem"); }
}
