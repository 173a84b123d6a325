/// <summary>
/// The quick-eat choice: the food stack the player eats from.
/// </summary>
public class PanelFood
{
    static PanelFood _instance;
    public static PanelFood instance
    {
        get { return _instance ?? (_instance = new PanelFood()); }
    }

    PlayerItemsTemplate currentFood;

    // A stack that has left the inventory gives way to another stack of the same food.
    public PlayerItemsTemplate CurrentFood
    {
        get
        {
            if (currentFood != null && !MyPlayer.instance.items.Items.Contains(currentFood))
                currentFood = MyPlayer.instance.items.GetItemWithName(currentFood.itemInfo.itemName);
            return currentFood;
        }
    }

    public void SetCurrentFoodByName(string itemName)
    {
        currentFood = MyPlayer.instance.items.GetItemWithName(itemName);
    }

    public string GetCurrentFoodName()
    {
        return CurrentFood == null ? string.Empty : CurrentFood.itemInfo.itemName;
    }
}
