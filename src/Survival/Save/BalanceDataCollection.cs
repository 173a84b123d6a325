/*
 * Keeps the player's balances and the no-ads and egg-map flags in an encrypted XML file,
 * data/balance.xml, with balanceOld.xml as its backup. Loading reads whichever of the two parses.
 * When neither does, it first writes a new file seeded from PlayerPrefs. Saving is handed to a
 * background write.
 */
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

namespace Survival.Save
{
    public class BalanceCollection
    {
       
    }


    /// <summary>
    /// Save all balance
    /// </summary>
    [XmlType("balance")]
    public class BalanceDataCollection
    {
        #region Properties
        /// <summary>
        /// The attribute names are the stored format: CrystalEggs is written as SAPPHIREs, so
        /// renaming an attribute leaves older files without that value.
        /// </summary>
        [XmlAttribute("golds")] public float Golds;
        [XmlAttribute("SAPPHIREs")] public float CrystalEggs;
        [XmlAttribute("ancillary")] public float Ancillary;
        [XmlAttribute("noads")] public bool NoAds;
        #endregion

        [XmlAttribute("eggmap")] public bool EggMap;

        /// <summary>
        /// Create a new save structure for balance
        /// </summary>
        /// <param name="path"></param>
        private static void NewTestCollections(string path)
        {
            var balance = new BalanceDataCollection();
            // Missing PlayerPrefs keys give 0, and NoAds is true only for a stored 1. EggMap is
            // not set here, so a new file starts with it false.
            balance.CrystalEggs = PlayerPrefs.GetFloat("BalanceCrystalEgg", 0);
            balance.Golds = PlayerPrefs.GetFloat("BalanceGold", 0);
        
            balance.Ancillary = PlayerPrefs.GetFloat("BalanceAncillary", 0);

            if (!PlayerPrefs.HasKey("Balance.noAds"))
            {
                PlayerPrefs.SetInt("Balance.noAds", 0);
                PlayerPrefs.Save();
            }
            balance.NoAds = PlayerPrefs.GetInt("Balance.noAds") == 1;
            LoadSaveHelper.Save<BalanceDataCollection>(path, balance, "balance");
        }

        /// <summary>
        /// Load save data from file
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static BalanceDataCollection LoadFromPersistentData(string path)
        {
            var serializer = LoadSaveHelper.Serializer(typeof(BalanceDataCollection), "balance");

            var dir = new DirectoryInfo(path);
            if (!dir.Exists)
            {
                dir.Create();
            }
            // The caller's path only picks the directory to create. Here it becomes the file that
            // parses, or balance.xml when neither does, and that file is then overwritten.
            if (!LoadSaveHelper.CheckCurrentAndOld("data/balance", out path, serializer))
            {
                NewTestCollections(path);
            }

            var balance = LoadSaveHelper.Load<BalanceDataCollection>(path);
            return balance;
        }
        /// <summary>
        /// Actual function for saving new data
        /// </summary>
        /// <param name="balance"></param>
        public static void SaveCurrentBalance (BalanceDataCollection balance)
        {
            // Returns before the file is written; LoadSaveHelper.WaitForSaves blocks until the
            // pending saves finish.
            LoadSaveHelper.SaveWithBackup("balance", balance, "data/balance");
        }

        /// <summary>
        /// Delete saved daata from device
        /// </summary>
        public static void DeleteBalance()
        {
            var fileInfo = new FileInfo(Application.persistentDataPath + "/data/balance.xml");
            if (fileInfo.Exists)
                fileInfo.Delete();
        }
    }
}
