using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Survival.Building;
using UnityEngine;

namespace Survival.Save
{
	[XmlType("chests")]
	[Serializable]
	public class SaveChest
	{
		[XmlElement("boxes")] public XmlSerializableDictionary<int, DropBox> boxes = new XmlSerializableDictionary<int, DropBox>();

		/// <summary>
		/// Static and shared. After the first load it holds the chosen file's full path, not the
		/// directory.
		/// </summary>
		static string _path = Application.persistentDataPath + "/data/";

		/// <summary>
		/// Create a new save structure for chests
		/// </summary>
		/// <param name="path"></param>
		public static void NewTestCollections(string path)
		{
			var boxes = new SaveChest();
			LoadSaveHelper.Save<SaveChest>(path, boxes, "chests");
		}

		/// <summary>
		/// Load save data from file
		/// </summary>
		/// <returns></returns>
		public static SaveChest LoadFromPersistentData()
		{
			var serializer = LoadSaveHelper.Serializer(typeof(SaveChest), "chests");

			var dir = new DirectoryInfo(Application.persistentDataPath + "/data/");
			if (!dir.Exists)
			{
				dir.Create();
			}

            // Overwrites _path with the file that validated, or with the main path when none did.
            if (!LoadSaveHelper.CheckCurrentAndOld("data/chests", out _path, serializer))
            {
				NewTestCollections(_path);
			}

			return LoadSaveHelper.Load<SaveChest>(_path);
		}
		/// <summary>
		/// Actual function for saving new data
		/// </summary>
		/// <param name="chest"></param>
		public static void SaveCurrentChest(SaveChest chest)
		{
			LoadSaveHelper.SaveWithBackup("chests", chest, "data/chests");
		}
		/// <summary>
		/// Delete saved daata from device
		/// </summary>
		public static void DeleteChestData()
		{
			// Clears chests.xml and chestsOld.xml, so the next load creates an empty chest file.
			var fileInfo = new FileInfo(Application.persistentDataPath + "/data/chests.xml");
			if (fileInfo.Exists)
				fileInfo.Delete();
			fileInfo = new FileInfo(Application.persistentDataPath + "/data/chestsOld.xml");
			if (fileInfo.Exists)
				fileInfo.Delete();
		}
	}
}
