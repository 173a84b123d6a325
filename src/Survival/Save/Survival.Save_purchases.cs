using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;
using Logger = SurvivalTools.Logger;

namespace Survival.Save
{
    /// <summary>
    /// для кого-то сейвы тоже покупки :)
    /// </summary>
    [System.Serializable]
    [XmlType("purchases")]
    public class SavePurchases
    {
        /// <summary>
        /// Each entry records one shop template by name and the time of its last purchase.
        /// </summary>
        [XmlElement("purchases")]
        public List<PurchaseTemplate> Items = new List<PurchaseTemplate>();

        #region static

        /// <summary>
        /// This starts as the data folder. LoadFromPersistentData overwrites it through the out
        /// argument of CheckCurrentAndOld, so it only names the folder until the first load.
        /// </summary>
        static string _path = Application.persistentDataPath + "/data/";

        /// <summary>
        /// Writes an empty purchase list to the given path, so that the following Load has a file
        /// to read.
        /// </summary>
        public static void NewTestCollections(string path)
        {
            SavePurchases new_save = new SavePurchases();

            LoadSaveHelper.Save(path, new_save, "purchases");
        }

        /// <summary>
        /// The directory has to exist before CheckCurrentAndOld runs. When no usable save is found,
        /// an empty one is created, so Load always reads a file at _path.
        /// </summary>
        public static SavePurchases LoadFromPersistentData()
        {
            XmlSerializer serializer = LoadSaveHelper.Serializer(typeof(SavePurchases), "purchases");
            DirectoryInfo info = new DirectoryInfo(Application.persistentDataPath + "/data/");
            if (!info.Exists)
            {
                info.Create();
            }
            // After this call, _path holds the file path chosen by the helper rather than the
            // folder path.
            if (!LoadSaveHelper.CheckCurrentAndOld("data/purchases", out _path, serializer))
            {
                NewTestCollections(_path);
            }

            SavePurchases result = LoadSaveHelper.Load<SavePurchases>(_path);
            return result;
        }

        //добавляем покупку з магазина
        public static void AddPurchase(ShopTemplate shopTemplate)
        {
            // Edits the list already held in memory by ParseObjects and then writes that same
            // object, so memory and disk stay in step.
            SavePurchases save = ParseObjects.instance.PurchasesSave;

            var item = save.Items.FirstOrDefault(itm => itm.name == shopTemplate.name);

            if (item == null)
                save.Items.Add(item = new PurchaseTemplate() { name = shopTemplate.name });
            item.dateTime = MyNetworkTime.Instance.GetTimeUTC();

            LoadSaveHelper.SaveWithBackup("purchases", save, "data/purchases");
        }

        public static void DeletePetsData()
        {
            // Both checks use the same file path; the second one finds nothing if the first delete
            // succeeded.
            var _file = new FileInfo(Application.persistentDataPath + "/data/purchases.xml");
            if (_file.Exists)
                _file.Delete();
            _file = new FileInfo(Application.persistentDataPath + "/data/purchases.xml");
            if (_file.Exists)
                _file.Delete();
        }

        //проверка покупке по имени, бесплатно пот таймауту
        public static bool CheckActive(string name)
        {

            //купленная покупка, может время уже истекло
            ShopTemplate shopTemplate = ParseObjects.instance.shop.GetTemplateWithItem(name);

            //ищем нужную нам по имени
            var item = ParseObjects.instance.PurchasesSave.Items.FirstOrDefault(itm => itm.name == shopTemplate.name);

            //не покупали никогда
            if (item == null)
                return true;

            //может уже истекло время действия покупки
            var current = MyNetworkTime.Instance.GetTimeUTC();

            //подходит по времени
            if (item.dateTime.AddMinutes(shopTemplate.time) > current)
                return false;
            else //время пошло можно покупать бесплатно
                return true;
        }
        #endregion
    }
}
