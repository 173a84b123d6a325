/*
 * Exercises MyPlayer directly in a freshly hosted game, without the UI: items, eating, crafting,
 * equipment, gathering, combat, pets, buildings, death and saving. Each test starts with
 * NewPlayer, records raised events with Listen and creates world objects with Spawn, which builds
 * a bare GameObject carrying just the given UniqueObject component and its ids. Expected numbers
 * come from the bundled templates, such as stack sizes, recipe yields and item stats, and are read
 * back through stats, item counts and the statistic counters.
 */
using System.Collections.Generic;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Survival.Tests
{
    /// <summary>
    /// The player model, called on MyPlayer as the game calls it, in a freshly built game.
    /// </summary>
    public class PlayerTests
    {
        /// <summary>
        /// Each call starts a new host in a fresh directory, so no save from another test is
        /// loaded, and returns the new MyPlayer.instance after NewGame.
        /// </summary>
        static MyPlayer NewPlayer()
        {
            HostGame.Start(TestData.NewDir());
            MyPlayer.instance.NewGame();
            return MyPlayer.instance;
        }

        /// <summary>
        /// The listener stays registered for the rest of the game, so it collects only events
        /// raised after this call.
        /// </summary>
        static List<T> Listen<T>() where T : GameEvent
        {
            var raised = new List<T>();
            Events.instance.AddListener<T>(e => raised.Add(e));
            return raised;
        }

        /// <summary>
        /// Single throws unless adding one item made exactly one entry, which gives the test a
        /// handle to that item.
        /// </summary>
        static PlayerItemsTemplate Give(MyPlayer p, string name)
        {
            return p.AddItem(name, 1, "Test").Single();
        }

        /// <summary>
        /// uniqueId is what despawn events report back and typeId is the key the statistics count
        /// under, as 101 and 3 for the tree below.
        /// </summary>
        static T Spawn<T>(string name, int uniqueId, int typeId, string tag = "Untagged") where T : UniqueObject
        {
            var go = new GameObject(name);
            go.tag = tag;
            var obj = go.AddComponent<T>();
            obj.uniqueId = uniqueId;
            obj.typeId = typeId;
            return obj;
        }

        static float Stat(MyPlayer p, StatEnum stat)
        {
            return p.stats.GetStatValue(stat);
        }

        [Fact]
        public void AddingStacksUpAndAFullBagDropsTheRest()
        {
            var p = NewPlayer();
            var updates = Listen<EventItemUpdateCount>();
            // 25 + 10 lychees fill one stack of 20 and leave 15 in a second, so a stack of this
            // item holds at most 20.
            p.AddItem("Blue_Lychee", 25, "Test");
            p.AddItem("Blue_Lychee", 10, "Test");
            Assert.Equal(new[] { 20, 15 }, p.items.GetItemsWithName("Blue_Lychee").Select(i => i.itemCount));
            // Update deltas and the creation statistic both add up to 35, the amount given.
            Assert.Equal(35, updates.Sum(u => u.delta));
            Assert.Equal(35, p.statistic.CreateDict["Blue_Lychee"]);

            // With the bag size set to the two stacks already held, room is left only in the
            // part-filled stack: 5 more fit (15 + 5 = 20), 6 do not.
            p.bag.size = p.items.Items.Count;
            Assert.True(p.CheckAddItem("Blue_Lychee", 5));
            Assert.False(p.CheckAddItem("Blue_Lychee", 6));
            var dropped = Listen<EventPlayerDropItem>();
            var messages = Listen<EventSystemMsg>();
            // Wood would need a new slot, so all 3 are dropped instead, with one drop event and
            // one system message.
            p.AddItem(PlayerItemsColection.ItemFoSave("Wood", 3), "Test");
            Assert.Equal(0, p.items.GetItemCountByTemplateId("Wood"));
            Assert.Equal(3, dropped.Single().items.Single().itemCount);
            Assert.Single(messages);
        }

        [Fact]
        public void StartItemsAreAddedSilently()
        {
            var p = NewPlayer();
            var updates = Listen<EventItemUpdateCount>();
            // Tutorial start items raise no update events and count in no creation statistic, yet
            // 15 lychees arrive and become the current food.
            p.AddStartItemsTutorial();
            Assert.Empty(updates);
            Assert.Empty(p.statistic.CreateDict);
            Assert.Equal(15, p.items.GetItemCountByTemplateId("Blue_Lychee"));
            Assert.Equal("Blue_Lychee", PanelFood.instance.GetCurrentFoodName());
        }

        [Fact]
        public void EatingChangesHpAndFoodAndUsesTheStackUp()
        {
            var p = NewPlayer();
            p.AddItem("Raw_Meat", 2, "Test");
            // One raw meat is eaten after the food cut; the test expects FOOD 60 and HP 95, and
            // the stack goes from 2 to 1.
            p.AddFood(-50);
            var meat = p.items.GetItemWithName("Raw_Meat");
            p.ActionItem(meat);
            Assert.Equal(60, Stat(p, StatEnum.FOOD));
            Assert.Equal(95, Stat(p, StatEnum.HP));
            Assert.Equal(1, meat.itemCount);
            var deleted = Listen<EventItemDelete>();
            // UseItem on the last piece removes the stack and raises EventItemDelete carrying that
            // same object.
            p.UseItem(meat);
            Assert.Null(p.items.GetItemWithName("Raw_Meat"));
            Assert.Same(meat, deleted.Single().item);
        }

        [Fact]
        public void DeletingByNameAndByIdTakesSmallStacksFirst()
        {
            var p = NewPlayer();
            // 120 wood makes stacks of 50, 50 and 20; deleting 30 empties the 20 first and takes
            // 10 from a 50, leaving 40 and 50.
            p.AddItem("Wood", 120, "Test");
            p.DeleteItem("Wood", 30);
            Assert.Equal(new[] { 40, 50 }, p.items.GetItemsWithName("Wood").Select(i => i.itemCount).OrderBy(c => c));
            // Deleting by template id takes the remaining 90 and also leaves pullItemId empty.
            p.DeleteItem(ParseObjects.instance.items.GetTemplate("Wood").itemId, 90);
            Assert.Empty(p.items.Items);
            Assert.Empty(p.pullItemId);
        }

        [Fact]
        public void CraftingTakesIngredientsAndAddsTheProduct()
        {
            var p = NewPlayer();
            p.AddItem("Wood", 4, "Test");
            p.AddItem("Stone", 3, "Test");
            var recipe = ParseObjects.instance.recipes.GetRecipe("Primal_Arrow");
            // 4 wood and 3 stone allow only three crafts, so four fail the check.
            Assert.False(p.items.CheckCraft(recipe, 4));
            // Each craft uses 1 wood and 1 stone and yields 10 arrows: 3 crafts give 30, leave 1
            // wood and no stone, and count 30 crafted items.
            p.CraftItem(recipe, 3);
            Assert.Equal(30, p.items.GetItemCountByTemplateId("Primal_Arrow"));
            Assert.Equal(1, p.items.GetItemCountByTemplateId("Wood"));
            Assert.Equal(0, p.items.GetItemCountByTemplateId("Stone"));
            Assert.Equal(30, p.statistic.CraftItem);
        }

        [Fact]
        public void TwoHandedItemFreesBothArmsAndOneHandedItemFreesIt()
        {
            var p = NewPlayer();
            var axe = Give(p, "Primal_Axe");
            var torch = Give(p, "Torch");
            var lance = Give(p, "Primal_Lance");
            p.EquipItem(axe, true);
            p.EquipItem(torch, true);
            // The two-handed lance unequips both the axe and the torch; equipping the torch then
            // unequips the lance, and UnEquipTorch leaves nothing equipped.
            p.EquipItem(lance, true);
            Assert.False(axe.isEquipped);
            Assert.False(torch.isEquipped);
            Assert.Same(lance, p.items.GetItemInMainArm());
            p.EquipItem(torch, true);
            Assert.False(lance.isEquipped);
            p.UnEquipTorch();
            Assert.Empty(p.items.GetItemsEqip());
        }

        [Fact]
        public void QuickEquipTakesToolAndReturnGivesBackTheHand()
        {
            var p = NewPlayer();
            var axe = Give(p, "Primal_Axe");
            Give(p, "Primal_Pickaxe");
            var golden = Give(p, "Golden_Pickaxe");
            p.EquipItem(axe, true);
            // GetMaxItemByTemplateSubtype picks the golden pickaxe over the primal one; quick
            // equip swaps it in, and QuickReturnItem puts the axe back in the main arm.
            p.QuickEquipItem(p.items.GetMaxItemByTemplateSubtype(WeaponType.Pickaxe), true, true);
            Assert.Same(golden, p.items.GetItemInMainArm());
            Assert.False(axe.isEquipped);
            p.QuickReturnItem();
            Assert.Same(axe, p.items.GetItemInMainArm());
            Assert.False(golden.isEquipped);
        }

        [Fact]
        public void EquipmentSetsStatsAndKeepsTheHpShare()
        {
            var p = NewPlayer();
            // 50 of 100 HP is a half share; jacket and helmet raise max HP to 110 and HP to 55 to
            // keep the half, and removing the jacket takes off 10 max HP and 5 defense, so HP
            // falls back to 50.
            p.AddHP("Test", -50);
            p.EquipItem(Give(p, "Leather_Jacket"), true);
            p.EquipItem(Give(p, "Leather_Helmet"), true);
            Assert.Equal(110, Stat(p, StatEnum.MAX_HP));
            Assert.Equal(55, Stat(p, StatEnum.HP));
            Assert.Equal(8, Stat(p, StatEnum.DEFENSE));
            p.UnEquipItem(EquipedSlot.Body);
            Assert.Equal(100, Stat(p, StatEnum.MAX_HP));
            Assert.Equal(50, Stat(p, StatEnum.HP));
            Assert.Equal(3, Stat(p, StatEnum.DEFENSE));
        }

        [Fact]
        public void WornOutWeaponBreaksAndASpareIsEquipped()
        {
            var p = NewPlayer();
            var clubs = p.AddItem("Wooden_Club", 2, "Test");
            p.EquipItem(clubs[0], true);
            EquipedSlot[] arm = { EquipedSlot.RightArm };
            // One use with 8 wear leaves the club at 72; at 5 durability the next 8 breaks it, it
            // leaves the bag and the spare club goes to the main arm.
            p.UpdateDurabilityWeapon(8, arm);
            Assert.Equal(72, clubs[0].itemDurability);
            p.items.UpdateItemDurability(clubs[0], 5);
            p.UpdateDurabilityWeapon(8, arm);
            Assert.DoesNotContain(clubs[0], p.items.Items);
            Assert.Same(clubs[1], p.items.GetItemInMainArm());
        }

        [Fact]
        public void GatheringATreeGivesWoodUntilItDespawns()
        {
            var p = NewPlayer();
            var axe = Give(p, "Golden_Axe");
            p.EquipItem(axe, true);
            var tree = Spawn<ResourceObject>("Tree", 101, 3);
            var rt = ParseObjects.instance.resources.GetResource(3);
            var despawns = Listen<EventResourceDespawn>();
            // Ten hits with the golden axe give 15 wood in all, despawn the tree once by id 101,
            // disable its object and count one gathered tree under id 3.
            for (int hit = 0; hit < 10; hit++)
                p.ResourceGather(tree, rt);
            Assert.Equal(15, p.items.GetItemCountByTemplateId("Wood"));
            Assert.Equal(101, despawns.Single().objectUniqueId);
            Assert.False(tree.gameObject.activeSelf);
            Assert.Equal(1, p.statistic.ResourcesDict[3]);
            // 300 - 5 * 15 = 225: the axe loses 75 durability over the ten hits.
            Assert.Equal(300 - 5 * 15, axe.itemDurability);
            // The tree's id is also kept in the player's list of despawned resources.
            Assert.Contains(p.resources.GetDespawed(), d => d.id == 101);
        }

        [Fact]
        public void LeftHandToolAddsItsOwnAttackWhenGathering()
        {
            var p = NewPlayer();
            p.EquipItem(Give(p, "Primal_Axe"), true);
            // With a stone hatchet in the left hand beside the primal axe, two hits give no wood
            // and the third gives 3.
            p.EquipItem(Give(p, "Stone_Hatchet"), true);
            var tree = Spawn<ResourceObject>("Tree", 102, 3);
            var rt = ParseObjects.instance.resources.GetResource(3);
            p.ResourceGather(tree, rt);
            p.ResourceGather(tree, rt);
            Assert.Equal(0, p.items.GetItemCountByTemplateId("Wood"));
            p.ResourceGather(tree, rt);
            Assert.Equal(3, p.items.GetItemCountByTemplateId("Wood"));
        }

        [Fact]
        public void KillingAnAnimalGivesItsAward()
        {
            var p = NewPlayer();
            var boar = Spawn<AnimalObject>("Boar", 201, 5, "Animals");
            var despawns = Listen<EventAnimalDespawn>();
            // The first 50-damage hit leaves the boar alive; the second kills it, despawns id 201
            // and awards 4 raw meat and 2 leather.
            p.Attack(boar.transform, 50);
            Assert.Empty(despawns);
            p.Attack(boar.transform, 50);
            Assert.Equal(201, despawns.Single().objectUniqueId);
            Assert.Equal(4, p.items.GetItemCountByTemplateId("Raw_Meat"));
            Assert.Equal(2, p.items.GetItemCountByTemplateId("Leather"));
            Assert.Equal(1, p.statistic.KillsDict[5]);
            Assert.False(boar.gameObject.activeSelf);
        }

        [Fact]
        public void DefenseCutsDamageAndWearsTheArmor()
        {
            var p = NewPlayer();
            var jacket = Give(p, "Leather_Jacket");
            p.EquipItem(jacket, true);
            // A 20-damage hit takes 19 HP from 110 and wears the jacket from 150 to 131; the
            // damage statistic records the reduced 19.
            p.PlayerAttacked(Spawn<AnimalObject>("Boar", 202, 5), 20);
            Assert.Equal(110 - 19, Stat(p, StatEnum.HP));
            Assert.Equal(150 - 19, jacket.itemDurability);
            Assert.Equal(19, p.statistic.GetDamage);
        }

        [Fact]
        public void RidingPetTakesTheDamageAndDies()
        {
            var p = NewPlayer();
            SaveController.CurrentSlot = 0;
            var dodo = ParseObjects.instance.npcs.GetTemplateByName("Dodo");
            p.petCollection.BuyPet(dodo, NPCColorEnum.NORMAL);
            p.petCollection.CallPet("Dodo", NPCColorEnum.NORMAL);
            p.pet.isRiding = true;
            var dies = Listen<EventTamePetDie>();
            // While riding, the pet takes the 30 damage instead: the Dodo drops from 50 to 20 and
            // the player stays at 100; the next 30 kills it, raises one EventTamePetDie and leaves
            // the called pet uninitialised.
            p.PlayerAttacked(Spawn<AnimalObject>("Boar", 203, 5), 30);
            Assert.Equal(20, p.petCollection.GetHP("Dodo"));
            Assert.Equal(100, Stat(p, StatEnum.HP));
            p.PlayerAttacked(Spawn<AnimalObject>("Boar", 204, 5), 30);
            Assert.Same(dodo, dies.Single().Template);
            Assert.True(p.petCollection.isDie("Dodo"));
            Assert.False(p.pet.IsInit);
            // Resurrect on the collection brings the Dodo back at its full 50 HP.
            p.petCollection.Resurrect(dodo);
            Assert.Equal(50, p.petCollection.GetHP("Dodo"));
        }

        [Fact]
        public void BuildingIsPlacedFromAnItemAndGivenBack()
        {
            var p = NewPlayer();
            Give(p, "Chest");
            int chest = ParseObjects.instance.items.GetTemplate("Chest").itemId;
            // Placing the chest uses up its item and counts one build.
            p.BuildingSpawn(chest, 501, new Vector3(1, 0, 2), 90);
            Assert.Equal(0, p.items.GetItemCountByTemplateId("Chest"));
            Assert.Equal(1, p.statistic.Builds);
            // A chest holding items stays on despawn; once emptied it is removed and the chest
            // item returns to the bag.
            p.playerChest.boxs[501] = new DropBox { items = { PlayerItemsColection.ItemFoSave("Wood", 1) } };
            p.BuildingDespawn(501);
            Assert.True(p.buildings.GetBuildings().ContainsKey(501));
            p.playerChest.boxs[501].items.Clear();
            p.BuildingDespawn(501);
            Assert.Empty(p.buildings.GetBuildings());
            Assert.Equal(1, p.items.GetItemCountByTemplateId("Chest"));
        }

        [Fact]
        public void DeathAtZeroHpAndResurrectRefills()
        {
            var p = NewPlayer();
            // -500 food stops at 0, and AddOxygen returns the new value, 100 - 30 = 70.
            p.AddFood(-500);
            Assert.Equal(70, p.AddOxygen(-30));
            var dies = Listen<EventPlayerDie>();
            // -150 HP stops at 0, raises one death event and counts one death; Resurrect then
            // refills HP, food and oxygen to 100.
            p.AddHP("Test", -150);
            Assert.Equal(0, Stat(p, StatEnum.HP));
            Assert.Equal(0, Stat(p, StatEnum.FOOD));
            Assert.Single(dies);
            Assert.Equal(1, p.statistic.Deads);
            p.Resurrect();
            Assert.Equal(100, Stat(p, StatEnum.HP));
            Assert.Equal(100, Stat(p, StatEnum.FOOD));
            Assert.Equal(100, Stat(p, StatEnum.OXYGEN));
        }

        [Fact]
        public void BedPositionIsKeptWithItsRegion()
        {
            var p = NewPlayer();
            // The bed keeps the region of the current island.
            p.SetBedPosition(new Vector3(1, 2, 3), new Vector3(4, 5, 6));
            Assert.Equal(SceneIsland.instance.Region, p.bedRegion);
            // SaveTrashData stores the bed before it is deleted, so Load brings back (1, 2, 3).
            p.SaveTrashData();
            p.DeleteBedPosition();
            Assert.Equal(Vector3.zero, p.bedPosition);
            p.Load();
            Assert.Equal(new Vector3(1, 2, 3), p.bedPosition);
        }

        [Fact]
        public void RewardsKeptOutOfProgressAreNotCounted()
        {
            var p = NewPlayer();
            var awards = new RouletteAwards();
            awards.items.Add(new ShopTemplateActionsItems("Wood", 5));
            // The final true keeps these roulette awards out of the creation statistic, though the
            // 5 wood still arrive.
            p.AddItem(awards, "Test", true);
            Assert.Equal(5, p.items.GetItemCountByTemplateId("Wood"));
            Assert.Empty(p.statistic.CreateDict);
        }

        [Fact]
        public void SaveAndLoadGiveBackTheSamePlayer()
        {
            var p = NewPlayer();
            p.AddItem("Wood", 60, "Test");
            var axe = Give(p, "Primal_Axe");
            p.EquipItem(axe, true);
            p.items.UpdateItemDurability(axe, 42);
            p.AddHP("Test", -30);
            var dodo = ParseObjects.instance.npcs.GetTemplateByName("Dodo");
            p.petCollection.BuyPet(dodo, NPCColorEnum.NORMAL);
            p.petCollection.BuyColor("Dodo", NPCColorEnum.RED);
            // The Dodo is called in the bought red colour so that the saved pet carries a colour.
            p.petCollection.CallPet("Dodo", NPCColorEnum.RED);
            UserControlPerson.instance.transform.position = new Vector3(10, 0, 5);
            // Both save parts are written before NewGame replaces the player, and Load rebuilds q
            // from them.
            p.SaveMainData();
            p.SaveTrashData();

            p.NewGame();
            var q = MyPlayer.instance;
            q.Load();
            // Items are compared through Describe, per item and in order.
            Assert.Equal(p.items.Items.Select(Describe), q.items.Items.Select(Describe));
            Assert.Equal(p.bag.size, q.bag.size);
            // HP 70 is 100 - 30, and attack 10 is checked with the axe equipped again after
            // loading.
            Assert.Equal(70, q.stats.GetStatValue(StatEnum.HP));
            Assert.Equal(10, q.stats.GetStatValue(StatEnum.ATTACK));
            Assert.Equal(new Vector3(10, 0, 5), q.savePosition);
            Assert.Same(dodo, q.pet.template);
            Assert.Equal(NPCColorEnum.RED, q.pet.color);
            Assert.True(q.petCollection.isBuyColor("Dodo", NPCColorEnum.RED));
        }

        /// <summary>
        /// Joins id, name, count, durability and an E for equipped into one string, so whole item
        /// lists compare with Assert.Equal.
        /// </summary>
        static string Describe(PlayerItemsTemplate i)
        {
            return i.itemObjectId + ":" + i.itemInfo.itemName + "x" + i.itemCount + "/" + i.itemDurability + (i.isEquipped ? "E" : "");
        }
    }
}
