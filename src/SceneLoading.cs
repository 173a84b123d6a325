using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Moves the game between regions. The island scene stays; each region's world is a scene of its
/// own over it.
/// </summary>
public class SceneLoading : MonoBehaviour
{
    public enum spawnMode { GATE }

    public static SceneLoading instance;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Saves the game, brings in the region and loads its files, with the player at its spawn
    /// point, and saves again there.
    /// </summary>
    public void LoadScene(string name, spawnMode mode)
    {
        var save = SceneIsland.instance.saveManager;
        save.SaveData();
        SetRegion(name);
        save.LoadSceneData();
        MyPlayer.instance.Load(true);
        if (mode == spawnMode.GATE)
            UserControlPerson.instance.SetPosition(GetSpawnPoint.GetPoint(), Quaternion.Euler(GetSpawnPoint.GetRotation()));
        save.SaveData();
    }

    /// <summary>
    /// A new game starts on Island_1.
    /// </summary>
    public void LoadSceneNewGame()
    {
        SceneIsland.instance.saveManager.NewGame();
        SceneMenu.instance.panelMenu.StartGame();
    }

    /// <summary>
    /// Loads the current region's additional scenes made for the quality level in force.
    /// </summary>
    public void LoadAdditiveScene()
    {
        // A scene with no additional_scene element reads as null.
        foreach (var scene in SceneIsland.instance.CurrentScene.additional_scene ?? new AdditionalScene[0])
        {
            SceneManager.UnloadSceneAsync(scene.name);
            scene.ConvertQualityLevels();
            if (scene.ContainQualityLevel(QualitySettings.GetQualityLevel()))
                SceneManager.LoadScene(scene.name, LoadSceneMode.Additive);
        }
    }

    public void SetRegion(string name)
    {
        SceneManager.UnloadSceneAsync(SceneIsland.instance.Region);
        SceneIsland.instance.Region = name;
        SceneIsland.instance.CurrentScene = ParseObjects.instance.scenes.GetScene(name);
        SceneManager.LoadScene(name, LoadSceneMode.Additive);
    }
}
