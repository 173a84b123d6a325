using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;


namespace Survival.Save
{
	[XmlType("pets_data")]
	[Serializable]
	public class PetsData
	{
		[XmlElement("playet_pets_collection")] public SavePlayerPetCollection PetCollection;

		/// <summary>
		/// Static and shared. After the first load it holds the chosen file's full path, not the
		/// directory.
		/// </summary>
		static string _path = Application.persistentDataPath + "/data/";
		/// <summary>
		/// Create a new save structure for pets
		/// </summary>
		/// <param name="path"></param>
		public static void NewTestCollections(string path)
		{
			var pets = new PetsData();
			pets.PetCollection = new SavePlayerPetCollection();
			LoadSaveHelper.Save<PetsData>(path, pets, "pets_data");
		}

		/// <summary>
		/// Load save data from file
		/// </summary>
		/// <returns></returns>
		public static PetsData LoadFromPersistentData()
		{
			var serializer = LoadSaveHelper.Serializer(typeof(PetsData), "pets_data");

			var dir = new DirectoryInfo(Application.persistentDataPath + "/data/");
			if (!dir.Exists)
			{
				dir.Create();
			}
			// Overwrites _path with the file that validated, or with the main path when none did.
			if (!LoadSaveHelper.CheckCurrentAndOld("data/pets_data", out _path, serializer))
			{
				NewTestCollections(_path);
			}

			return LoadSaveHelper.Load<PetsData>(_path);
		}
		/// <summary>
		/// Actual function for saving new data
		/// </summary>
		/// <param name="petsData"></param>
		public static void SaveCurrentPets(PetsData petsData)
		{
			LoadSaveHelper.SaveWithBackup("pets_data", petsData, "data/pets_data");
		}
		/// <summary>
		/// Delete saved daata from device
		/// </summary>
		public static void DeletePetsData()
		{
			// Deletes both the main file and the backup, so the next load writes a fresh empty
			// collection.
			var fileInfo = new FileInfo(Application.persistentDataPath + "/data/pets_data.xml");
			if (fileInfo.Exists)
				fileInfo.Delete();
			fileInfo = new FileInfo(Application.persistentDataPath + "/data/pets_dataOld.xml");
			if (fileInfo.Exists)
				fileInfo.Delete();
		}
	}
}
