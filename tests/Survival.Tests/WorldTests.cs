/*
 * Plays the game in-process through HostGame the way a player would, with a new save folder and a
 * new game in each test. Text commands (tap, call, set, axis, touch, press) go through Run, which
 * fails the test on any output that contains "error:". Helpers stand the player beside a named
 * object under the scene's Region root. They tap it by projecting its point into screen
 * coordinates for the interaction panel, and they equip items by firing the weapon take events by
 * hand. Tests then read game singletons, animator parameters, scene objects and player stats
 * directly. The game and dir fields are the state the helpers share, so NewGame must run before
 * any other helper.
 */
using System;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;

namespace Survival.Tests
{
    /// <summary>
    /// The world: the interaction panel, the character, combat and the bow, water and the
    /// small world components, played through the host as a player would.
    /// </summary>
    public class WorldTests
    {
        /// <summary>
        /// The running game. NewGame sets it, and the save-and-load test replaces it with a second
        /// start over the same folder.
        /// </summary>
        HostGame game;
        /// <summary>
        /// The save folder of the current game, kept so that a later HostGame.Start can load what
        /// was saved there.
        /// </summary>
        string dir;

        /// <summary>
        /// These shortcuts read the singletons afresh on each use, so they follow whichever game is
        /// loaded, including one started after a quit.
        /// </summary>
        PanelInteraction Panel { get { return SceneController.instance.panelInteraction; } }
        ThirdPersonCharacter Character { get { return UserControlPerson.instance.m_Character; } }
        /// <summary>
        /// Character.m_Animator is swapped between the first- and third-person animators, so Anim
        /// reads whichever is current at the moment of use.
        /// </summary>
        Animator Anim { get { return Character.m_Animator; } }

        // A new game without the tutorial, auto-target off, played for a few seconds.
        HostGame NewGame(bool autoTarget = false, bool hard = false)
        {
            // dir is assigned inside the call so the folder stays known for a restart from the
            // same saves.
            game = HostGame.Start(dir = TestData.NewDir());
            // Set before the first tap so the choice is already in place when the new game begins.
            MyGameManager.autoTarget = autoTarget;
            Run("tap BtnNewGame");
            if (hard)
                Run("tap ToggleHard");
            Run("tap NewGameSlot1");
            Run("tap BtnTutorialNo");
            // Three seconds let the new scene settle. The tutorial is then jumped to its Close
            // step so that its prompts take no input.
            game.Tick(3);
            TutorialController.instance.SetStep(TutorialController.TutorialSteps.Close);
            return game;
        }

        string Run(string command)
        {
            var output = game.Run(command);
            // Checks the returned text, so any command whose output contains "error:" fails the
            // test here.
            Assert.DoesNotContain("error:", output);
            return output;
        }

        /// <summary>
        /// Finds a child of the top-level Region object by name. Transform.Find gives null when the
        /// loaded region has no such child, and the gate test relies on that.
        /// </summary>
        static Transform Region(string name) { return GameObject.Find("/Region").transform.Find(name); }

        // Stands the player 2.6 east of the object, facing north, and lets the camera follow.
        void StandBy(Transform target, float dx = 2.6f)
        {
            // Offsets along world x by dx with identity rotation. A negative dx puts the player
            // west of the target, which tests use to step out of reach.
            UserControlPerson.instance.SetPosition(target.position + new Vector3(dx, 0, 0), Quaternion.identity);
            // The short tick lets the camera catch up before a TapAt, whose projection uses the
            // camera's current pose.
            game.Tick(0.2f);
        }

        // A finger on the screen point where the camera sees the point.
        void TapAt(Vector3 point)
        {
            var cam = Camera.main.transform;
            // Puts the point in camera space: x to the right, y up, z forward from the camera.
            var local = Quaternion.Inverse(cam.rotation) * (point - cam.position);
            var tan = (float)Math.Tan(Camera.main.fieldOfView * 0.5f * Mathf.Deg2Rad);
            float w = Screen.width, h = Screen.height;
            // A perspective projection with Unity's vertical field of view. x/z is divided by
            // tan(fov/2) times the aspect w/h, y/z by tan(fov/2), and each result in -1..1 maps to
            // 0..w or 0..h. A point straight ahead lands at (w/2, h/2). With fov 60 and local (0,
            // 1, 2), 0.5 / 0.577 ≈ 0.866 gives y ≈ 0.933·h. The point must be in front of the
            // camera (local.z > 0).
            var screen = new Vector2((local.x / local.z / (tan * w / h) + 1) * w / 2, (local.y / local.z / tan + 1) * h / 2);
            // The event goes straight to the panel's OnPointerDown rather than through an input
            // module.
            Panel.OnPointerDown(new PointerEventData { position = screen });
            // A short tick lets the icon, outline and button state follow the new selection before
            // asserts read them.
            game.Tick(0.05f);
        }

        /// <summary>
        /// Aims at the child named TargetObject rather than at the object's root position.
        /// </summary>
        void Tap(Transform target) { TapAt(target.Find("TargetObject").position); }

        static string Sprite(string path) { return GameObject.Find(path).GetComponent<Image>().sprite.name; }
        static bool Interactable(string path) { return GameObject.Find(path).GetComponent<Button>().interactable; }
        static int Count(string item) { return MyPlayer.instance.items.GetItemCountByTemplateId(item); }

        /// <summary>
        /// Adds the item silently and equips it. Equipping only starts the take, and the two
        /// animation events fired here are what show the model and end the switch, as the drawing
        /// test checks step by step.
        /// </summary>
        void Equip(string item, int count = 1)
        {
            MyPlayer.instance.AddItemSilently(item, count);
            MyPlayer.instance.EquipItem(MyPlayer.instance.items.GetItemWithName(item), true);
            Run("call ShootControllerCharacter.TakeWeaponEvent");
            Run("call ShootControllerCharacter.TakeWeaponEnd");
        }

        /// <summary>
        /// From 2.6 m east the tap selects the tree with the axe action. From 6 m west the same tap
        /// leaves nothing selected.
        /// </summary>
        [Fact]
        public void TappingAnObjectInRangeSelectsItAndOutOfRangeClearsIt()
        {
            NewGame();
            var tree = Region("Tree");
            StandBy(tree);
            TapAt(tree.Find("TargetObject").position);
            Assert.Equal("action_axe", Sprite("PanelInteraction/BtnAction/Icon"));
            Assert.True(Interactable("PanelInteraction/BtnAction"));
            Assert.True(tree.Find("Outline").gameObject.activeSelf);

            // Six metres west of the tree is out of reach, so the button returns to the hand icon,
            // can't be pressed, and the outline goes off.
            StandBy(tree, -6f);
            TapAt(tree.Find("TargetObject").position);
            Assert.False(Interactable("PanelInteraction/BtnAction"));
            Assert.Equal("action_hand", Sprite("PanelInteraction/BtnAction/Icon"));
            Assert.False(tree.Find("Outline").gameObject.activeSelf);
        }

        /// <summary>
        /// Whether a child of the third-person model, named by slot and item, is shown.
        /// </summary>
        static bool Model(string path) { return UserControlPerson.instance.transform.Find("ModelThird/" + path).gameObject.activeSelf; }

        /// <summary>
        /// Fires the animation events of one swing in order. end is null for attacks, which the
        /// tests end by releasing the attack button instead.
        /// </summary>
        void Swing(string start, string hit, string end)
        {
            Run("call ShootControllerCharacter." + start);
            Run("call ShootControllerCharacter." + hit);
            if (end != null)
                Run("call ShootControllerCharacter." + end);
        }

        [Fact]
        public void GatheringATreeQuickEquipsTheAxeRunsTheCooldownAndGivesWood()
        {
            NewGame();
            var tree = Region("Tree");
            StandBy(tree);
            Tap(tree);
            // Holding the action button on the tree picks a resource attack and draws the axe at
            // once, without the take events Equip fires.
            Run("call PanelInteraction.BtnActionDown");
            Assert.Equal(EnumInteractionAction.RESOURCE_ATTACK, MyPlayer.instance.actionType);
            Assert.True(Anim.GetBool("Action"));
            Assert.True(Model("RightHand/Primal_Axe"));
            // Called directly. The cooldown image is full and the panel busy as the swing starts,
            // and the fill is back to 0 once the action ends.
            Character.shootControllerCharacter.OnActionStart();
            Assert.Equal(1f, Panel.imgActionCD.fillAmount);
            Assert.True(Panel.isBusy);
            game.Tick(0.1f);
            Run("call ShootControllerCharacter.OnActionEvent");
            Run("call ShootControllerCharacter.OnActionEnd");
            Assert.Equal(0f, Panel.imgActionCD.fillAmount);
            // An axe (attack 5) fells a 20 hp gather in four swings while the button is held.
            for (int i = 0; i < 3; i++)
                Swing("OnActionStart", "OnActionEvent", "OnActionEnd");
            Assert.Equal(3, Count("Wood"));
            // Releasing the button and ending the current swing clears the action and holsters the
            // axe.
            Run("call PanelInteraction.BtnActionUp");
            Run("call ShootControllerCharacter.OnActionEnd");
            Assert.False(Anim.GetBool("Action"));
            Assert.Equal(EnumInteractionAction.NONE, MyPlayer.instance.actionType);
            Assert.False(Model("RightHand/Primal_Axe"));
        }

        [Fact]
        public void TheHandTakesABushUntilItIsGone()
        {
            NewGame();
            var bush = Region("Bush");
            StandBy(bush);
            Tap(bush);
            Run("call PanelInteraction.BtnActionDown");
            // A bush is taken by hand (RESOURCE_TAKE with the HandAction animation), not attacked.
            Assert.Equal(EnumInteractionAction.RESOURCE_TAKE, MyPlayer.instance.actionType);
            Assert.True(Anim.GetBool("HandAction"));
            for (int i = 0; i < 3; i++)
                Swing("OnActionStart", "OnActionEvent", "OnActionEnd");
            Assert.Equal(15 + 6, Count("Blue_Lychee"));
            // Three takes exhaust the bush: its object is hidden and the action button can no
            // longer be used.
            Assert.False(bush.gameObject.activeSelf);
            Assert.False(Interactable("PanelInteraction/BtnAction"));
        }

        [Fact]
        public void AttackingTheSelectedAnimalHurtsItAndAFreeSwingHitsNothing()
        {
            NewGame();
            var boar = Region("Boar");
            var animal = boar.GetComponent<AnimalObject>();
            StandBy(boar);
            Tap(boar);
            Assert.Equal("action_swordattack", Sprite("PanelInteraction/BtnAttack/Icon"));
            Run("call PanelInteraction.BtnAttackDown");
            Assert.Equal(EnumInteractionAction.ANIMAL_ATTACK, MyPlayer.instance.actionType);
            Assert.True(Anim.GetBool("Attack"));
            // One sword swing takes 5 hp. There is no end event; releasing the button ends the
            // attack.
            Swing("OnAttackStart", "OnAttackEvent", null);
            // The hp lives on the player's animal record, found by the scene object's unique id
            // and type id.
            var hurt = MyPlayer.instance.animals.GetAnimal(animal.uniqueId, animal.typeId);
            Assert.Equal(hurt.template.stats.max_hp - 5, hurt.hp);
            Run("call PanelInteraction.BtnAttackUp");
            Assert.False(Anim.GetBool("Attack"));

            // Eight metres west nothing is in reach, so tapping attack becomes a free attack. It
            // leaves the boar's hp as it was and returns the action to NONE.
            StandBy(boar, -8f);
            game.Tick(0.3f);
            Run("tap PanelInteraction/BtnAttack");
            Assert.Equal(EnumInteractionAction.ATTACK_FREE, MyPlayer.instance.actionType);
            Swing("OnAttackStart", "OnAttackEvent", null);
            Assert.Equal(hurt.template.stats.max_hp - 5, hurt.hp);
            Assert.Equal(EnumInteractionAction.NONE, MyPlayer.instance.actionType);
        }

        [Fact]
        public void TheBowShootsAnArrowThatWoundsTheAnimalAhead()
        {
            NewGame();
            Equip("Primal_Bow");
            Equip("Primal_Arrow", 10);
            var bow = MyPlayer.instance.items.GetItemWithName("Primal_Bow");
            var durability = bow.itemDurability;
            Assert.True(Model("BothHands/Primal_Bow"));
            Assert.True(Model("Quiver/Primal_Arrow"));
            var boar = Region("Boar");
            // Eight metres south of the boar and facing north (identity), so the boar is straight
            // ahead for the shot.
            UserControlPerson.instance.SetPosition(boar.position - new Vector3(0, 0, 8), Quaternion.identity);
            game.Tick(0.3f);
            Assert.Equal("action_bowshoot", Sprite("PanelInteraction/BtnAttack/Icon"));
            Run("tap PanelInteraction/BtnAttack");
            Assert.Equal(EnumInteractionAction.SHOOT, MyPlayer.instance.actionType);
            Assert.True(Anim.GetBool("AttackDistance"));
            Run("call ShootControllerCharacter.ShootStart");
            Assert.True(Model("Arrows/Primal_Arrow"));
            // The shot uses one of the ten arrows and wears the bow.
            Run("call ShootControllerCharacter.ShootEvent");
            Assert.False(Anim.GetBool("AttackDistance"));
            Assert.Equal(9, Count("Primal_Arrow"));
            Assert.True(MyPlayer.instance.items.GetItemWithName("Primal_Bow").itemDurability < durability);
            game.Tick(1);
            var animal = boar.GetComponent<AnimalObject>();
            var hurt = MyPlayer.instance.animals.GetAnimal(animal.uniqueId, animal.typeId);
            // After a second of flight the arrow has hit for 14 and is gone from PullObjects.
            Assert.Equal(hurt.template.stats.max_hp - 14, hurt.hp);
            Assert.Null(GameObject.Find("PullObjects/Primal_Arrow"));
        }

        [Fact]
        public void AShotWithNoArrowModelShootsNothing()
        {
            NewGame();
            Equip("Primal_Bow");
            Equip("Primal_Arrow", 10);
            // Destroys the loaded arrow prefab, so ShootStart finds no arrow model. Nothing is
            // fired and the count stays at 10.
            UnityEngine.Object.Destroy(Resources.Load<GameObject>("prefab/Bullets/Primal_Arrow"));
            game.Tick(0.1f);
            Run("tap PanelInteraction/BtnAttack");
            Run("call ShootControllerCharacter.ShootStart");
            Assert.False(ShootController.instance.isShoot);
            Run("call ShootControllerCharacter.ShootEvent");
            Assert.Equal(10, Count("Primal_Arrow"));
        }

        [Fact]
        public void TheActionOpensADropBoxAChestAndACraftStation()
        {
            NewGame();
            var loot = UnityEngine.Object.FindObjectOfType<PanelLoot>();
            // A drop box under key 1, six metres north of the chest and holding four wood. Load
            // builds its scene object named DropBox.
            MyPlayer.instance.dropBox.boxs[1] = new DropBox { position = Region("Chest").position + new Vector3(0, 0, 6) };
            MyPlayer.instance.dropBox.boxs[1].items.Add(new SavePlayerItems { itemName = "Wood", itemTemplateId = 23, itemCount = 4 });
            MyPlayer.instance.dropBox.Load();
            var box = GameObject.Find("DropBox").transform;
            // 1.5 m east of the box is within reach.
            StandBy(box, 1.5f);
            Tap(box);
            Assert.Equal("action_dropbox", Sprite("PanelInteraction/BtnAction/Icon"));
            Run("tap PanelInteraction/BtnAction");
            Assert.True(loot.panel.activeInHierarchy);
            Assert.NotNull(loot.GetComponentsInChildren<LootItemIconTemplate>().FirstOrDefault(i => i.name == "Loot_Wood"));
            loot.Hide();

            var chest = Region("Chest");
            StandBy(chest);
            Tap(chest);
            Assert.Equal("action_playerchest", Sprite("PanelInteraction/BtnAction/Icon"));
            Run("tap PanelInteraction/BtnAction");
            Assert.True(loot.panel.activeInHierarchy);
            // Opening the player chest registers it under key 1 among the player's chests.
            Assert.True(MyPlayer.instance.playerChest.boxs.ContainsKey(1));
            loot.Hide();

            var fire = Region("Firecamp");
            StandBy(fire);
            Tap(fire);
            Assert.Equal("action_craftplacefire", Sprite("PanelInteraction/BtnAction/Icon"));
            Run("tap PanelInteraction/BtnAction");
            // The fire camp opens the option panel with its craft page set to the Firecamp place.
            Assert.True(SceneOption.instance.panelOption.gameObject.activeInHierarchy);
            Assert.Equal("Firecamp", SceneOption.instance.panelCraft.craft_place);
        }

        [Fact]
        public void AResourceTappedAfterADropBoxIsGathered()
        {
            NewGame();
            var bush = Region("Bush");
            // The box sits 4.1 m east of the bush, so standing 2.6 m east of the bush leaves 1.5 m
            // to the box with both in reach. Tapping the bush after the box must switch the action
            // to taking from the bush.
            MyPlayer.instance.dropBox.boxs[1] = new DropBox { position = bush.position + new Vector3(4.1f, 0, 0) };
            MyPlayer.instance.dropBox.boxs[1].items.Add(new SavePlayerItems { itemName = "Wood", itemTemplateId = 23, itemCount = 4 });
            MyPlayer.instance.dropBox.Load();
            StandBy(bush);
            Tap(GameObject.Find("DropBox").transform);
            Assert.Equal("action_dropbox", Sprite("PanelInteraction/BtnAction/Icon"));
            Tap(bush);
            Run("call PanelInteraction.BtnActionDown");
            Assert.Equal(EnumInteractionAction.RESOURCE_TAKE, MyPlayer.instance.actionType);
        }

        [Fact]
        public void AFullBagsOverflowLiesInADropBoxToTakeBack()
        {
            NewGame();
            var player = MyPlayer.instance;
            // Sets the bag size to the number of items held, so the next added item has no room.
            player.bag.size = player.items.Items.Count;
            player.AddItem(PlayerItemsColection.ItemFoSave("Wood", 3), "Test");
            // The wood is not in the bag. The full-bag message shows and is gone after about three
            // seconds, and the wood lies in a new drop box at the player's position.
            Assert.Equal(0, Count("Wood"));
            Assert.Equal("Inventory is full", GameObject.Find("SystemMsg").GetComponent<Text>().text);
            game.Tick(3.1f);
            Assert.Null(GameObject.Find("SystemMsg"));
            var box = GameObject.Find("/DropBox").transform;
            Assert.Equal(UserControlPerson.instance.position, box.position);
            // One free slot lets the three wood back in. Taking all then empties the boxes and
            // removes the box's scene object.
            player.bag.size++;
            StandBy(box, 1.5f);
            Tap(box);
            Run("tap PanelInteraction/BtnAction");
            Run("tap BtnTakeAll");
            Assert.Equal(3, Count("Wood"));
            Assert.Empty(player.dropBox.boxs);
            Assert.Null(GameObject.Find("/DropBox"));
        }

        [Fact]
        public void TheActionOnABedMakesItTheRespawnPoint()
        {
            NewGame();
            var bed = Region("Bed");
            StandBy(bed);
            Tap(bed);
            Assert.Equal("action_savepoint", Sprite("PanelInteraction/BtnAction/Icon"));
            Run("tap PanelInteraction/BtnAction");
            // Records both the bed's SpawnPoint position and the region the bed is in.
            Assert.Equal(bed.Find("SpawnPoint").position, MyPlayer.instance.bedPosition);
            Assert.Equal("Island_1", MyPlayer.instance.bedRegion);
        }

        static float Stat(StatEnum stat) { return MyPlayer.instance.stats.GetStatValue(stat); }

        // Stands by the boar and hits it once.
        Transform HitTheBoar()
        {
            var boar = Region("Boar");
            StandBy(boar);
            Tap(boar);
            Run("call PanelInteraction.BtnAttackDown");
            Swing("OnAttackStart", "OnAttackEvent", null);
            Run("call PanelInteraction.BtnAttackUp");
            return boar;
        }

        // Hits the boar with 5 HP left, and takes its blow.
        void DieByTheBoar()
        {
            HitTheBoar();
            // With 5 HP left, the boar's blow (8 in the strike-back test) is enough to kill.
            MyPlayer.instance.stats.SetStatValue(StatEnum.HP, 5);
            game.Tick(ParseObjects.instance.defaultValue.NPC_ATTACK_DELAY);
        }

        [Fact]
        public void AHitAnimalStrikesBackWhileThePlayerIsInReach()
        {
            NewGame();
            var delay = ParseObjects.instance.defaultValue.NPC_ATTACK_DELAY;
            var boar = HitTheBoar();
            // No blow comes before the delay. At the delay the boar strikes for 8, taking 100 to
            // 92.
            game.Tick(delay - 0.2f);
            Assert.Equal(100, Stat(StatEnum.HP));
            game.Tick(0.2f);
            Assert.Equal(100 - 8, Stat(StatEnum.HP));
            Equip("Leather_Helmet");
            // With the helmet the next blow is 8 × 0.97 = 7.76, leaving 84.24.
            game.Tick(delay);
            Assert.Equal(92 - 8 * 0.97f, Stat(StatEnum.HP), 3);
            // Stepping 8 m west out of reach and then back ends the strike-back: two more delays
            // pass with no hit.
            StandBy(boar, -8f);
            StandBy(boar);
            game.Tick(delay * 2);
            Assert.Equal(92 - 8 * 0.97f, Stat(StatEnum.HP), 3);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void DeathDropsWhatIsCarriedAndResurrectIsAtTheBed(bool hard)
        {
            NewGame(hard: hard);
            var player = MyPlayer.instance;
            var bed = Region("Bed");
            // The bed is set as the respawn point first, so resurrection has a place to put the
            // player.
            StandBy(bed);
            Tap(bed);
            Run("tap PanelInteraction/BtnAction");
            Equip("Leather_Helmet");
            // Counted after the helmet is equipped, so the count includes it.
            int carried = player.items.Items.Count;
            // Food is lowered so the check after resurrection shows it refilled.
            player.AddFood(-50);
            DieByTheBoar();
            var died = UserControlPerson.instance.position;
            Assert.NotNull(HostGame.FindActive("PanelDeath/DeathWindow"));
            Assert.Equal(died, player.diePosition);
            var box = player.dropBox.boxs.Values.Single();
            Assert.Equal(died, (Vector3)box.position);
            // In a normal game the equipped helmet stays with the player, giving 3 defense, and
            // the rest goes into the box at the death spot. In hard mode everything is dropped and
            // defense falls to 0.
            Assert.Equal(hard ? carried : carried - 1, box.items.Count);
            Assert.Equal(hard ? 0 : 1, player.items.Items.Count);
            Assert.Equal(hard ? 0 : 3, Stat(StatEnum.DEFENSE));

            Run("tap BtnResurrect");
            Assert.False(GameObject.Find("PanelDeath").transform.Find("DeathWindow").gameObject.activeSelf);
            // Resurrection puts the player on the bed's spawn point with HP, food and oxygen back
            // at 100.
            Assert.Equal(bed.Find("SpawnPoint").position, UserControlPerson.instance.position);
            foreach (var stat in new[] { StatEnum.HP, StatEnum.FOOD, StatEnum.OXYGEN })
                Assert.Equal(100, Stat(stat));
            var dropped = GameObject.Find("/DropBox").transform;
            StandBy(dropped, 1.5f);
            Tap(dropped);
            Run("tap PanelInteraction/BtnAction");
            Run("tap BtnTakeAll");
            // Taking everything back restores the item count held before death.
            Assert.Equal(carried, player.items.Items.Count);
        }

        [Fact]
        public void AGameSavedWhileDeadLoadsOnTheDeathPanelAndADeathWithNothingToDropLeavesNoBox()
        {
            NewGame();
            Equip("Leather_Helmet");
            DieByTheBoar();
            // Saves while the death panel is up and stops the host. The restart over the same
            // folder then loads slot 1.
            Run("call PanelSettings.SaveAndExit");
            game.Quit();

            game = HostGame.Start(dir);
            Run("tap BtnLoad");
            Run("tap LoadSlot1");
            Assert.NotNull(HostGame.FindActive("PanelDeath/DeathWindow"));
            Run("tap BtnResurrect");
            Assert.Equal(100, Stat(StatEnum.HP));
            // The box from the first death was saved and loaded with the game.
            Assert.Single(MyPlayer.instance.dropBox.boxs);

            // Only the helmet is left, and it is equipped.
            DieByTheBoar();
            Assert.NotNull(HostGame.FindActive("PanelDeath/DeathWindow"));
            // Still a single box: this death dropped nothing.
            Assert.Single(MyPlayer.instance.dropBox.boxs);

            // The next game, new or loaded alive, stands with no death panel.
            Run("call PanelSettings.SaveAndExit");
            Run("tap BtnNewGame");
            Run("tap NewGameSlot2");
            Run("tap BtnTutorialNo");
            Assert.Null(HostGame.FindActive("PanelDeath/DeathWindow"));
            // The Death parameter is back at 0, so the new character is not shown dead.
            Assert.Equal(0f, Anim.GetFloat("Death"));
            Run("call PanelSettings.SaveAndExit");
            Run("tap BtnLoad");
            Run("tap LoadSlot1");
            // Slot 1 still holds the dead save and opens on the death panel. Slot 2, saved alive,
            // does not.
            Assert.NotNull(HostGame.FindActive("PanelDeath/DeathWindow"));
            Run("call PanelSettings.SaveAndExit");
            Run("tap BtnLoad");
            Run("tap LoadSlot2");
            Assert.Null(HostGame.FindActive("PanelDeath/DeathWindow"));
            Assert.Equal(0f, Anim.GetFloat("Death"));
        }

        [Fact]
        public void TheBarsFollowTheVitalsAndTheirPlusVideosFillThem()
        {
            NewGame();
            var bars = SlidersController.Instance;
            var player = MyPlayer.instance;
            player.AddHP("Test", -40);
            player.AddFood(-30);
            player.AddOxygen(-20);
            game.Tick(0.1f);
            // The bars read 100 − 40, 100 − 30 and 100 − 20. The pet bar stays hidden while no pet
            // is out.
            Assert.Equal(new[] { 60f, 70f, 80f }, new[] { bars.sliderHP.value, bars.sliderFood.value, bars.sliderOxygen.value });
            Assert.False(bars.sliderDinoHP.gameObject.activeSelf);
            // The plus button fills HP back to 100 within a second.
            Run("tap BtnAdd_HP");
            game.Tick(1);
            Assert.Equal(100, bars.sliderHP.value);

            var dodo = ParseObjects.instance.npcs.GetTemplateByName("Dodo");
            // Buying and calling the dodo shows the pet bar. After −30 it reads 20, and its plus
            // button raises it to 50.
            player.petCollection.BuyPet(dodo, NPCColorEnum.NORMAL);
            player.petCollection.CallPet("Dodo", NPCColorEnum.NORMAL);
            player.pet.AddHP(-30);
            game.Tick(0.1f);
            Assert.Equal(20, bars.sliderDinoHP.value);
            Run("tap BtnAdd_Dino_HP");
            game.Tick(1);
            Assert.Equal(50, bars.sliderDinoHP.value);
        }

        [Fact]
        public void TheDailyGiftLocksForADayAndCountsDown()
        {
            NewGame();
            Run("tap BtnGift");
            Assert.False(Interactable("PanelInteraction/BtnGift"));
            // Once taken, the gift button is locked and its image drops to half alpha.
            Assert.Equal(0.5f, Panel.GiftImage.color.a);
            game.Tick(2.5f);
            // 24 h minus the 2.5 s waited is 23:59:57.5, so the countdown starts with "23:59:5".
            Assert.StartsWith("23:59:5", Panel.GiftTimer.text);
            game.Tick(24 * 3600);
            // After a full day the button works again and the timer text is empty.
            Assert.True(Interactable("PanelInteraction/BtnGift"));
            Assert.Equal("", Panel.GiftTimer.text);
        }

        [Fact]
        public void OfferButtonsFollowWhatIsOwnedAndOpenTheShop()
        {
            NewGame();
            // The dino offer shows the pterodactyl at first and the kentrosaurus once the
            // pterodactyl is bought. The golden items offer goes away once all three golden tools
            // are held.
            Run("call PanelInteraction.SetIndicators");
            Assert.Equal("offer_pterodactyl", Sprite("PanelInteraction/BtnDinoOffer/Icon"));
            Assert.NotNull(GameObject.Find("PanelInteraction/BtnGoldenItemsOffer"));
            MyPlayer.instance.petCollection.BuyPet(ParseObjects.instance.npcs.GetTemplateByName("Pterodactyl"), NPCColorEnum.NORMAL);
            foreach (var golden in new[] { "Golden_Axe", "Golden_Pickaxe", "Golden_Sword" })
                MyPlayer.instance.AddItemSilently(golden, 1);
            Run("call PanelInteraction.SetIndicators");
            Assert.Equal("offer_kentrosaurus", Sprite("PanelInteraction/BtnDinoOffer/Icon"));
            Assert.Null(GameObject.Find("PanelInteraction/BtnGoldenItemsOffer"));
            Run("tap BtnDinoOffer");
            Assert.Null(GameObject.Find("PanelInteraction/BtnDinoOffer"));
            // Tapping the dino offer hides its button and opens the option panel on its fifth tab.
            Assert.True(SceneOption.instance.panelOption.toggles[4].isOn);
        }

        [Fact]
        public void TheEggCollectionPopupShowsTheCountForTwoSeconds()
        {
            NewGame();
            Run("call PanelInteraction.ShowCollection");
            Assert.True(Panel.Collection.activeSelf);
            Assert.Equal("Eggs collected", Panel.CollectionText.text);
            // The max text comes from the egg collection's maxCount. 2.2 s is past the popup's two
            // seconds.
            Assert.Equal(CollectingController.instance.NasatoceratopsEgg.maxCount.ToString(), Panel.CollectionMaxText.text);
            game.Tick(2.2f);
            Assert.False(Panel.Collection.activeSelf);
        }

        [Fact]
        public void TheBagButtonOpensTheInventoryAndMovesTheTutorialOn()
        {
            NewGame();
            // From the Inventory step, opening the bag on its first tab moves the tutorial on to
            // DinoInventory.
            TutorialController.instance.SetStep(TutorialController.TutorialSteps.Inventory);
            Run("tap BtnInventory");
            Assert.True(SceneOption.instance.panelOption.gameObject.activeInHierarchy);
            Assert.True(SceneOption.instance.panelOption.toggles[0].isOn);
            Assert.Equal(TutorialController.TutorialSteps.DinoInventory, TutorialController.instance.TutorialStep);
        }

        [Fact]
        public void SwimmingDivesUnderAndSurfacesWithTheHudAndFogPutBackThenWalksOutOntoTheBeach()
        {
            NewGame();
            // Quality level 2 is in place before the dive, against level 1 in the low-quality
            // test.
            MyGameManager.qualityLevel = 2;
            // From the beach, walked east into the sea.
            UserControlPerson.instance.SetPosition(Region("Beach").position + new Vector3(3, 0, 0), Quaternion.identity);
            // Two seconds walking east take the player from 3 m off the beach into the sea,
            // swimming at the surface.
            Run("axis Horizontal 1");
            game.Tick(2);
            Run("axis Horizontal 0");
            game.Tick(0.5f);
            Assert.True(Character.onWater);
            Assert.NotNull(GameObject.Find("PanelInteraction/BtnSwimUp"));
            // On the surface the panel shows the swim buttons in place of Jump.
            Assert.Null(GameObject.Find("PanelInteraction/BtnJump"));

            Run("tap BtnSwimDown");
            game.Tick(1.5f);
            Assert.True(Character.inWater);
            Assert.True(Anim.GetBool("InWater"));
            Assert.True(GameObject.Find("UnderwaterPanel").transform.Find("DivingHud").gameObject.activeSelf);
            Assert.True(GameObject.Find("UnderwaterPanel").transform.Find("UnderwaterEffect").gameObject.activeSelf);
            Assert.True(RenderSettings.fog);
            // Under water the fog is on and the far clip plane drops to 30.
            Assert.Equal(30f, Camera.main.farClipPlane);

            Run("tap BtnSwimUp");
            game.Tick(3);
            Run("call PanelInteraction.BtnMovePointerUp");
            game.Tick(1.5f);
            Assert.True(Character.onWater);
            Assert.False(GameObject.Find("UnderwaterPanel").transform.Find("DivingHud").gameObject.activeSelf);
            // The camera has no GlobalFog: the effect, the fog and the clip distance still go back.
            Assert.False(GameObject.Find("UnderwaterPanel").transform.Find("UnderwaterEffect").gameObject.activeSelf);
            Assert.False(RenderSettings.fog);
            // Once surfaced, the far clip plane goes back to MyGameManager.cameraDistance.
            Assert.Equal(MyGameManager.cameraDistance, Camera.main.farClipPlane);

            // Back west, the swimmer walks out onto the beach with Jump back.
            Run("axis Horizontal -1");
            // Four seconds west bring the swimmer out of the water to within 4 m of the beach
            // point.
            game.Tick(4);
            Run("axis Horizontal 0");
            Assert.False(Character.onWater);
            Assert.NotNull(GameObject.Find("PanelInteraction/BtnJump"));
            Assert.InRange(Vector3.Distance(UserControlPerson.instance.position, Region("Beach").position), 0f, 4f);
        }

        [Fact]
        public void ADiveOnLowQualityLeavesTheFogAsItWasWhenShadowsGoOnUnderWater()
        {
            NewGame();
            MyGameManager.qualityLevel = 1;
            // The fog settings recorded on level 1, before the dive.
            var mode = RenderSettings.fogMode;
            var density = RenderSettings.fogDensity;
            UserControlPerson.instance.SetPosition(Region("Beach").position + new Vector3(3, 0, 0), Quaternion.identity);
            Run("axis Horizontal 1");
            game.Tick(2);
            Run("axis Horizontal 0");
            game.Tick(0.5f);
            Run("tap BtnSwimDown");
            game.Tick(1.5f);
            Assert.True(Character.inWater);
            Run("tap BtnInventory");
            Run("tap TabSettings");
            // Turning shadows on under water raises the quality level to 2. Surfacing must still
            // leave the fog mode and density recorded before the dive.
            Run("tap ToggleShadows");
            Run("tap BtnCloseOption");
            Assert.Equal(2, MyGameManager.qualityLevel);

            Run("tap BtnSwimUp");
            game.Tick(3);
            Run("call PanelInteraction.BtnMovePointerUp");
            game.Tick(1.5f);
            Assert.True(Character.onWater);
            Assert.Equal(mode, RenderSettings.fogMode);
            Assert.Equal(density, RenderSettings.fogDensity);
        }

        [Fact]
        public void TheBuildButtonShowsAndStartsBuildMode()
        {
            NewGame();
            // BuildButtonOff takes the build button off the controller panel, and BuildButtonOn
            // brings it back so it can be tapped.
            Run("call PanelInteraction.BuildButtonOff");
            Assert.Null(GameObject.Find("PanelController/BtnBuild"));
            Run("call PanelInteraction.BuildButtonOn");
            Run("tap BtnBuild");
            var joystick = Panel.joystick;
            Assert.True(joystick.isBuild);
            Run("call JoystickController.SetBuildOff");
            // SetBuildOff leaves build mode by hiding the joystick's build object.
            Assert.False(joystick.buildScript.gameObject.activeSelf);
        }

        [Fact]
        public void MovingRunningJumpingAndRollingSetTheCharacterState()
        {
            NewGame();
            Run("axis Vertical 1");
            // Walking forward gives Forward between 0.4 and 0.5 and plays the walk sound. BtnRun
            // raises it to 0.9–1 and plays the run sound.
            game.Tick(0.5f);
            Assert.True(Character.isMovig);
            Assert.True(Anim.GetBool("IsRun"));
            Assert.InRange(Anim.GetFloat("Forward"), 0.4f, 0.5f);
            Assert.True(PlayerMoveSound.instance.walk.isPlaying);
            Run("tap BtnRun");
            game.Tick(0.5f);
            Assert.InRange(Anim.GetFloat("Forward"), 0.9f, 1f);
            Assert.True(PlayerMoveSound.instance.run.isPlaying);
            Run("axis Vertical 0");
            game.Tick(0.2f);
            Assert.False(Character.isMovig);

            Run("tap BtnJump");
            // The jump gives an upward speed over 10 and leaves the ground.
            Assert.True(Character.GetComponent<Rigidbody>().velocity.y > 10);
            Assert.True(PlayerMoveSound.instance.jump.isPlaying);
            Assert.False(Character.isGrounded);
            // The game's own extra gravity brings the body down.
            game.Tick(1);
            Run("tap BtnDiveRoll");
            Assert.True(Anim.GetBool("DiveRoll"));
            Run("call ShootControllerCharacter.OnDiveRollEnd");
            game.Tick(0.1f);
            Assert.False(Anim.GetBool("DiveRoll"));
            // An attack animation in progress blocks the dive roll.
            Character.SetInAttackAnim(true, 5);
            Run("tap BtnDiveRoll");
            Assert.False(Character.isDiveRoll);

            // Running is still allowed with food at 0.
            MyPlayer.instance.stats.SetStatValue(StatEnum.FOOD, 0);
            Run("tap BtnRun");
            Assert.True(UserControlPerson.instance.isRunning);
        }

        [Fact]
        public void FirstPersonPutsTheCameraOnTheHeadAndBack()
        {
            NewGame();
            Run("tap ToggleFirstPerson");
            game.Tick(0.1f);
            Assert.True(UserControlPerson.instance.isFirst);
            Assert.Same(Character.m_AnimatorFirst, Character.m_Animator);
            // First person swaps in the first-person animator and puts the camera within 0.01 of
            // the head pivot. Toggling back restores the third-person animator and a camera more
            // than 3 m away.
            Assert.True(Vector3.Distance(Character.CameraPaviotFirst.position, Camera.main.transform.position) < 0.01f);
            Run("tap ToggleFirstPerson");
            game.Tick(0.1f);
            Assert.Same(Character.m_AnimatorThird, Character.m_Animator);
            Assert.True(Vector3.Distance(Character.CameraPaviotThird.position, Camera.main.transform.position) > 3);
        }

        [Fact]
        public void APetCanBeRiddenAndLeftBesideIt()
        {
            NewGame();
            var npc = ParseObjects.instance.npcs.GetTemplateByName("Kentrosaurus");
            MyPlayer.instance.petCollection.BuyPet(npc, NPCColorEnum.NORMAL);
            MyPlayer.instance.petCollection.CallPet(npc.name, NPCColorEnum.NORMAL);
            var pet = SceneIsland.instance.tameManager.petController;
            Assert.Equal("Kentrosaurus", pet.name);
            // Riding parents the player to the pet's ride positions.
            Run("tap BtnRide");
            Assert.True(MyPlayer.instance.pet.isRiding);
            Assert.Same(pet.componentManager.ridePositions, UserControlPerson.instance.transform.parent);
            Assert.True(Anim.GetBool("IsRiding"));
            // The axis is set directly rather than through Run. Forward input then moves the pet
            // itself more than 3 m in a second.
            CrossPlatformInputManager.SetAxis("Vertical", 1);
            var start = pet.transform.position;
            game.Tick(1);
            CrossPlatformInputManager.SetAxis("Vertical", 0);
            Assert.True(Vector3.Distance(start, pet.transform.position) > 3);
            Run("tap BtnRide");
            Assert.False(MyPlayer.instance.pet.isRiding);
            Assert.Null(UserControlPerson.instance.transform.parent);
            // Dismounting unparents the player and sets them to the pet's right at half its
            // STOPPING_DISTANCE, to within 0.2.
            var beside = pet.transform.position + pet.transform.right * pet.STOPPING_DISTANCE / 2;
            Assert.True(Vector3.Distance(beside, UserControlPerson.instance.position) < 0.2f);
        }

        [Fact]
        public void DrawingHolsteringAndWearingSetTheModels()
        {
            NewGame();
            // Equipping starts the take animation. The axe model shows only after TakeWeaponEvent,
            // and TakeWeaponEnd ends the switch.
            MyPlayer.instance.EquipItem(MyPlayer.instance.items.GetItemWithName("Primal_Axe"), true);
            Assert.True(Character.isSwitchingWeapon);
            Assert.True(Anim.GetBool("TakeOrHide"));
            Assert.False(Model("RightHand/Primal_Axe"));
            Run("call ShootControllerCharacter.SwitchAnimTake");
            Run("call ShootControllerCharacter.TakeWeaponEvent");
            Run("call ShootControllerCharacter.TakeWeaponEnd");
            Assert.True(Model("RightHand/Primal_Axe"));
            Assert.False(Character.isSwitchingWeapon);
            // With the axe drawn the animator gets TakeSlot 1, WeaponType 2 and MovementType 1.
            Assert.Equal(1f, Anim.GetFloat("TakeSlot"));
            Assert.Equal(2, Anim.GetInteger("WeaponType"));
            Assert.Equal(1f, Anim.GetFloat("MovementType"));

            // Unequipping takes the hide path: the model goes at HideWeaponEvent and MovementType
            // returns to 0.
            MyPlayer.instance.UnEquipItem(EquipedSlot.RightArm);
            Assert.False(Anim.GetBool("TakeOrHide"));
            Run("call ShootControllerCharacter.HideWeaponEvent");
            Run("call ShootControllerCharacter.HideWeaponEnd");
            Assert.False(Model("RightHand/Primal_Axe"));
            Assert.Equal(0f, Anim.GetFloat("MovementType"));

            Equip("Leather_Helmet");
            Assert.True(Model("Head/Leather_Helmet"));
            Equip("Leather_Mask");
            // The mask takes the helmet's place on the head.
            Assert.True(Model("Head/Leather_Mask"));
            Assert.False(Model("Head/Leather_Helmet"));
            Equip("Leather_Jacket");
            Assert.True(Model("Torso/Leather_Jacket"));
        }

        [Fact]
        public void TheAnimationSpeedFollowsTheStats()
        {
            NewGame();
            // A free attack plays at the SPEED stat. Taking a resource plays at the default
            // RESOURCE_COLLECT_SPEED instead.
            MyPlayer.instance.stats.SetStatValue(StatEnum.SPEED, 3);
            MyPlayer.instance.actionType = EnumInteractionAction.ATTACK_FREE;
            Run("call ShootControllerCharacter.CorrectionAnimationSpeed");
            Assert.Equal(3f, Anim.GetFloat("stateSpeed"));
            MyPlayer.instance.actionType = EnumInteractionAction.RESOURCE_TAKE;
            Run("call ShootControllerCharacter.CorrectionAnimationSpeed");
            Assert.Equal(ParseObjects.instance.defaultValue.RESOURCE_COLLECT_SPEED, Anim.GetFloat("stateSpeed"));
        }

        [Fact]
        public void AFireballFliesIntoTheAnimalAndExplodes()
        {
            NewGame();
            var boar = Region("Boar");
            var ball = GameObject.Find("/Region").transform.Find("Fireball").GetComponent<Fireboll>();
            Run("set Fireboll.power 7");
            // The ball starts 6 m south of and 1 m above the boar. Its power of 7 becomes the
            // boar's hp loss, and on the hit it hides itself and plays its explosion.
            var at = boar.position + new Vector3(0, 1, -6);
            Run(FormattableString.Invariant($"set Fireball.position {at.x},{at.y},{at.z}"));
            Run("set Fireball.active true");
            game.Tick(1);
            var animal = boar.GetComponent<AnimalObject>();
            var hurt = MyPlayer.instance.animals.GetAnimal(animal.uniqueId, animal.typeId);
            Assert.Equal(hurt.template.stats.max_hp - 7, hurt.hp);
            Assert.False(ball.gameObject.activeSelf);
            Assert.True(ball.Explosion.isPlaying);
        }

        [Fact]
        public void AFishSwimsItsCircleAroundWhereItWasPut()
        {
            NewGame();
            var fish = GameObject.Find("/Region").transform.Find("Fish");
            // The circle's centre is 5 m under the Water region. The fish stays 40–61 m from it
            // before and after 10 s, covers over 30 m, and holds the centre's height to 2
            // decimals.
            var centre = Region("Water").position + new Vector3(0, -5, 0);
            var before = fish.position;
            Assert.InRange(Vector3.Distance(centre, before), 40f, 61f);
            game.Tick(10);
            Assert.InRange(Vector3.Distance(centre, fish.position), 40f, 61f);
            Assert.True(Vector3.Distance(before, fish.position) > 30);
            Assert.Equal(centre.y, fish.position.y, 2);
        }

        [Fact]
        public void AFingerDragTurnsTheCamera()
        {
            NewGame();
            var cam = SceneIsland.instance.cameraController;
            var yaw = cam.yaw;
            Run("touch 3 Began 100,100");
            // Touch 3 begins at (100, 100), and TouchStart marks the player as rotating.
            Run("call ThirdPersonCameraController.TouchStart");
            Assert.True(UserControlPerson.instance.isRotate);
            Run("touch 3 Moved 292,100");
            // 192 px of a 1920 px canvas at sensitivity 200 and camera sensitivity 5.
            Assert.InRange(cam.yaw - yaw, 99.9f, 100.1f);
            // TouchEnd stops the rotation.
            Run("call ThirdPersonCameraController.TouchEnd");
            Assert.False(UserControlPerson.instance.isRotate);
        }

        [Fact]
        public void TheWeatherOverrideIsPushedToTheSky()
        {
            NewGame();
            var sky = GameObject.Find("/Region").transform.Find("Sky");
            // Each field set on WeatherUpdateer, with use turned on, shows on the sky's
            // TOD_Weather after one short tick.
            foreach (var line in new[] { "use true", "isRainNow true", "Clouds Overcast", "Weather Storm" })
                Run("set WeatherUpdateer." + line);
            game.Tick(0.1f);
            var weather = sky.GetComponent<TOD_Weather>();
            Assert.True(weather.isRainNow);
            Assert.Equal(TOD_CloudType.Overcast, weather.Clouds);
            Assert.Equal(TOD_WeatherType.Storm, weather.Weather);
        }

        [Fact]
        public void TheGiftGlowBlinks()
        {
            NewGame();
            var glow = Panel.GiftButton.transform.Find("GiftGlow").gameObject;
            var blink = Panel.GiftButton.transform.Find("GiftBlink").gameObject;
            // Turning the blink object off and on starts its cycle over. The glow shows at once,
            // is off after 1.1 s and is back on within the next 5 s.
            blink.SetActive(false);
            blink.SetActive(true);
            Assert.True(glow.activeSelf);
            game.Tick(1.1f);
            Assert.False(glow.activeSelf);
            game.Tick(5);
            Assert.True(glow.activeSelf);
        }

        [Fact]
        public void ANewActionRestartsTheCooldownAtItsOwnPace()
        {
            NewGame();
            // After the second start at the 1 s pace, 0.5 s leaves the fill near 0.5. Had the
            // first run gone on, 0.8 s would have passed and left about 0.2.
            Panel.ActionStart(1f);
            game.Tick(0.3f);
            Panel.ActionStart(1f);
            game.Tick(0.5f);
            Assert.InRange(Panel.imgActionCD.fillAmount, 0.4f, 0.6f);
        }

        [Fact]
        public void AutoTargetPicksTheResourceWithinReach()
        {
            // With auto-target on, the bush in reach of the spawn point is picked with no tap,
            // showing the hand icon and the bush's outline.
            NewGame(autoTarget: true);
            Assert.Equal("action_hand", Sprite("PanelInteraction/BtnAction/Icon"));
            Assert.True(Interactable("PanelInteraction/BtnAction"));
            Assert.True(Region("Bush").Find("Outline").gameObject.activeSelf);
        }

        [Fact]
        public void LosingFocusReleasesTheHeldButtons()
        {
            NewGame();
            Run("call PanelInteraction.BtnActionDown");
            Run("call PanelInteraction.BtnAttackDown");
            // Sends the focus-lost message to every object, which must release both held buttons.
            Engine.SendToAll("OnApplicationFocus", false);
            Assert.False(Panel.btnActionIsDown);
            Assert.False(Panel.btnAttackIsDown);
        }

        [Fact]
        public void FallingUnderTheMapBringsThePlayerBack()
        {
            NewGame();
            // 150 m below the spawn point is under the map. One 0.1 s tick brings the player back
            // to the spawn point.
            UserControlPerson.instance.position = GetSpawnPoint.GetPoint() + new Vector3(0, -150, 0);
            game.Tick(0.1f);
            Assert.Equal(GetSpawnPoint.GetPoint(), UserControlPerson.instance.position);
        }

        [Fact]
        public void TheGateBuildsTheNextRegion()
        {
            NewGame();
            // Running north from the spawn point, 90 m to the gate.
            Run("axis Vertical 1");
            // Holding LeftShift runs, and 20 s of running north covers the 90 m.
            Run("press LeftShift");
            game.Tick(20);
            Run("axis Vertical 0");
            // Crossing the gate loads Island_2 under a single Region root. The first region's tree
            // is gone, a gold vein exists, and the ground plane points at the new Ground.
            Assert.Equal("Island_2", SceneIsland.instance.Region);
            Assert.Null(Region("Tree"));
            Assert.NotNull(Region("Gold_Vein"));
            Assert.Same(Region("Ground"), SceneIsland.instance.groundPlane);
            Assert.Single(Engine.Roots.Where(r => r != null && r.name == "Region"));
        }
    }
}
