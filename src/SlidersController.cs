using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The HUD's bars: the player's HP, food and oxygen and, while a pet is out, the pet's HP. The
/// rewards of the bars' "+" videos fill them up.
/// </summary>
public class SlidersController : MonoBehaviour
{
    public static SlidersController Instance;

    public Slider sliderHP;
    public Slider sliderFood;
    public Slider sliderOxygen;
    public Slider sliderDinoHP;

    // The player's constructor raises the updates too, so the bars read the player on the next
    // frame, not inside the event.
    bool changed = true;

    void Awake()
    {
        Instance = this;
        Events.instance.AddListener<EventUpdateVitals>(OnChange);
        Events.instance.AddListener<EventPetCall>(OnChange);
        Events.instance.AddListener<EventPetRemove>(OnChange);
    }

    void OnDestroy()
    {
        Events.instance.RemoveListener<EventUpdateVitals>(OnChange);
        Events.instance.RemoveListener<EventPetCall>(OnChange);
        Events.instance.RemoveListener<EventPetRemove>(OnChange);
    }

    void OnChange(GameEvent e)
    {
        changed = true;
    }

    void Update()
    {
        if (!changed)
            return;
        changed = false;
        var player = MyPlayer.instance;
        SetBar(sliderHP, player.stats.GetStatValue(StatEnum.HP), player.stats.GetStatValue(StatEnum.MAX_HP));
        SetBar(sliderFood, player.stats.GetStatValue(StatEnum.FOOD), player.stats.GetStatValue(StatEnum.MAX_FOOD));
        SetBar(sliderOxygen, player.stats.GetStatValue(StatEnum.OXYGEN), player.stats.GetStatValue(StatEnum.MAX_OXYGEN));
        sliderDinoHP.gameObject.SetActive(player.pet.IsInit);
        if (player.pet.IsInit)
            SetBar(sliderDinoHP, player.petCollection.GetHP(player.pet.template.name), player.pet.template.stats.max_hp);
    }

    static void SetBar(Slider slider, float value, float max)
    {
        slider.maxValue = max;
        slider.value = value;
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
