using System;
using System.IO;
using System.IO.Compression;
using System.Xml.Serialization;
using GooglePlayGames;
using GooglePlayGames.BasicApi.SavedGame;
using Survival;
using UnityEngine;

/// <summary>
/// Save slots 0..2. The save files carry no slot in their paths, so data/ holds the files of one
/// slot (named in slots/current) and every other slot's files wait in slots/&lt;n&gt;/; a game
/// starting or loading in the chosen slot swaps its files into data/. A slot may also be tied to
/// a cloud saved game (slots/cloud&lt;n&gt;).
/// </summary>
public static class SaveController
{
    /// <summary>
    /// The chosen slot; its files come into data/ only with UseCurrentSlot.
    /// </summary>
    public static int CurrentSlot = -1;

    static string Pdp(string path)
    {
        return Application.persistentDataPath + "/" + path;
    }

    /// <summary>
    /// The slot whose files are in data/, or -1.
    /// </summary>
    public static int DataSlot()
    {
        return File.Exists(Pdp("slots/current")) ? int.Parse(File.ReadAllText(Pdp("slots/current"))) : -1;
    }

    /// <summary>
    /// The folder of a slot's files, relative to persistentDataPath.
    /// </summary>
    static string SlotPath(int id)
    {
        return id == DataSlot() ? "data" : "slots/" + id;
    }

    static void SwapIn(int id)
    {
        WaitForSaves();
        int owner = DataSlot();
        Directory.CreateDirectory(Pdp("slots"));
        if (Directory.Exists(Pdp("data")))
        {
            if (owner >= 0)
                Directory.Move(Pdp("data"), Pdp("slots/" + owner));
            else
                Directory.Delete(Pdp("data"), true);
        }
        if (Directory.Exists(Pdp("slots/" + id)))
            Directory.Move(Pdp("slots/" + id), Pdp("data"));
        Directory.CreateDirectory(Pdp("data"));
        File.WriteAllText(Pdp("slots/current"), id.ToString());
        Balance.Reload();
    }

    /// <summary>
    /// Puts the chosen slot's files into data/, and data/'s files back into their slot.
    /// </summary>
    public static void UseCurrentSlot()
    {
        if (CurrentSlot != DataSlot())
            SwapIn(CurrentSlot);
    }

    /// <summary>
    /// Empties the current slot for a new game.
    /// </summary>
    public static void ClearSlot()
    {
        UseCurrentSlot();
        WaitForSaves();
        if (Directory.Exists(Pdp("data")))
            Directory.Delete(Pdp("data"), true);
        Directory.CreateDirectory(Pdp("data"));
        Balance.Reload();
    }

    /// <summary>
    /// Lets the saves in flight land before data/ is moved, packed or read.
    /// </summary>
    public static void WaitForSaves()
    {
        LoadSaveHelper.WaitForSaves();
    }

    /// <summary>
    /// data is null when the slot holds no saved game.
    /// </summary>
    public static void LoadFromDisk(int id, out SaveLoad data)
    {
        var serializer = LoadSaveHelper.Serializer(typeof(SavePlayerStatistic), "statistics");
        string path;
        data = null;
        if (LoadSaveHelper.CheckCurrentAndOld(SlotPath(id) + "/statistics", out path, serializer))
            data = new SaveLoad { statistic = LoadSaveHelper.Load<SavePlayerStatistic>(path) };
    }

    public static void SetCloudFileName(int id, string fileName)
    {
        Directory.CreateDirectory(Pdp("slots"));
        File.WriteAllText(Pdp("slots/cloud" + id), fileName);
    }

    public static string GetCloudFileName(int id)
    {
        return File.Exists(Pdp("slots/cloud" + id)) ? File.ReadAllText(Pdp("slots/cloud" + id)) : string.Empty;
    }

    /// <summary>
    /// The callback gets the chosen saved game's name, or null when none was chosen.
    /// </summary>
    public static void SelectSlotToSave(Action<string> callback)
    {
        SelectSlot(true, callback);
    }

    public static void SelectSlotToLoad(Action<string> callback)
    {
        SelectSlot(false, callback);
    }

    static void SelectSlot(bool allowCreate, Action<string> callback)
    {
        PlayGamesPlatform.Instance.SavedGame.ShowSelectSavedGameUI(Localization.GetText("#SaveSlots"), 3, allowCreate, false,
            (status, game) => callback(status == SelectUIStatus.SavedGameSelected ? game.Filename : null));
    }

    /// <summary>
    /// Writes data/'s files, packed, to their slot's cloud saved game if it has one.
    /// </summary>
    public static void SaveToCloud()
    {
        var client = PlayGamesPlatform.Instance.SavedGame;
        int slot = DataSlot();
        if (slot < 0 || GetCloudFileName(slot) == string.Empty)
            return;
        WaitForSaves();
        client.OpenWithAutomaticConflictResolution(GetCloudFileName(slot), DataSource.ReadCacheOrNetwork,
            ConflictResolutionStrategy.UseLongestPlaytime, (status, game) =>
            {
                if (status == SavedGameRequestStatus.Success)
                    client.CommitUpdate(game, Pack(Pdp("data")), (s, g) => { });
            });
    }

    /// <summary>
    /// Replaces slot id's files with those of its cloud saved game. No cover image is committed
    /// with a save (SaveToCloud), so urlCallback never gets an icon address.
    /// </summary>
    public static void LoadFromCloud(int id, Action<SaveLoad> dataCallback, Action<string> urlCallback)
    {
        var client = PlayGamesPlatform.Instance.SavedGame;
        client.OpenWithAutomaticConflictResolution(GetCloudFileName(id), DataSource.ReadCacheOrNetwork,
            ConflictResolutionStrategy.UseLongestPlaytime, (status, game) =>
            {
                if (status != SavedGameRequestStatus.Success)
                {
                    dataCallback(null);
                    return;
                }
                client.ReadBinaryData(game, (s, bytes) =>
                {
                    SaveLoad data = null;
                    if (s == SavedGameRequestStatus.Success && bytes.Length > 0)
                    {
                        Unpack(bytes, Pdp(SlotPath(id)));
                        LoadFromDisk(id, out data);
                    }
                    dataCallback(data);
                });
            });
    }

    static byte[] Pack(string dir)
    {
        using (var stream = new MemoryStream())
        {
            using (var zip = new ZipArchive(stream, ZipArchiveMode.Create))
            {
                foreach (var file in Directory.GetFiles(dir))
                    zip.CreateEntryFromFile(file, Path.GetFileName(file));
            }
            return stream.ToArray();
        }
    }

    static void Unpack(byte[] bytes, string dir)
    {
        WaitForSaves();
        if (Directory.Exists(dir))
            Directory.Delete(dir, true);
        using (var zip = new ZipArchive(new MemoryStream(bytes)))
            zip.ExtractToDirectory(dir);
    }
}
