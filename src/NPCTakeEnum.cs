/// <summary>
/// Where a player short of tame items is sent to get them.
/// </summary>
public enum NPCTakeEnum
{
    crystal_gacha,
    gold_gacha,
    offers,
    egg_laying
}
