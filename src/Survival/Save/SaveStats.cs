using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Survival.Building;
using UnityEngine;

namespace Survival.Save
{
	[XmlType("stats")]
	[Serializable]
	public class SaveStats
	{
		/// <summary>
		/// Keyed by StatEnum; a new file holds an empty dictionary.
		/// </summary>
		[XmlElement("list")] public XmlSerializableDictionary<StatEnum, float> playerStats = new XmlSerializableDictionary<StatEnum, float>();

		static string _path = Application.persistentDataPath + "/data/";
		
		/// <summary>
		/// Create a new save structure for stats
		/// </summary>
		/// <param name="path"></param>
		public static void NewTestCollections(string path)
		{
			var stats = new SaveStats();
			LoadSaveHelper.Save<SaveStats>(path, stats, "stats");
		}

		/// <summary>
		/// Load save data from file
		/// </summary>
		/// <returns></returns>
		public static SaveStats LoadFromPersistentData()
		{
			var serializer = LoadSaveHelper.Serializer(typeof(SaveStats), "stats");

			var dir = new DirectoryInfo(Application.persistentDataPath + "/data/");
			if (!dir.Exists)
			{
				dir.Create();
			}
            // Overwrites _path with the file that validated, or with the main path when none did.
            if (!LoadSaveHelper.CheckCurrentAndOld("data/stats", out _path, serializer))
            {
				NewTestCollections(_path);
			}

			return LoadSaveHelper.Load<SaveStats>(_path);
		}
		/// <summary>
		/// Actual function for saving new data
		/// </summary>
		/// <param name="stats"></param>
		public static void SaveCurrentStats(SaveStats stats)
		{
			LoadSaveHelper.SaveWithBackup("stats", stats, "data/stats");
		}
	}
}
