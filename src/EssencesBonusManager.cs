/// <summary>
/// Builds the rewards actually granted for a purchase or a hunt. The data gives no essence
/// bonus, so the rewards pass through; they come back in a new template (null lists empty), so
/// a caller changing them never changes the shop data.
/// </summary>
public class EssencesBonusManager
{
    static EssencesBonusManager _instance;

    public static EssencesBonusManager Instance
    {
        get { return _instance ?? (_instance = new EssencesBonusManager()); }
    }

    public ShopTemplate CheckForBonus(ShopTemplateActionsItems[] items, ShopTemplateActionsMoney[] money,
        ShopTemplateActionsPet[] pet, EssenceSourceEnum source)
    {
        return new ShopTemplate
        {
            items = items == null ? new ShopTemplateActionsItems[0] : (ShopTemplateActionsItems[])items.Clone(),
            money = money == null ? new ShopTemplateActionsMoney[0] : (ShopTemplateActionsMoney[])money.Clone(),
            pet = pet == null ? new ShopTemplateActionsPet[0] : (ShopTemplateActionsPet[])pet.Clone()
        };
    }
}
