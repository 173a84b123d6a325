/// <summary>
/// An item's slot attribute is read by member name; None, which is 0, is the default.
/// </summary>
public enum EquipedSlot
{
    None,
    LeftArm,
    RightArm,
    BothArm,
    Head,
    Head2,
    Body,
    HightLeg,
    BottomLeg,
    Quiver
}
