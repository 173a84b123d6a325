/*
 * Saves and loads one region's buildings and drop boxes, each keyed by int, in an encrypted XML
 * file whose name ends with SceneIsland.instance.Region. Loading falls back to the Old backup, and
 * if neither file parses it writes and then reads an empty collection. Saving runs in the
 * background through SaveWithBackup.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Survival.Building;
using UnityEngine;

namespace Survival.Save
{
	[XmlType("objects_ground")]
	[Serializable]
	public class SaveBuildings
	{
		[XmlElement("buildings")] public XmlSerializableDictionary<int, BuildingTemplate> buildings = new XmlSerializableDictionary<int, BuildingTemplate>();

		[XmlElement("boxes")] public XmlSerializableDictionary<int, DropBox> boxes = new XmlSerializableDictionary<int, DropBox>();

		/// <summary>
		/// Create a new save structure for buildings
		/// </summary>
		/// <param name="path"></param>
		public static void NewTestCollections(string path)
		{
			var buildings = new SaveBuildings();
			LoadSaveHelper.Save<SaveBuildings>(path, buildings, "objects_ground");
		}

		/// <summary>
		/// Load save data from file
		/// </summary>
		/// <returns></returns>
		public static SaveBuildings LoadFromPersistentData()
		{
			var serializer = LoadSaveHelper.Serializer(typeof(SaveBuildings), "objects_ground");
			var path = Application.persistentDataPath + "/data/";
			var dir = new DirectoryInfo(path);
			if (!dir.Exists)
			{
				dir.Create();
			}
			// A Region that prints as 2 gives data/objects_ground2.xml and objects_ground2Old.xml,
			// so each region has its own pair; SaveCurrentBuildings must build the same name.
			if (!LoadSaveHelper.CheckCurrentAndOld("data/objects_ground" + SceneIsland.instance.Region, out path, serializer))
			{
				NewTestCollections(path);
			}

			return LoadSaveHelper.Load<SaveBuildings>(path);
		}
		/// <summary>
		/// Actual function for saving new data
		/// </summary>
		/// <param name="buildings"></param>
		public static void SaveCurrentBuildings(SaveBuildings buildings)
		{
			LoadSaveHelper.SaveWithBackup("objects_ground", buildings, "data/objects_ground" + SceneIsland.instance.Region);
		}
	}
}
