using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

namespace Survival.Save
{
	[XmlType("items")]
	[Serializable]
	public class SaveItems
	{
		/// <summary>
		/// A new file has bagSize 0 and an empty item list.
		/// </summary>
		[XmlAttribute("bag_size")] public int bagSize;
		[XmlElement("items")] public List<PlayerItemsTemplate> Items = new List<PlayerItemsTemplate>();

		/// <summary>
		/// Static and shared. After the first load it holds the chosen file's full path, not the
		/// directory.
		/// </summary>
		static string _path = Application.persistentDataPath + "/data/";

		/// <summary>
		/// Create a new save structure for items
		/// </summary>
		/// <param name="path"></param>
		public static void NewTestCollections(string path)
		{
			var items = new SaveItems();
			LoadSaveHelper.Save<SaveItems>(path, items, "items");
		}

		/// <summary>
		/// Load save data from file
		/// </summary>
		/// <returns></returns>
		public static SaveItems LoadFromPersistentData()
		{
			var serializer = LoadSaveHelper.Serializer(typeof(SaveItems), "items");

			var dir = new DirectoryInfo(Application.persistentDataPath + "/data/");
			if (!dir.Exists)
			{
				dir.Create();
			}
			// Overwrites _path with the file that validated, or with the main path when none did.
			if (!LoadSaveHelper.CheckCurrentAndOld("data/items", out _path, serializer))
			{
				NewTestCollections(_path);
			}

			return LoadSaveHelper.Load<SaveItems>(_path);
		}
		/// <summary>
		/// Actual function for saving new data
		/// </summary>
		/// <param name="items"></param>
		public static void SaveCurrentItems(SaveItems items)
		{
			LoadSaveHelper.SaveWithBackup("items", items, "data/items");
		}
		/// <summary>
		/// Delete saved daata from device
		/// </summary>
		public static void DeleteItemsData()
		{
			// Clears items.xml and itemsOld.xml, so the next load starts from an empty file.
			var fileInfo = new FileInfo(Application.persistentDataPath + "/data/items.xml");
			if (fileInfo.Exists)
				fileInfo.Delete();
			fileInfo = new FileInfo(Application.persistentDataPath + "/data/itemsOld.xml");
			if (fileInfo.Exists)
				fileInfo.Delete();
		}
	}
}
