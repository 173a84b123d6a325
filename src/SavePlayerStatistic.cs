using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Save player statistic
/// </summary>
[XmlType("statistics")]
[Serializable]
public class SavePlayerStatistic
{
	/// <summary>
	/// Static and shared. After the first load it holds the chosen file's full path, not the
	/// directory.
	/// </summary>
	static string _path = Application.persistentDataPath + "/data/";

	/// <summary>
	/// The attribute names are the file format. Renaming one loads existing files with that field
	/// at its default.
	/// </summary>
	[XmlAttribute("time")]
	public long time;
	[XmlAttribute("days_count")]
	public int daysCount;
	[XmlAttribute("deads")]
	public int Deads;
	[XmlAttribute("kills")]
	public int Kills;
	[XmlAttribute("builds")]
	public int Builds;
	[XmlAttribute("craft_item")]
	public int CraftItem;
	[XmlAttribute("get_damage")]
	public float GetDamage;
	[XmlAttribute("shoot_count")]
	public int ShootCount;

	
	/// <summary>
	/// Set only by the converting constructor; GetStatistic does not copy it back.
	/// </summary>
	[XmlElement("difficult")]
	public GameDifficult Difficult;
	[XmlElement("kills_dict")] public XmlSerializableDictionary<int, int> KillsDict = new XmlSerializableDictionary<int, int>();
	[XmlElement("create_dict")] public XmlSerializableDictionary<string, int> CreateDict = new XmlSerializableDictionary<string, int>();
	[XmlElement("resources_dict")] public XmlSerializableDictionary<int, int> ResourcesDict = new XmlSerializableDictionary<int, int>();

	public SavePlayerStatistic()
	{
		
	}
	/// <summary>
	/// Converting PlayerStatistic to SavePlayerStatistic and copy all variables
	/// </summary>
	/// <param name="statistic"></param>
	public SavePlayerStatistic(PlayerStatistic statistic, GameDifficult difficult)
	{
		// The dictionaries are assigned by reference, so this object and the source share them.
		time = statistic.time;
		daysCount = statistic.daysCount;
		Deads = statistic.Deads;
		Kills = statistic.Kills;
		Builds = statistic.Builds;
		CraftItem = statistic.CraftItem;
		GetDamage = statistic.GetDamage;
		ShootCount = statistic.ShootCount;
		KillsDict = statistic.KillsDict;
		CreateDict = statistic.CreateDict;
		ResourcesDict = statistic.ResourcesDict;
		Difficult = difficult;
	}
    /// <summary>
    /// Creates a new PlayerStatistic with all variables of this saved statistic
    /// </summary>
    public PlayerStatistic GetStatistic()
	{
		// Copies this object's fields. Dictionaries are shared by reference.
		var stat = new PlayerStatistic();
		stat.time = time;
		stat.daysCount = daysCount;
		stat.Deads = Deads;
		stat.Kills = Kills;
		stat.Builds = Builds;
		stat.CraftItem = CraftItem;
		stat.GetDamage = GetDamage;
		stat.ShootCount = ShootCount;
		stat.KillsDict = KillsDict;
		stat.CreateDict = CreateDict;
		stat.ResourcesDict = ResourcesDict;
		return stat;
	}

	/// <summary>
	/// Load save data from file
	/// </summary>
	/// <returns></returns>
	public static SavePlayerStatistic LoadFromPersistentData()
	{
		var serializer = Survival.LoadSaveHelper.Serializer(typeof(SavePlayerStatistic), "statistics");

		var dir = new DirectoryInfo(Application.persistentDataPath + "/data/");
		if (!dir.Exists)
		{
			dir.Create();
		}
		// When neither file validates, default statistics are written and loaded.
		if (!Survival.LoadSaveHelper.CheckCurrentAndOld("data/statistics", out _path, serializer))
			Survival.LoadSaveHelper.Save(_path, new SavePlayerStatistic(), "statistics");

		return Survival.LoadSaveHelper.Load<SavePlayerStatistic>(_path);
	}
	/// <summary>
	/// Actual function for saving new data
	/// </summary>
	/// <param name="statistic"></param>
	public static void SaveCurrentStatistic (SavePlayerStatistic statistic)
	{
		Survival.LoadSaveHelper.SaveWithBackup("statistics", statistic, "data/statistics");
	}

	/// <summary>
	/// Delete saved daata from device
	/// </summary>
	public static void DeleteStatistic ()
	{
		// Deletes both the main file and the backup.
		var fileInfo = new FileInfo(Application.persistentDataPath + "/data/statistics.xml");
		if (fileInfo.Exists)
			fileInfo.Delete();
		fileInfo = new FileInfo(Application.persistentDataPath + "/data/statisticsOld.xml");
		if (fileInfo.Exists)
			fileInfo.Delete();
	}
}
