/*
 * Records which resources, animals and buildings have despawned in one region, in an encrypted XML
 * file named after SceneIsland.instance.Region. Loading reads the current file or its Old backup,
 * or writes an empty record first when neither parses.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

namespace Survival.Save
{
	[XmlType("despawned_resources")]
	[Serializable]
	public class SaveDespawnedResources
	{
        /// <summary>
        /// XmlElement on a list writes each entry as its own resources, animals or buildings
        /// element with no wrapper, so these names are the file format.
        /// </summary>
        [XmlElement("resources")] public List<ResourceDespawed> despawnResource = new List<ResourceDespawed>();
        [XmlElement("animals")] public List<ResourceDespawed> despawnAnimals = new List<ResourceDespawed>();
        [XmlElement("buildings")] public List<ResourceDespawed> despawnBuilding = new List<ResourceDespawed>();

		/// <summary>
		/// Create a new save structure for despawned resources
		/// </summary>
		/// <param name="path"></param>
		public static void NewTestCollections(string path)
		{
			var resources = new SaveDespawnedResources();
			Debug.Log("NewTestCollection!");
			LoadSaveHelper.Save<SaveDespawnedResources>(path, resources, "despawned_resources");
		}

		/// <summary>
		/// Load save data from file
		/// </summary>
		/// <returns></returns>
		public static SaveDespawnedResources LoadFromPersistentData()
		{
			var serializer = LoadSaveHelper.Serializer(typeof(SaveDespawnedResources), "despawned_resources");
			var path = Application.persistentDataPath + "/data/";
			var dir = new DirectoryInfo(path);
			if (!dir.Exists)
			{
				dir.Create();
			}
			if (!LoadSaveHelper.CheckCurrentAndOld("data/despawned_resources" + SceneIsland.instance.Region, out path, serializer))
			{
				NewTestCollections(path);
			}

			return LoadSaveHelper.Load<SaveDespawnedResources>(path);
		}
		/// <summary>
		/// Actual function for saving new data
		/// </summary>
		/// <param name="resources"></param>
		public static void SaveCurrentDespawnedResources(SaveDespawnedResources resources)
		{
			// The file name is fixed when this is called, not when the background write ends, so
			// SceneIsland.instance must already point at the region being saved.
			LoadSaveHelper.SaveWithBackup("despawned_resources", resources, "data/despawned_resources" + SceneIsland.instance.Region);
		}
	}
}
