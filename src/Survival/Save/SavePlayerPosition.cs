using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

namespace Survival.Save
{
	/// <summary>
	/// Is need for saving player position
	/// </summary>
	[XmlType("player_position")]
	[Serializable]
	public class SavePlayerPosition
	{
		/// <summary>
		/// In a new file both fields hold their default values.
		/// </summary>
		[XmlElement("player_position")] public SerializableVector3 playerPosition;
		[XmlElement("player_rotation")] public SerializableQuaternion playerRotation;
		/// <summary>
		/// Create a new save structure for player position
		/// </summary>
		/// <param name="path"></param>
		public static void NewTestCollections(string path)
		{
			var playerPosition = new SavePlayerPosition();
			LoadSaveHelper.Save<SavePlayerPosition>(path, playerPosition, "player_position");
		}


		/// <summary>
		/// Load save data from file
		/// </summary>
		/// <returns></returns>
		public static SavePlayerPosition LoadFromPersistentData()
		{
			var serializer = LoadSaveHelper.Serializer(typeof(SavePlayerPosition), "player_position");
			var path = Application.persistentDataPath + "/data/";
			var dir = new DirectoryInfo(path);
			if (!dir.Exists)
			{
				dir.Create();
			}
			// When neither file validates, a default position is written and loaded.
			if (!LoadSaveHelper.CheckCurrentAndOld("data/player_position", out path, serializer))
			{
				NewTestCollections(path);
			}

			return LoadSaveHelper.Load<SavePlayerPosition>(path);
		}

		/// <summary>
		/// Function for save data
		/// </summary>
		/// <param name="position"></param>
		public static void SaveCurrentPosition(SavePlayerPosition position)
		{
			// Saved in the background, so the file may not be updated yet when this returns.
			LoadSaveHelper.SaveWithBackup("player_position", position, "data/player_position");
		}
	}
}
