using UnityEngine;

/// <summary>
/// Root of the island scene: the region being played and the scene objects the game reaches
/// through it. Dropped items, loaded drop boxes and buildings are put into the world here.
/// </summary>
public class SceneIsland : MonoBehaviour
{
    public static SceneIsland instance;

    public string Region = "Island_1";
    public SceneTemplate CurrentScene;
    public SaveManager saveManager;
    public ThirdPersonCameraController cameraController;
    public Transform player;
    public Transform groundPlane;
    public ThirdPersonCharacter thirdPersonCharacter;
    public PlayerAutoTarget playerAutoTarget;
    public TameManager tameManager;
    public AverageFPS averageFPS;

    void Awake()
    {
        instance = this;
        CurrentScene = ParseObjects.instance.scenes.GetScene(Region);
        Events.instance.AddListener<EventPlayerDropItem>(PlayerDropItem);
        Events.instance.AddListener<EventDropBoxSpawn>(DropboxController.Spawn);
        Events.instance.AddListener<EventBuildingSpawn>(BuildBlock.Spawn);
    }

    void OnDestroy()
    {
        Events.instance.RemoveListener<EventPlayerDropItem>(PlayerDropItem);
        Events.instance.RemoveListener<EventDropBoxSpawn>(DropboxController.Spawn);
        Events.instance.RemoveListener<EventBuildingSpawn>(BuildBlock.Spawn);
    }

    // Dropped items lie in a new drop box at the player's feet.
    void PlayerDropItem(EventPlayerDropItem e)
    {
        var boxs = MyPlayer.instance.dropBox.boxs;
        int id = 1;
        while (boxs.ContainsKey(id))
            id++;
        boxs[id] = new DropBox { position = player.position, items = e.items };
        DropboxController.Spawn(new EventDropBoxSpawn { id = id, box = boxs[id] });
    }
}
