/// <summary>
/// Kind of an item or of the tool a resource needs; armor and weapon kinds are listed in the
/// items file's global properties.
/// </summary>
public enum WeaponType
{
    None,
    Hand,
    Axe,
    Pickaxe,
    Weapon,
    Armor,
    Food,
    Egg,
    Building
}
