// Stand-in for Google Play Games saved games: each saved game is a file in <persistentDataPath>/saved_games; the select UI picks by itself and prints its pick.
using System;
using System.IO;
using System.Linq;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;

namespace GooglePlayGames
{
    public partial class PlayGamesPlatform
    {
        SavedGameClient savedGame;

        public SavedGameClient SavedGame
        {
            get { return savedGame ?? (savedGame = new SavedGameClient()); }
        }
    }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum SelectUIStatus { SavedGameSelected, UserClosedUI }

    /// <summary>
    /// Only these members exist here and they are numbered from 0, unlike the plugin, where Success
    /// is 1 and the error statuses are negative.
    /// </summary>
    public enum SavedGameRequestStatus { Success, BadInputError }

    public enum DataSource { ReadCacheOrNetwork }

    public enum ConflictResolutionStrategy { UseLongestPlaytime }

    public class SavedGameMetadata
    {
        public string Filename;
    }

    public class SavedGameClient
    {
        static string Path(string name)
        {
            return Directory.CreateDirectory(Application.persistentDataPath + "/saved_games").FullName + "/" + name;
        }

        /// <summary>
        /// Picks a new saved game when allowCreate is set, otherwise the one written last; with
        /// nothing to pick the UI counts as closed.
        /// </summary>
        public void ShowSelectSavedGameUI(string title, uint maxDisplayedSavedGames, bool allowCreate, bool allowDelete,
            Action<SelectUIStatus, SavedGameMetadata> callback)
        {
            var games = new DirectoryInfo(Path("")).GetFiles().OrderByDescending(f => f.LastWriteTimeUtc).ToList();
            string pick = allowCreate ? "Save " + (games.Count + 1) : games.Select(f => f.Name).FirstOrDefault();
            if (allowCreate)
                File.WriteAllBytes(Path(pick), new byte[0]);
            Console.WriteLine("[gpgs] " + title + ": " + (pick ?? "closed"));
            if (pick == null)
                callback(SelectUIStatus.UserClosedUI, null);
            else
                callback(SelectUIStatus.SavedGameSelected, new SavedGameMetadata { Filename = pick });
        }

        public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy strategy,
            Action<SavedGameRequestStatus, SavedGameMetadata> callback)
        {
            if (string.IsNullOrEmpty(filename) || filename.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) >= 0)
                callback(SavedGameRequestStatus.BadInputError, null);
            else
                callback(SavedGameRequestStatus.Success, new SavedGameMetadata { Filename = filename });
        }

        /// <summary>
        /// The metadata need not have been opened first, unlike the plugin, which answers
        /// BadInputError for metadata that is not open; a file that does not exist reads as an
        /// empty byte array.
        /// </summary>
        public void ReadBinaryData(SavedGameMetadata game, Action<SavedGameRequestStatus, byte[]> callback)
        {
            callback(SavedGameRequestStatus.Success, File.Exists(Path(game.Filename)) ? File.ReadAllBytes(Path(game.Filename)) : new byte[0]);
        }

        public void CommitUpdate(SavedGameMetadata game, byte[] data, Action<SavedGameRequestStatus, SavedGameMetadata> callback)
        {
            File.WriteAllBytes(Path(game.Filename), data);
            Console.WriteLine("[gpgs] saved game " + game.Filename + ": " + data.Length + " bytes");
            callback(SavedGameRequestStatus.Success, game);
        }
    }
}
