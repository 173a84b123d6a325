/// <summary>
/// Collections the player completes in the world: the Nasatoceratops eggs, counted as their
/// resource objects are gathered up.
/// </summary>
public class CollectingController
{
    public class Collection
    {
        public string resourceName;
        public int currentCount;
        public int maxCount;

        public bool IsComplete()
        {
            return currentCount >= maxCount;
        }
    }

    static CollectingController _instance;
    public static CollectingController instance
    {
        get { return _instance ?? (_instance = new CollectingController()); }
    }

    public Collection NasatoceratopsEgg = new Collection
    {
        resourceName = "Nasatoceratops_Egg",
        maxCount = 10,
        currentCount = ParseObjects.instance.Temp.NasatoceratopsEggCollectionCount
    };

    // Called when a resource object is gone; an egg adds to the collection.
    public void CheckCollection(UniqueObject obj)
    {
        ResourcesTemplate resource = ParseObjects.instance.resources.GetResource(obj.typeId);
        if (resource == null || resource.name != NasatoceratopsEgg.resourceName || NasatoceratopsEgg.IsComplete())
            return;
        NasatoceratopsEgg.currentCount++;
        SceneController.instance.panelInteraction.ShowCollection();
    }
}
