using Survival.Save;

/// <summary>
/// Holds the game's data: the collections read from Resources (each loaded on first use, shop and
/// recipes again after ClearShop/ClearRecipes) and the save data that the save manager loads from
/// disk and writes back. A save-data property is never null: setting null puts a fresh default.
/// </summary>
public class ParseObjects
{
    static ParseObjects _instance;
    public static ParseObjects instance { get { return _instance ?? (_instance = new ParseObjects()); } }

    ItemCollection _items;
    RecipeCollection _recipes;
    NPCCollection _npcs;
    ResourcesCollection _resources;
    ShopCollection _shop;
    DefaultCollection _defaultValue;
    SceneCollection _scenes;

    public ItemCollection items { get { return _items ?? (_items = ItemCollection.LoadFromTextAsset("data/items")); } }
    public RecipeCollection recipes { get { return _recipes ?? (_recipes = RecipeCollection.LoadFromTextAsset("data/recipes")); } }
    public NPCCollection npcs { get { return _npcs ?? (_npcs = NPCCollection.LoadFromTextAsset("data/npcs")); } }
    public ResourcesCollection resources { get { return _resources ?? (_resources = ResourcesCollection.LoadFromTextAsset("data/resources")); } }
    /// <summary>
    /// The shop's data file is Resources/data/shop.xml.
    /// </summary>
    public ShopCollection shop { get { return _shop ?? (_shop = ShopCollection.LoadFromTextAsset("data/shop")); } }
    public DefaultCollection defaultValue { get { return _defaultValue ?? (_defaultValue = DefaultCollection.LoadFromTextAsset("data/default")); } }
    public SceneCollection scenes { get { return _scenes ?? (_scenes = SceneCollection.LoadFromTextAsset("data/scenes")); } }

    public void ClearShop()
    {
        _shop = null;
    }

    public void ClearRecipes()
    {
        _recipes = null;
    }

    SavePlayerStatistic _playerStatistic = new SavePlayerStatistic();
    SaveTemp _temp = Or<SaveTemp>(null);
    SavePlayerPosition _playerPosition = new SavePlayerPosition();
    SaveItems _itemsSave = new SaveItems();
    SaveStats _stats = new SaveStats();
    SavePurchases _purchasesSave = new SavePurchases();
    SaveDespawnedResources _despawnedResources = new SaveDespawnedResources();
    SaveChest _chests = new SaveChest();
    SaveBuildings _buildings = new SaveBuildings();
    PetsData _pets = new PetsData();
    PetResurrectionTimersCollection _timerResPetCollection = new PetResurrectionTimersCollection();
    Survival.Interface.Game.Sales.UserSale _currentUserSale = new Survival.Interface.Game.Sales.UserSale();

    public SavePlayerStatistic PlayerStatistic { get { return _playerStatistic; } set { _playerStatistic = Or(value); } }
    /// <summary>
    /// A temp file written before any pet existed has no player_pet; it gets an empty one.
    /// </summary>
    public SaveTemp Temp { get { return _temp; } set { _temp = Or(value); } }
    public SavePlayerPosition PlayerPosition { get { return _playerPosition; } set { _playerPosition = Or(value); } }
    public SaveItems ItemsSave { get { return _itemsSave; } set { _itemsSave = Or(value); } }
    public SaveStats Stats { get { return _stats; } set { _stats = Or(value); } }
    public SavePurchases PurchasesSave { get { return _purchasesSave; } set { _purchasesSave = Or(value); } }
    public SaveDespawnedResources DespawnedResources { get { return _despawnedResources; } set { _despawnedResources = Or(value); } }
    public SaveChest Chests { get { return _chests; } set { _chests = Or(value); } }
    public SaveBuildings Buildings { get { return _buildings; } set { _buildings = Or(value); } }
    public PetsData Pets { get { return _pets; } set { _pets = Or(value); } }
    public PetResurrectionTimersCollection TimerResPetCollection { get { return _timerResPetCollection; } set { _timerResPetCollection = Or(value); } }
    public Survival.Interface.Game.Sales.UserSale CurrentUserSale { get { return _currentUserSale; } set { _currentUserSale = Or(value); } }

    static T Or<T>(T value) where T : class, new()
    {
        var result = value ?? new T();
        var temp = result as SaveTemp;
        if (temp != null && temp.PlayerPet == null)
            temp.PlayerPet = new SavePlayerPet();
        return result;
    }

    /// <summary>
    /// Reads the collections again from Resources (shop, defaults and test flags on first use).
    /// </summary>
    public void LoadCollections()
    {
        _items = null;
        _recipes = null;
        _npcs = null;
        _resources = null;
        _scenes = null;
        MyDebug.Log(string.Format("Data: {0} items, {1} recipes, {2} NPCs, {3} resources, {4} scenes",
            items.Items.Length, recipes.Recipes.Length, npcs.NPCs.Length, resources.Resources.Length, scenes.Scenes.Length));
    }
}
