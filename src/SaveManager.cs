using System;
using System.Collections;
using Survival.Save;
using UnityEngine;

/// <summary>
/// Starts, saves and loads the game in the current slot (SaveController keeps the slots apart)
/// and moves the player to the start point or the bed.
/// </summary>
public class SaveManager : MonoBehaviour
{
    /// <summary>
    /// Seconds played and not yet added to the statistics.
    /// </summary>
    float playTime;

    /// <summary>
    /// Seconds played since the last save and since the last save of the trash data.
    /// </summary>
    float saveTime, trashTime;

    /// <summary>
    /// The slot last played is the current one after a restart, with its game loaded behind the
    /// menu.
    /// </summary>
    void Start()
    {
        SaveLoad last;
        SaveController.LoadFromDisk(SaveController.DataSlot(), out last);
        if (last == null || SaveController.DataSlot() < 0)
            return;
        SaveController.CurrentSlot = SaveController.DataSlot();
        LoadGame();
    }

    void Update()
    {
        if (MyPlayer.instance.inMenu)
            return;
        playTime += Time.deltaTime;
        saveTime += Time.deltaTime;
        trashTime += Time.deltaTime;
        if (saveTime >= ParseObjects.instance.defaultValue.SAVE_INTERVAL)
            SaveData();
        else if (trashTime >= ParseObjects.instance.defaultValue.SAVE_TRASH_INTERVAL)
            SaveTrashData();
    }

    void OnApplicationQuit()
    {
        SaveController.WaitForSaves();
    }

    /// <summary>
    /// A fresh player with the tutorial's start items and fresh save data, at the start point, with
    /// no tutorial running until the new game starts one.
    /// </summary>
    public void NewGame()
    {
        SaveController.ClearSlot();
        SceneLoading.instance.SetRegion("Island_1");
        ParseObjects.instance.Temp = new SaveTemp();
        ParseObjects.instance.Pets = new PetsData();
        ParseObjects.instance.TimerResPetCollection.Timers = PetResurrectionTimersCollection.LoadFromPersistentData().Timers;
        ParseObjects.instance.PurchasesSave = new SavePurchases();
        MyPlayer.instance.Clear();
        MyPlayer.instance.NewGame();
        MyPlayer.instance.AddStartItemsTutorial();
        TutorialController.instance.SetStep(TutorialController.TutorialSteps.Close);
        playTime = 0;
        UserControlPerson.instance.SetPosition(GetSpawnPoint.GetPoint(), Quaternion.Euler(GetSpawnPoint.GetRotation()));
        FindObjectOfType<PanelDeath>().Show(false);
    }

    public void SaveGame()
    {
        SaveData();
    }

    public void SaveData(Action callback = null)
    {
        // The game in play is the one whose files are in data/, also after a slot was picked and
        // its overwrite cancelled (the pets' timers are kept per current slot).
        SaveController.CurrentSlot = SaveController.DataSlot();
        var player = MyPlayer.instance;
        var data = ParseObjects.instance;
        player.statistic.time += (long)playTime;
        playTime -= (long)playTime;
        saveTime = 0;
        player.SaveMainData();
        SavePlayerStatistic.SaveCurrentStatistic(data.PlayerStatistic);
        SaveItems.SaveCurrentItems(data.ItemsSave);
        SaveStats.SaveCurrentStats(data.Stats);
        SaveChest.SaveCurrentChest(data.Chests);
        PetsData.SaveCurrentPets(data.Pets);
        PetResurrectionTimersCollection.SaveCurrentTimers(data.TimerResPetCollection);
        SaveTutorial.SaveCurrentTutorial(new SaveTutorial
        {
            TutorialQuest = TutorialController.instance.IsActive,
            TutorialStep = (int)TutorialController.instance.TutorialStep
        });
        SaveTrashData();
        SaveController.SaveToCloud();
        if (callback != null)
            callback();
    }

    /// <summary>
    /// The player's trash data (die and bed places, region, pet, weather, position) and the scene's.
    /// </summary>
    void SaveTrashData()
    {
        trashTime = 0;
        MyPlayer.instance.SaveTrashData();
        SaveTemp.SaveCurrentTemp(ParseObjects.instance.Temp);
        SavePlayerPosition.SaveCurrentPosition(ParseObjects.instance.PlayerPosition);
        SaveSceneData();
    }

    /// <summary>
    /// The current region's buildings and despawned resources.
    /// </summary>
    public void SaveSceneData()
    {
        MyPlayer.instance.SaveBuildings();
        MyPlayer.instance.SaveDespawnedResources();
        SaveBuildings.SaveCurrentBuildings(ParseObjects.instance.Buildings);
        SaveDespawnedResources.SaveCurrentDespawnedResources(ParseObjects.instance.DespawnedResources);
    }

    public void LoadSceneData()
    {
        ParseObjects.instance.Buildings = SaveBuildings.LoadFromPersistentData();
        ParseObjects.instance.DespawnedResources = SaveDespawnedResources.LoadFromPersistentData();
    }

    /// <summary>
    /// Loads the saved region's world afresh, then reads the current slot's files and the player
    /// from them.
    /// </summary>
    public void LoadGame()
    {
        SaveController.UseCurrentSlot();
        // A save still being written (Save and Exit just before) lands before the files are read.
        SaveController.WaitForSaves();
        var data = ParseObjects.instance;
        data.Temp = SaveTemp.LoadFromPersistentData();
        // The saved region's world is loaded afresh, as the game's scene would be.
        SceneLoading.instance.SetRegion(string.IsNullOrEmpty(data.Temp.playerRegion) ? SceneIsland.instance.Region : data.Temp.playerRegion);
        data.PlayerStatistic = SavePlayerStatistic.LoadFromPersistentData();
        data.PlayerPosition = SavePlayerPosition.LoadFromPersistentData();
        data.ItemsSave = SaveItems.LoadFromPersistentData();
        data.Stats = SaveStats.LoadFromPersistentData();
        data.Chests = SaveChest.LoadFromPersistentData();
        data.Pets = PetsData.LoadFromPersistentData();
        data.TimerResPetCollection.Timers = PetResurrectionTimersCollection.LoadFromPersistentData().Timers;
        data.PurchasesSave = SavePurchases.LoadFromPersistentData();
        data.CurrentUserSale = Survival.Interface.Game.Sales.UserSale.LoadFromPersistentData();
        LoadSceneData();
        var tutorial = SaveTutorial.LoadFromPersistentData();
        TutorialController.instance.SetStep(tutorial != null && tutorial.TutorialQuest && tutorial.TutorialStep >= 0
            ? (TutorialController.TutorialSteps)tutorial.TutorialStep : TutorialController.TutorialSteps.Close);
        MyPlayer.instance.Load();
        playTime = 0;
        UserControlPerson.instance.SetPosition(MyPlayer.instance.savePosition, MyPlayer.instance.saveRotation);
        FindObjectOfType<PanelDeath>().Show(MyPlayer.instance.stats.GetStatValue(StatEnum.HP) <= 0);
    }

    public void SetThirdPerson()
    {
        UserControlPerson.instance.SetCamera(false);
    }

    /// <summary>
    /// The player fell out of the world: back to the bed.
    /// </summary>
    public void BtnMoveToBedClick()
    {
        SetPlayerOnBedPosition();
    }

    /// <summary>
    /// To the bed when it is in this region, otherwise to the region's spawn point.
    /// </summary>
    public void SetPlayerOnBedPosition()
    {
        var player = MyPlayer.instance;
        if (player.bedPosition != Vector3.zero && player.bedRegion == SceneIsland.instance.Region)
            UserControlPerson.instance.position = player.bedPosition;
        else
            UserControlPerson.instance.position = GetSpawnPoint.GetPoint();
    }

    public IEnumerator TakeScreanShot(Action<Texture2D> callback, int superSize)
    {
        yield return new WaitForEndOfFrame();
        callback(ScreenCapture.CaptureScreenshotAsTexture(superSize));
    }
}
