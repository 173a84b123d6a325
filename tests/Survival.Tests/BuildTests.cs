/*
 * Drives a hosted game through scripted commands to check build mode: an item is picked on the
 * build panel, its ghost is set on the ground at a fixed screen point and placed, and then the
 * scene, bag counts and saved building records are read back. NewGame and Place wrap that shared
 * sequence, so after Place exactly one BuildBlock exists. The tests cover a firecamp opening its
 * craft station, the place button following the bag, a chest that can be removed only when empty,
 * and a building that survives a save, quit and load in a new host.
 */
using System.Collections.Generic;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Survival.Tests
{
    /// <summary>
    /// Build mode: buildings placed from the bag, removed, and standing again after a load.
    /// </summary>
    public class BuildTests : Play
    {
        // A screen point on the ground a few steps ahead of the new game's player, right of the bush.
        const string Ground = "1280,220";

        // A new game, played until its controls show, with the items in the bag.
        void NewGame(params string[] items)
        {
            // An unqualified NewGame() would resolve to this params overload with no items and
            // recurse forever, so the base start is named explicitly.
            base.NewGame();
            Run("tick 3");
            // Each listed name gives one item, so listing a name twice gives two.
            foreach (var item in items)
                Give(item, 1);
        }

        // Picks the item on the build panel, puts its ghost on the ground and places it.
        BuildBlock Place(string item)
        {
            Run("tap BuildItems/" + item);
            Run("call PanelInteraction.OnPointerDown " + Ground);
            Run("tap BtnPlace");
            // Single throws unless exactly one BuildBlock exists, so a test that places twice
            // would fail here.
            return Object.FindObjectsOfType<BuildBlock>().Single();
        }

        [Fact]
        public void APlacedFirecampLeavesTheBagCountsAndOpensItsCraftStation()
        {
            NewGame("Firecamp", "Chest");
            Run("tap BtnBuild");
            Assert.Equal("Firecamp", Sprite("BuildItems/Firecamp/Icon"));
            Assert.Equal("1", Text("BuildItems/Chest/Count"));
            var fire = Place("Firecamp");
            // The only Firecamp given was placed, so the bag count drops from 1 to 0.
            Assert.Equal(0, Count("Firecamp"));
            // The saved record is keyed by the block's id and must hold the placed object's world
            // position.
            var saved = MyPlayer.instance.buildings.GetBuildings()[fire.id];
            Assert.Equal(fire.transform.position, (Vector3)saved.position);

            Run("tap BtnBuildDone");
            // With build mode closed, the same ground point now lands on the placed firecamp, so
            // the action button shows its craft icon.
            Run("call PanelInteraction.OnPointerDown " + Ground);
            Assert.Equal("action_craftplacefire", Sprite("PanelInteraction/BtnAction/Icon"));
            Run("tap PanelInteraction/BtnAction");
            Assert.Equal("Firecamp", Text("PlaceHeader/PlaceName"));
            Assert.Equal("Torch", Sprite("Recipe1/Icon"));
            Run("tap BtnClosePlace");
            Run("tap TabBag");
            Run("tap TabEquipment");
            Assert.Equal(" 1", Text("Stat7/Value"));
        }

        [Fact]
        public void PlaceFollowsTheBagWhenTheItemIsDroppedFromIt()
        {
            NewGame("Firecamp");
            Run("tap BtnBuild");
            Run("tap BuildItems/Firecamp");
            Run("call PanelInteraction.OnPointerDown " + Ground);
            Assert.True(Enabled("BtnPlace"));
            Assert.True(Shown("BuildGhost"));
            Run("tap BtnInventory");
            Run("tap Slot4");
            Run("tap BtnDrop");
            Run("call PanelOption.Close");
            // Dropping the only Firecamp from the bag disables placing and hides the ghost while
            // build mode stays open.
            Assert.False(Enabled("BtnPlace"));
            Assert.False(Shown("BuildGhost"));
            game.Run("tap BtnPlace");
            // The tap on the disabled button must leave the scene with no building.
            Assert.Empty(Object.FindObjectsOfType<BuildBlock>());
        }

        [Fact]
        public void APlacedChestIsRemovedBackIntoTheBagUnlessItHoldsThings()
        {
            NewGame("Chest");
            Run("tap BtnBuild");
            var chest = Place("Chest");
            // The chest carries its building's id, which is also the key of its box in
            // playerChest.boxs.
            Assert.Equal(chest.id, chest.GetComponent<PlayerChest>().buildingId);
            // A box holding one Wood makes the chest non-empty.
            MyPlayer.instance.playerChest.boxs[chest.id] = new DropBox { items = { PlayerItemsColection.ItemFoSave("Wood", 1) } };
            var messages = new List<string>();
            Events.instance.AddListener<EventSystemMsg>(e => messages.Add(e.msg));
            Run("call PanelInteraction.OnPointerDown " + Ground);
            Run("tap BtnRemove");
            // Exactly one system message, the refusal, may be raised.
            Assert.Equal(new[] { "Empty the chest before removing it" }, messages);
            // The comparison with null tracks whether the chest still exists, because after
            // removal the same reference compares equal to null.
            Assert.True(chest != null);

            // Emptying the box lets the second remove go through.
            MyPlayer.instance.playerChest.boxs[chest.id].items.Clear();
            Run("call PanelInteraction.OnPointerDown " + Ground);
            Run("tap BtnRemove");
            Assert.True(chest == null);
            Assert.Empty(MyPlayer.instance.buildings.GetBuildings());
            // Removal returns the chest to the bag and to the build panel count, and it drops the
            // saved record.
            Assert.Equal(1, Count("Chest"));
            Assert.Equal("1", Text("BuildItems/Chest/Count"));
        }

        [Fact]
        public void BuildingsStandAgainAfterALoad()
        {
            NewGame("Firecamp");
            Run("tap BtnBuild");
            var position = Place("Firecamp").transform.position;
            Run("tap BtnBuildDone");
            Run("call PanelSettings.SaveAndExit");
            game.Quit();

            // A fresh host on the same directory means only the save file can bring the building
            // back.
            game = HostGame.Start(dir);
            Run("tap BtnLoad");
            Run("tap LoadSlot1");
            // The load must recreate exactly one building, at the saved position and with its
            // craft place type.
            var fire = Object.FindObjectsOfType<BuildBlock>().Single();
            Assert.Equal(position, fire.transform.position);
            Assert.Equal("Firecamp", fire.GetComponent<CraftPlace>().type);
        }
    }
}
