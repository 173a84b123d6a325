/*
 * Session state kept between runs in the persistent data folder: bed, death and player positions
 * and regions, weather and rain values, timers and the player's pet. LoadFromPersistentData first
 * makes sure the data folder exists. It then lets LoadSaveHelper.CheckCurrentAndOld choose a file
 * path, writes a default SaveTemp there if that check fails, and loads it. SaveCurrentTemp writes
 * through SaveWithBackup.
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
    [XmlType("temp")]
    public class SaveTemp
    {
        #region static

        /// <summary>
        /// Replaced by the out argument of CheckCurrentAndOld on each load, before anything reads
        /// it.
        /// </summary>
        static string _path = Application.persistentDataPath + "/data/";
        
        [XmlElement("bed_position")]
        public SerializableVector3 bedPosition;
        
        [XmlElement("bed_region")]
        public string bedRegion;
        
        [XmlElement("player_region")]
        public string playerRegion;
        
        /// <summary>
        /// Scalar values are stored as attributes, while vectors, regions and the pet are stored as
        /// elements.
        /// </summary>
        [XmlAttribute("nasatoceratops_egg_collection_count")]
        public int NasatoceratopsEggCollectionCount = 0;
        
        [XmlElement("die_position")]
        public SerializableVector3 diePosition = Vector3.zero;
        
        [XmlElement("die_region")]
        public string dieRegion = string.Empty;
        
        [XmlAttribute("clouds")]
        public TOD_CloudType Clouds;
        
        [XmlAttribute("weather")]
        public TOD_WeatherType Weather;
        
        /// <summary>
        /// A fresh save starts with timer at 30 and every rain value at 0.
        /// </summary>
        [XmlAttribute("timer")]
        public float timer = 30;

        [XmlAttribute("is_rain")]
        public bool isRainNow = false;
        
        [XmlAttribute("change_weather")]
        public bool changeWeather = false;

        [XmlAttribute("count_weather")]
        public int countWeather = 0;

        [XmlAttribute("rain_range_intensity")]
        public float rainRangeIntensity = 0;

        [XmlAttribute("rain_intensity")]
        public float rainintensity = 0;

        [XmlAttribute("fog_range")]
        public float rainFogRange = 0;

        [XmlAttribute("cycle")]
        public DateTime Cycle;
        
        /// <summary>
        /// default(DateTime) equals DateTime.MinValue, so a new save holds the earliest possible
        /// time here.
        /// </summary>
        [XmlAttribute("gift_end_time")]
        public DateTime giftEndTime = default(DateTime);

        [XmlAttribute("fast_food")]
        public string fast_food = string.Empty;

        [XmlElement("player_pet")]
        public SavePlayerPet PlayerPet = null;        

        /// <summary>
        /// Writes a default SaveTemp with root "temp" to the given path, so the Load that follows
        /// finds a file.
        /// </summary>
        public static void NewTestCollections(string path)
        {
            SaveTemp newSaveTemp = new SaveTemp();
            LoadSaveHelper.Save(path, newSaveTemp, "temp");
        }

        public static SaveTemp LoadFromPersistentData()
        {
            XmlSerializer serializer = LoadSaveHelper.Serializer(typeof(SaveTemp), "temp");
            DirectoryInfo info = new DirectoryInfo(Application.persistentDataPath + "/data/");
            if (!info.Exists)
            {
                info.Create();
            }
            // Order matters: the folder exists before the default file is written, and the default
            // is written before Load reads from _path.
            if (!LoadSaveHelper.CheckCurrentAndOld("data/temp", out _path, serializer))
            {
                NewTestCollections(_path);
            }

            return LoadSaveHelper.Load<SaveTemp>(_path);
        }        

        /// <summary>
        /// It is written with a backup under data/temp.
        /// </summary>
        public static void SaveCurrentTemp(SaveTemp temp)
        {
            LoadSaveHelper.SaveWithBackup<SaveTemp>("temp", temp, "data/temp");
        }
        #endregion
    }
}
