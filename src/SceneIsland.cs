using UnityEngine;

/// <summary>
/// Root of the island scene: the region being played and the scene objects the game reaches
/// through it.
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
    }
}
