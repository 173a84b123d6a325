/*
 * Stores the player's A/B test group under user_data in persistent storage, separate from the data
 * folder used by the other saves. NewTestCollections runs only when CheckCurrentAndOld finds no
 * usable file. It picks a group, reports it through MyAnalytics.PlayerEnter and writes it, so
 * later loads reread the same group. DeleteUserData removes the file, so the next load picks a
 * group again.
 */
using System;
using UnityEngine;
using System.IO;
using System.Xml.Serialization;
using Logger = SurvivalTools.Logger;
using Random = UnityEngine.Random;

namespace Survival.Save
{
    [XmlType("user_data")]
    public class SaveUserData
    {
        #region static

        static string _path = Application.persistentDataPath + "/user_data/";

        [XmlElement("ABVersion")]
        public ABTestVersion AbTest;

        public static void NewTestCollections(string path)
        {
            SaveUserData newSaveUserData = new SaveUserData();
            if (BuildSettings.Market == TargetMarket.IOS)
            {
                newSaveUserData.AbTest = ABTestVersion.IOS;
            }
            else
            {
                // Random.Range with int arguments excludes its maximum, so the cast gets 0 or 1
                // with equal chance. iOS builds always get ABTestVersion.IOS.
                newSaveUserData.AbTest = (ABTestVersion)Random.Range(0, 2);
            }
            // Analytics hears about the group only here, for a newly created save, before the file
            // is written.
            MyAnalytics.PlayerEnter(newSaveUserData.AbTest);

            LoadSaveHelper.Save<SaveUserData>(path, newSaveUserData, "user_data");
        }

        public static SaveUserData LoadFromPersistentData()
        {
            XmlSerializer serializer = LoadSaveHelper.Serializer(typeof(SaveUserData), "user_data");
            DirectoryInfo info = new DirectoryInfo(Application.persistentDataPath + "/user_data/");
            if (!info.Exists)
            {
                info.Create();
            }
            // The relative path "user_data/user_data" matches the one SaveCurrentUserData writes
            // with a backup.
            if (!LoadSaveHelper.CheckCurrentAndOld("user_data/user_data", out _path, serializer))
            {
                NewTestCollections(_path);
            }

            return LoadSaveHelper.Load<SaveUserData>(_path);
        }

        public static void SaveCurrentUserData(SaveUserData userData)
        {
            LoadSaveHelper.SaveWithBackup<SaveUserData>("user_data", userData, "user_data/user_data");
        }

        public static void DeleteUserData()
        {
            var _file = new FileInfo(Application.persistentDataPath + "/user_data/user_data.xml");
            if (_file.Exists)
                _file.Delete();
            _file = new FileInfo(Application.persistentDataPath + "/user_data/user_data.xml");
            if (_file.Exists)
                _file.Delete();
        }
        #endregion
    }
}
