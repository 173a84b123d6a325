/*
 * Checks the save files: each kind starts from its defaults and loads back what was saved, the
 * item save is written as one encrypted Base64 line and falls back to an earlier save, and the
 * bundled data tables load and refer to each other consistently. Values are compared as
 * XmlSerializer text, so two objects match when they serialise alike, and because saves finish on
 * a background thread the helpers poll a load until it matches.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Serialization;
using Host;
using Survival.Building;
using Survival.Save;
using UnityEngine;
using Xunit;

namespace Survival.Tests
{
    public class SaveTests
    {
        /// <summary>
        /// Serialising both sides gives a by-value comparison for types with no equality of their
        /// own.
        /// </summary>
        static string Xml<T>(T value)
        {
            var text = new StringWriter();
            new XmlSerializer(typeof(T)).Serialize(text, value);
            return text.ToString();
        }

        // Saves run on a background thread: waits until a load gives what was saved.
        static void SavesAndLoadsBack<T>(Func<T> load, Action<T> save, T value)
        {
            save(value);
            // Polls every 20 ms for up to 5000 ms; the assert after it then reports the difference
            // if the save never shows up.
            for (var watch = Stopwatch.StartNew(); Xml(load()) != Xml(value) && watch.ElapsedMilliseconds < 5000;)
                Thread.Sleep(20);
            Assert.Equal(Xml(value), Xml(load()));
        }

        static void DefaultsThenRoundTrip<T>(Func<T> load, Action<T> save, Action<T> change, T defaults = null) where T : class, new()
        {
            var first = load();
            // With no file yet, the first load must equal new T(), or the given defaults for a
            // type whose empty state differs from new T().
            Assert.Equal(Xml(defaults ?? new T()), Xml(first));
            change(first);
            // The changed object is saved and polled back.
            SavesAndLoadsBack(load, save, first);
        }

        [Fact]
        public void EncryptedSaveKeepsABackupAndFallsBackToIt()
        {
            var dir = TestData.NewDir();
            HostGame.Start(dir);
            var main = dir + "/data/items.xml";
            // A fresh directory loads a bag size of 0.
            Assert.Equal(0, SaveItems.LoadFromPersistentData().bagSize);
            SavesAndLoadsBack(SaveItems.LoadFromPersistentData, SaveItems.SaveCurrentItems, new SaveItems { bagSize = 5 });
            // The file is a single line with no readable field name that decodes as Base64.
            var line = File.ReadAllLines(main).Single();
            Assert.DoesNotContain("bag_size", line);
            Assert.NotEmpty(Convert.FromBase64String(line));
            SavesAndLoadsBack(SaveItems.LoadFromPersistentData, SaveItems.SaveCurrentItems, new SaveItems { bagSize = 6 });

            // Cut to 40 characters the file no longer loads, giving null as a missing file does,
            // and LoadFromPersistentData falls back to 5, the save before the last.
            File.WriteAllText(main, line.Substring(0, 40));
            Assert.Null(LoadSaveHelper.Load<SaveItems>(main));
            Assert.Null(LoadSaveHelper.Load<SaveItems>(dir + "/data/none.xml"));
            Assert.Equal(5, SaveItems.LoadFromPersistentData().bagSize);

            // Saves of the same bag started at once: each lands whole.
            var bag = new SaveItems();
            // A large bag is saved twice back to back for each size from 10 to 19, and after
            // waiting the load must equal the bag whole.
            for (var i = 0; i < 20000; i++)
                bag.Items.Add(new PlayerItemsTemplate { itemObjectId = i, itemCount = 1 });
            for (bag.bagSize = 10; bag.bagSize < 20; bag.bagSize++)
            {
                SaveItems.SaveCurrentItems(bag);
                SaveItems.SaveCurrentItems(bag);
                LoadSaveHelper.WaitForSaves();
                Assert.Equal(Xml(bag), Xml(SaveItems.LoadFromPersistentData()));
            }
        }

        [Fact]
        public void EachSaveFileStartsWithDefaultsAndLoadsBackWhatWasSaved()
        {
            var dir = TestData.NewDir();
            HostGame.Start(dir);
            var axe = ParseObjects.instance.items.GetTemplate("Primal_Axe");
            DefaultsThenRoundTrip<SaveItems>(SaveItems.LoadFromPersistentData, SaveItems.SaveCurrentItems, s =>
            {
                s.bagSize = 20;
                s.Items.Add(new PlayerItemsTemplate { itemObjectId = 1, itemCount = 1, itemDurability = 37, isEquipped = true, itemInfo = axe });
            });
            Assert.Equal(axe, SaveItems.LoadFromPersistentData().Items[0].itemInfo);
            DefaultsThenRoundTrip<SaveStats>(SaveStats.LoadFromPersistentData, SaveStats.SaveCurrentStats, s => s.playerStats[StatEnum.HP] = 42);
            DefaultsThenRoundTrip<SaveTemp>(SaveTemp.LoadFromPersistentData, SaveTemp.SaveCurrentTemp, s => { s.diePosition = new Vector3(1, 2, 3); s.PlayerPet = new SavePlayerPet(); });
            DefaultsThenRoundTrip<SavePlayerPosition>(SavePlayerPosition.LoadFromPersistentData, SavePlayerPosition.SaveCurrentPosition, s => s.playerRotation = new Quaternion(0, 1, 0, 0));
            DefaultsThenRoundTrip<SaveTutorial>(SaveTutorial.LoadFromPersistentData, SaveTutorial.SaveCurrentTutorial, s => s.TutorialStep = 3);
            DefaultsThenRoundTrip<SaveChest>(SaveChest.LoadFromPersistentData, SaveChest.SaveCurrentChest, s => s.boxes[7] = new DropBox { items = { new SavePlayerItems { itemName = "Wood", itemCount = 4 } } });
            DefaultsThenRoundTrip<SaveBuildings>(SaveBuildings.LoadFromPersistentData, SaveBuildings.SaveCurrentBuildings, s => s.buildings[3] = new BuildingTemplate { itemId = 28, position = new Vector3(7, 8, 9) });
            DefaultsThenRoundTrip<SaveDespawnedResources>(SaveDespawnedResources.LoadFromPersistentData, SaveDespawnedResources.SaveCurrentDespawnedResources, s => s.despawnAnimals.Add(new ResourceDespawed { id = 9 }));
            // PetsData defaults carry an empty SavePlayerPetCollection, so the change sets it to
            // null to make a difference.
            DefaultsThenRoundTrip<PetsData>(PetsData.LoadFromPersistentData, PetsData.SaveCurrentPets, s => s.PetCollection = null, new PetsData { PetCollection = new SavePlayerPetCollection() });
            DefaultsThenRoundTrip<SavePlayerStatistic>(SavePlayerStatistic.LoadFromPersistentData, SavePlayerStatistic.SaveCurrentStatistic, s => { s.Kills = 3; s.CreateDict["Wood"] = 12; });
            Assert.Equal(3, SavePlayerStatistic.LoadFromPersistentData().GetStatistic().Kills);
            // The balance file is read from the data folder passed in.
            DefaultsThenRoundTrip<BalanceDataCollection>(() => BalanceDataCollection.LoadFromPersistentData(dir + "/data"), BalanceDataCollection.SaveCurrentBalance, s => s.Golds = 250);
            // Default user data is not in the IOS group, so saving IOS is a real change.
            Assert.NotEqual(ABTestVersion.IOS, SaveUserData.LoadFromPersistentData().AbTest);
            SavesAndLoadsBack(SaveUserData.LoadFromPersistentData, SaveUserData.SaveCurrentUserData, new SaveUserData { AbTest = ABTestVersion.IOS });

            // A purchase records its time, so a timed purchase runs from then.
            var purchases = ParseObjects.instance.PurchasesSave = SavePurchases.LoadFromPersistentData();
            Assert.Empty(purchases.Items);
            SavesAndLoadsBack(SavePurchases.LoadFromPersistentData, s => SavePurchases.AddPurchase(new ShopTemplate { name = "Axe" }), purchases);
            // The recorded time lies within the last 60 seconds of network time.
            Assert.InRange((MyNetworkTime.Instance.GetTimeUTC() - purchases.Items.Single().dateTime).TotalSeconds, 0, 60);
        }

        [Fact]
        public void BundledCollectionsLoadAndAgreeWithEachOther()
        {
            HostGame.Start(TestData.NewDir());
            var data = ParseObjects.instance;
            // The defaults table must give a positive starting HP, and both islands must exist as
            // scene resources.
            Assert.True(DefaultCollection.LoadFromTextAsset("data/default").DEFAULT_HP > 0);
            Assert.True(data.scenes.IsResource("Island_1") && data.scenes.IsResource("Island_2"));
            Assert.NotNull(TestCollection.LoadFromTextAsset("data/test"));

            // Every item named by a recipe, NPC drop, taming cost or resource yield must exist as
            // an item template; a taming count of 0 needs no item.
            Func<string, bool> isItem = name => data.items.GetTemplate(name) != null;
            Assert.All(data.recipes.Recipes, r => Assert.True(isItem(r.recipe_name) && r.ingredient.All(i => isItem(i.item_name)), r.recipe_name));
            Assert.All(data.npcs.NPCs, n => Assert.True(n.items.All(i => isItem(i.name)) && (n.tame.count == 0 || isItem(n.tame.item)), n.name));
            Assert.All(data.resources.Resources, r => Assert.True(r.items.All(i => isItem(i.name)), r.name));
            // At least one recipe type lists more than 20 recipes with an empty first argument.
            Assert.Contains(RecipeCollection.types, t => data.recipes.GetRecipeTemplate("", t).Count > 20);
            // In each language no item's localized name comes back as # followed by its raw name.
            foreach (var lang in Localization.languages)
            {
                Localization.instance.SetLanguage(lang, false);
                Assert.All(data.items.Items, i => Assert.NotEqual("#" + i.itemName, i.GetNameLocalization()));
            }
        }
    }
}
