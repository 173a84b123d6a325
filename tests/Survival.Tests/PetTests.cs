/*
 * Drives the pet tab of a hosted game through text commands passed to Run, then checks labels,
 * sprites and shown objects by their scene paths, along with the player's pet collection.
 * TameDodo, Reopen and KillDodo build the common start: the Dodo tamed with 50 eggs, then called,
 * dropped to zero HP and the tab opened again, which leaves a ten-minute revive timer in the
 * current save slot. Timer tests read that timer from the PetTimerChecker in the scene and move
 * time on with game.Tick in seconds.
 */
using System.Collections.Generic;
using System.Linq;
using Host;
using Survival.Interface.Game.Pet;
using UnityEngine;
using Xunit;

namespace Survival.Tests
{
    /// <summary>
    /// The pet tab played through the host: preview, tame and revive with items, colours, call and
    /// dismiss, the list's statuses and the revive timers.
    /// </summary>
    public class PetTests : Play
    {
        /// <summary>
        /// Read again on every use, so after a reload it gives the collection of the new
        /// MyPlayer.instance.
        /// </summary>
        static PlayerPetCollection Pets { get { return MyPlayer.instance.petCollection; } }

        /// <summary>
        /// Looked up in the scene on every read rather than cached, so it follows whichever checker
        /// the current scene holds.
        /// </summary>
        static PetTimerChecker Checker { get { return UnityEngine.Object.FindObjectOfType<PetTimerChecker>(); } }

        /// <summary>A new game on the pet tab with the Dodo tamed by the player.</summary>
        void TameDodo()
        {
            Open("TabPet");
            // Fifty eggs is exactly the Dodo's taming price, so the bag holds none afterwards; the
            // revive test relies on this when it expects 0/10.
            Give("DodoEgg", 50);
            Run("tap PetDodo");
            Run("tap BtnTame");
        }

        /// <summary>The pet tab opened again, as after playing.</summary>
        void Reopen()
        {
            // Closing and reopening the tab through the Bag group lets labels and statuses show
            // changes made straight on the model, such as SetHP or AddHP.
            Run("call PanelOption.Close");
            Run("call PanelOption.ShowGroup Bag");
            Run("tap TabPet");
        }

        /// <summary>The called Dodo loses all its HP in a fight.</summary>
        void KillDodo()
        {
            // The pet must be called first so that MyPlayer.instance.pet is the Dodo; the panel is
            // closed before the damage, as in play.
            Run("tap BtnSelectPet");
            Run("call PanelOption.Close");
            // 1000 is far above the Dodo's 50 HP, so it drops to zero and the tests expect a
            // revive timer to start from this death.
            MyPlayer.instance.pet.AddHP(-1000);
            Reopen();
        }

        [Fact]
        public void APetIsPreviewedWithNameHpAndAttack()
        {
            // With nothing tamed the Dodo is previewed first, and HP shows the bare maximum 50
            // instead of current over max.
            Open("TabPet");
            Assert.Equal("Dodo", Text("PetName"));
            Assert.Equal("50", Text("HP"));
            Assert.Equal("3", Text("Attack"));
            Assert.True(Shown("NpcParent/Dodo"));
            Run("tap PetPterodactyl");
            Assert.Equal("Pterodactyl", Text("PetName"));
            Assert.Equal("15", Text("Attack"));
            Assert.True(Shown("PetPterodactyl/Selected"));
            Assert.False(Shown("PetDodo/Selected"));
            Assert.False(Shown("NpcParent/Dodo"));
            Assert.True(Shown("NpcParent/Pterodactyl"));
            // The info window replaces the pet window until it is closed.
            Run("tap BtnInfo");
            Assert.Equal("A flying lizard.", Text("PetInfo/Info"));
            Assert.False(Shown("PetWindow"));
            Run("tap BtnClosePetInfo");
            Assert.True(Shown("PetWindow"));

            // Once tamed, HP reads current over max: the 120 set directly against the
            // Pterodactyl's 200.
            Give("PterodactylEgg", 100);
            Run("tap BtnTame");
            Pets.SetHP("Pterodactyl", 120);
            Run("tap PetPterodactyl");
            Assert.Equal("120/200", Text("HP"));
        }

        [Fact]
        public void TamingTakesTheItems()
        {
            Open("TabPet");
            Give("DodoEgg", 60);
            Run("tap PetDodo");
            // Have reads held over needed, 60 against a price of 50, so the button offers Tame;
            // taming leaves 60 - 50 = 10 eggs.
            Assert.Equal("60/50", Text("PanelTameBuy/Have"));
            Assert.Equal("Tame", Text("BtnTame/Status"));
            Run("tap BtnTame");
            Assert.True(Pets.isTame("Dodo"));
            Assert.Equal(10, Count("DodoEgg"));
            Assert.Equal("50/50", Text("HP"));
            Assert.False(Shown("PanelBuy"));
            Assert.Equal("pet_alive", Sprite("PetDodo/Status"));
            Assert.True(Shown("BtnSelectPet"));
            // A tamed pet shows its colour list, where colour 1 costs 500 gold.
            Assert.Equal("500", Text("Colors/Item_1/Cost"));
        }

        [Fact]
        public void TooFewItemsSendTheirWayToGetThem()
        {
            // Three ways of getting a missing item are checked in turn: the Dodo egg opens a place
            // info panel, the Pterodactyl egg the roulette, and the dino_pteranodon item the shop
            // tab.
            Open("TabPet");
            Give("DodoEgg", 3);
            Run("tap PetDodo");
            Assert.Equal("3/50", Text("PanelTameBuy/Have"));
            Assert.Equal("Get", Text("BtnTame/Status"));
            // With 3 of 50 the button only shows where to get eggs; nothing is taken and the Dodo
            // stays wild.
            Run("tap BtnTame");
            Assert.False(Pets.isTame("Dodo"));
            Assert.Equal(3, Count("DodoEgg"));
            Assert.Equal("Dodo egg", Text("PetInfoPlace/Name"));
            Run("tap BtnClosePetInfoPlace");

            Run("tap PetPterodactyl");
            Run("tap BtnTame");
            Assert.True(Shown("PanelRoulette"));
            Run("tap BtnCloseRoulette");

            Run("tap Petdino_pteranodon");
            Run("tap BtnTame");
            Assert.True(On("TabShop"));
            Assert.False(Pets.isTame("dino_pteranodon"));
        }

        [Fact]
        public void ADeadPetIsRevivedWithItems()
        {
            TameDodo();
            KillDodo();
            // A dead pet costs 10 eggs to revive, a fifth of its taming price, and its timer
            // starts at the full ten minutes.
            Assert.Equal("pet_die", Sprite("PetDodo/Status"));
            Assert.Equal("0/50", Text("HP"));
            Assert.Equal("Get", Text("BtnTame/Status"));
            Assert.Equal("0/10", Text("PanelTameBuy/Have"));
            Assert.Equal("00:10:00", Text("ResTimer/Time"));

            // With exactly 10 eggs the button becomes Resurrect; reviving restores the full 50 HP,
            // spends every egg, hides the timer and ticks the default colour 0 again.
            Give("DodoEgg", 10);
            Run("tap PetDodo");
            Assert.Equal("Resurrect", Text("BtnTame/Status"));
            Run("tap BtnTame");
            Assert.Equal(50f, Pets.GetHP("Dodo"));
            Assert.Equal(0, Count("DodoEgg"));
            Assert.Equal("pet_alive", Sprite("PetDodo/Status"));
            Assert.True(Shown("Colors/Item_0/Selected"));
            Assert.False(Shown("ResTimer"));
            // Timers are kept per save slot, and the current slot's list must be empty after an
            // item revive, not just its label hidden.
            Assert.Empty(Checker.Timers.Timers[SaveController.CurrentSlot]);
        }

        [Fact]
        public void AColourIsBoughtForGoldAndThePetCalledInIt()
        {
            TameDodo();
            Assert.Equal("500", Text("Colors/Item_1/Cost"));
            Assert.True(Shown("Colors/Item_0/Selected"));
            // With no gold, buying sends the player to the gold page of the shop and the colour
            // stays unbought.
            Run("tap Colors/Item_1");
            Run("tap BtnBuyColor");
            Assert.False(Pets.isBuyColor("Dodo", NPCColorEnum.RED));
            Assert.True(On("TabShop"));
            Assert.Equal(ShopItemType.GOLD, SceneOption.instance.panelShop.selectType);

            // 1100 - 500 leaves 600.
            Balance.golds = 1100;
            Run("tap TabPet");
            Run("tap Colors/Item_1");
            Run("tap BtnBuyColor");
            Assert.Equal(600, Balance.golds);
            Assert.True(Pets.isBuyColor("Dodo", NPCColorEnum.RED));
            Assert.False(Pets.isBuyColor("Dodo", NPCColorEnum.GREEN));
            Assert.False(Shown("Colors/Item_1/Cost"));
            Assert.True(Shown("Colors/Item_1/Selected"));
            // Tapping buy on a colour already owned spends nothing, so gold stays at 600.
            Run("tap BtnBuyColor");
            Assert.Equal(600, Balance.golds);
            Run("tap BtnSelectPet");
            Assert.Equal(NPCColorEnum.RED, MyPlayer.instance.pet.color);
            Assert.True(Shown("BtnUnSelectPet"));

            // An unbought colour is ticked, but the pet comes out in its own.
            Run("tap Colors/Item_2");
            Assert.True(Shown("Colors/Item_2/Selected"));
            Assert.False(Shown("Colors/Item_1/Selected"));
            Assert.True(Shown("BtnSelectPet"));
            Run("tap BtnSelectPet");
            Assert.Equal(NPCColorEnum.RED, MyPlayer.instance.pet.color);
        }

        [Fact]
        public void APetIsCalledAndDismissed()
        {
            TameDodo();
            // The listener collects each EventPetCall so the test can check that one call raises
            // exactly one event.
            var called = new List<EventPetCall>();
            Events.instance.AddListener<EventPetCall>(e => called.Add(e));
            Run("tap BtnSelectPet");
            Assert.Equal("Dodo", MyPlayer.instance.pet.template.name);
            Assert.Single(called);
            Assert.Equal("pet_call", Sprite("PetDodo/Status"));
            Assert.False(Shown("BtnSelectPet"));
            Run("tap BtnUnSelectPet");
            // After dismissal the pet object remains but is no longer initialised.
            Assert.False(MyPlayer.instance.pet.IsInit);
            Assert.Equal("pet_alive", Sprite("PetDodo/Status"));
            Assert.True(Shown("BtnSelectPet"));
        }

        [Fact]
        public void TheListShowsEachPetsStatus()
        {
            TameDodo();
            Give("PterodactylEgg", 100);
            Run("tap PetPterodactyl");
            Run("tap BtnTame");
            Give("KentrosaurusEgg", 100);
            Run("tap PetKentrosaurus");
            Run("tap BtnTame");
            Run("tap BtnSelectPet");
            // The list covers four states: Dodo alive, Pterodactyl dead at 0 HP, Kentrosaurus
            // called as the last one tamed and selected, and dino_pteranodon not tamed.
            Pets.SetHP("Pterodactyl", 0);
            Reopen();
            Assert.Equal("pet_alive", Sprite("PetDodo/Status"));
            Assert.Equal("pet_die", Sprite("PetPterodactyl/Status"));
            Assert.Equal("pet_call", Sprite("PetKentrosaurus/Status"));
            Assert.Equal("pet_not_tame", Sprite("Petdino_pteranodon/Status"));
        }

        [Fact]
        public void ADeadPetRevivesWhenItsTimerRunsOut()
        {
            TameDodo();
            KillDodo();
            // The timer ends 600 seconds from now, allowing up to one second already gone.
            var timer = Checker.Timers.Timers[SaveController.CurrentSlot].Find(t => t.DinoName == "Dodo");
            Assert.InRange((timer.EndTime - MyNetworkTime.Instance.GetTimeUTC()).TotalSeconds, 599, 600);
            // Halfway, at 300 of 600 seconds, the label reads 00:05:00 and the pet is still dead.
            game.Tick(300);
            Assert.Equal("00:05:00", Text("ResTimer/Time"));
            Assert.True(Pets.isDie("Dodo"));
            // 300 + 302 = 602 seconds passes the end, so the Dodo comes back at its full 50 HP and
            // its timer is dropped from the slot's list.
            game.Tick(302);
            Assert.False(Pets.isDie("Dodo"));
            Assert.Equal("pet_alive", Sprite("PetDodo/Status"));
            Assert.Equal("50/50", Text("HP"));
            Assert.False(Shown("ResTimer"));
            Assert.Empty(Checker.Timers.Timers[SaveController.CurrentSlot]);
        }

        [Fact]
        public void ACheckerGoneWithItsSceneNeitherRevivesNorTimesPets()
        {
            TameDodo();
            KillDodo();
            // The list is taken before the checker goes, because Checker searches the scene again
            // on each read.
            var timers = Checker.Timers.Timers[SaveController.CurrentSlot];
            // As a scene unload destroys it.
            UnityEngine.Object.Destroy(Checker.gameObject);
            // 601 seconds is past the end, yet with no checker the Dodo stays dead.
            game.Tick(601);
            Assert.True(Pets.isDie("Dodo"));

            Give("PterodactylEgg", 100);
            Run("tap PetPterodactyl");
            Run("tap BtnTame");
            Run("tap BtnSelectPet");
            Run("call PanelOption.Close");
            // A death with no checker adds no timer: the Pterodactyl is missing from the list kept
            // above.
            MyPlayer.instance.pet.AddHP(-1000);
            Assert.True(Pets.isDie("Pterodactyl"));
            Assert.DoesNotContain(timers, t => t.DinoName == "Pterodactyl");
        }

        [Fact]
        public void ReviveTimersAreSavedAndLoadedWithTheGame()
        {
            TameDodo();
            KillDodo();
            // The checker works on the very collection ParseObjects.instance holds, not on a copy
            // of it.
            Assert.Same(ParseObjects.instance.TimerResPetCollection, Checker.Timers);
            // Slot 0 holds one timer only, the Dodo's, and its end time is kept to compare after
            // the reload.
            var end = Checker.Timers.Timers[0].Single().EndTime;
            Run("call SaveManager.SaveData");
            // The save must finish before the game quits and a new one is started on the same
            // directory.
            SaveController.WaitForSaves();
            game.Quit();

            game = HostGame.Start(dir);
            Run("tap BtnLoad");
            Run("tap LoadSlot1");
            Assert.True(Pets.isDie("Dodo"));
            // The loaded timer keeps the saved end time, and 601 seconds later it revives the
            // Dodo.
            Assert.Equal(end, Checker.Timers.Timers[SaveController.CurrentSlot].Single().EndTime);
            game.Tick(601);
            Assert.False(Pets.isDie("Dodo"));
        }

        [Fact]
        public void ThePreviewTurnsWithAFingerDrag()
        {
            Open("TabPet");
            var touch = UnityEngine.Object.FindObjectOfType<PetPanelUITouch>();
            // CurrentPet is the previewed model, whose rotation is compared before and after the
            // drag.
            var pet = touch.CurrentPet;
            Assert.Equal("Dodo", pet.name);
            var start = pet.rotation;
            Run("touch 0 Began 100,100");
            Run("call PetPanelUITouch.OnPointerDown 100,100");
            // A 30-pixel move to the right while pressed turns the model 30 degrees about
            // -Vector3.up, one degree per pixel.
            Run("touch 0 Moved 130,100");
            Assert.True(Quaternion.AngleAxis(30, -Vector3.up) == pet.rotation);
            Assert.False(start == pet.rotation);
            Run("call PetPanelUITouch.OnPointerUp 130,100");
            // After pointer up, further moves leave the rotation where it was.
            Run("touch 0 Moved 200,100");
            Assert.True(Quaternion.AngleAxis(30, -Vector3.up) == pet.rotation);
        }
    }
}
