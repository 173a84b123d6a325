/*
 * Saves tutorial progress in the data folder under persistent storage. Loading creates the folder,
 * lets CheckCurrentAndOld choose a path into _path, writes a default SaveTutorial there if that
 * check fails, and then loads. Saving goes through SaveWithBackup under the same "data/tutorial"
 * name.
 */
using System;
using UnityEngine;
using System.IO;
using System.Xml.Serialization;
using Logger = SurvivalTools.Logger;
using Random = UnityEngine.Random;

namespace Survival.Save
{
	[System.Serializable]
	[XmlType("tutorial")]
	public class SaveTutorial
	{
		#region static

		static string _path = Application.persistentDataPath + "/data/";

        /// <summary>
        /// A new save starts with TutorialQuest set to true and TutorialStep at -1.
        /// </summary>
        [XmlAttribute("tutorial_quest")]
        public bool TutorialQuest = true;

        [XmlAttribute("step")]
        public int TutorialStep = -1;

        public static void NewTestCollections(string path)
		{
            SaveTutorial newSaveTutorial = new SaveTutorial();
            LoadSaveHelper.Save(path, newSaveTutorial, "tutorial");
		}

        public static SaveTutorial LoadFromPersistentData()
		{
            XmlSerializer serializer = LoadSaveHelper.Serializer(typeof(SaveTutorial), "tutorial");
            DirectoryInfo info = new DirectoryInfo(Application.persistentDataPath + "/data/");
            if (!info.Exists)
            {
                info.Create();
            }
            // The default file is written before Load, so Load always has a file at _path to read.
            if (!LoadSaveHelper.CheckCurrentAndOld("data/tutorial", out _path, serializer))
            {
                NewTestCollections(_path);
            }

            return LoadSaveHelper.Load<SaveTutorial>(_path);
		}        

		public static void SaveCurrentTutorial(SaveTutorial tutorial)
		{
            LoadSaveHelper.SaveWithBackup<SaveTutorial>("tutorial", tutorial, "data/tutorial");
        }
        #endregion
	}
}
