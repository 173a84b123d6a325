/// <summary>
/// The rewards of the HP, food and pet HP videos: the bar is filled up.
/// </summary>
public class SlidersController
{
    static SlidersController _instance;

    public static SlidersController Instance
    {
        get { return _instance ?? (_instance = new SlidersController()); }
    }

    public void RewardVideoAddHp()
    {
        MyPlayer.instance.AddHP("Rewarded_Video", MyPlayer.instance.stats.GetStatValue(StatEnum.MAX_HP));
    }

    public void RewardVideoAddFood()
    {
        MyPlayer.instance.AddFood(MyPlayer.instance.stats.GetStatValue(StatEnum.MAX_FOOD));
    }

    public void RewardVideoAddDinoHp()
    {
        var pet = MyPlayer.instance.pet;
        if (pet.IsInit)
            pet.AddHP(pet.template.stats.max_hp);
    }
}
