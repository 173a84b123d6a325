using System.IO;
using System.Xml.Serialization;
using UnityEngine;

namespace Survival.Interface.Game.Sales
{
    /// <summary>
    /// The player's sale state, kept in data/sales.xml; ActiveSale is null when no sale runs.
    /// </summary>
    [XmlType("sales")]
    public class UserSale
    {
        [XmlElement("sale")]
        public Sale ActiveSale;

        /// <summary>
        /// The saved sales, or none when there is no readable file.
        /// </summary>
        public static UserSale LoadFromPersistentData()
        {
            var serializer = LoadSaveHelper.Serializer(typeof(UserSale), "sales");
            Directory.CreateDirectory(Application.persistentDataPath + "/data/");
            string path;
            if (!LoadSaveHelper.CheckCurrentAndOld("data/sales", out path, serializer))
                return new UserSale();
            return LoadSaveHelper.Load<UserSale>(path) ?? new UserSale();
        }
    }
}
