using System.Collections.Generic;

/// <summary>
/// Items and money given at once, e.g. for a gather or a kill.
/// </summary>
public class RouletteAwards
{
    public List<ShopTemplateActionsMoney> moneys { get; set; }
    public List<ShopTemplateActionsItems> items { get; set; }

    public RouletteAwards()
    {
        moneys = new List<ShopTemplateActionsMoney>();
        items = new List<ShopTemplateActionsItems>();
    }

    public void AddAward(RouletteAwards award)
    {
        moneys.AddRange(award.moneys);
        items.AddRange(award.items);
    }
}
