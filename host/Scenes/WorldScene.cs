/*
 * Builds the island world: the player with its colliders, models, equipment slots and sounds, the
 * camera rig, a pet template, the HUD and vitals, and the first region's ground, water, resources,
 * animal and buildings. Builders pass components to one another by return value, so the player is
 * built first, then the camera that follows its pivot, then the HUD that needs both. References
 * that depend on the scene's SceneIsland are set in kit.Late callbacks. BuildRegion is public and
 * rebuilds the region under a new Region root, destroying the previous root and giving the island
 * the new Ground.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The island world: the player with its camera, the interaction HUD, and the current region's
    /// ground, water and the objects the player meets there.
    /// </summary>
    public static class WorldScene
    {
        /// <summary>
        /// Converts a layer name to its index; LayerMask.NameToLayer returns -1 for a name that is
        /// not defined.
        /// </summary>
        static int Layer(string name) { return LayerMask.NameToLayer(name); }

        public static void Build(SceneKit kit)
        {
            // The camera needs tpc's third-person pivot, and the HUD needs the player, the camera
            // and the tame manager, so this order is required.
            var tpc = BuildPlayer(kit);
            var cameraController = BuildCamera(kit, tpc);
            var tame = kit.Root("TameManager").AddComponent<TameManager>();
            // The pet template is a hidden child of the TameManager root.
            tame.petTemplate = BuildPetTemplate(kit, tame.transform);
            BuildHud(kit, tpc, cameraController, tame);
            BuildVitals(kit);
            // The first region is Island_1, which is the one that adds the bed, firecamp, chest
            // and gate.
            var region = BuildRegion(kit, "Island_1");
            // The game's prefabs of the buildings it places (BuildBlock.Spawn).
            foreach (var item in ParseObjects.instance.items.Items.Where(i => i.type == WeaponType.Building))
                Building(kit, Resources.Load<GameObject>("prefab/Buildings/" + item.itemName), Vector3.zero);

            // The island gets the camera, tame manager, FPS counter and Ground before
            // UserControlPerson.Init receives it.
            kit.Late(() =>
            {
                var island = kit.Find<SceneIsland>();
                island.cameraController = cameraController;
                island.tameManager = tame;
                island.averageFPS = cameraController.GetComponent<AverageFPS>();
                // Transform.Find returns null when no child has this name, so the region's ground
                // object must keep the name Ground.
                island.groundPlane = region.transform.Find("Ground");
                tpc.GetComponent<UserControlPerson>().Init(island);
            });
        }

        static ThirdPersonCharacter BuildPlayer(SceneKit kit)
        {
            var player = kit.Root("Player");
            // The player starts at the spawn point, which BuildRegion also uses as the region's
            // origin.
            player.transform.position = GetSpawnPoint.GetPoint();
            player.tag = "Player";
            player.layer = Layer("Player");
            player.AddComponent<Rigidbody>();
            var tpc = player.AddComponent<ThirdPersonCharacter>();
            var upc = player.AddComponent<UserControlPerson>();
            var manager = player.AddComponent<EquipmentManager>();
            var equipment = player.AddComponent<EquipmentController>();
            var shoot = player.AddComponent<ShootController>();
            var sound = player.AddComponent<PlayerMoveSound>();
            // Each name is both a PlayerMoveSound field set by kit.Set and the suffix of a child
            // AudioSource; for example, walk gets Snd_walk.
            foreach (var source in new[] { "walk", "run", "swimOnWater", "swimInWater", "jump", "land" })
                kit.Set(sound, source, kit.Add<AudioSource>(player.transform, "Snd_" + source));

            // Three colliders are centred 1 unit up. The capsule stays active, while the box and
            // swim colliders start inactive and are handed to tpc.
            var capsule = kit.Add<CapsuleCollider>(player.transform, "CapsuleCollider");
            capsule.center = new Vector3(0, 1, 0);
            var box = kit.Add<BoxCollider>(player.transform, "BoxCollider");
            box.center = new Vector3(0, 1, 0);
            var swim = kit.Add<BoxCollider>(player.transform, "SwimCollider");
            swim.center = new Vector3(0, 1, 0);
            // The colliders sit on separate child objects, so each child is tagged and layered
            // Player like the root.
            foreach (var c in new Component[] { capsule, box, swim })
            {
                c.gameObject.tag = "Player";
                c.gameObject.layer = Layer("Player");
            }
            box.gameObject.SetActive(false);
            swim.gameObject.SetActive(false);
            tpc.CapsuleCollider = capsule.transform;
            tpc.BoxCollider = box.transform;
            tpc.SwimCollider = swim.gameObject;
            tpc.Bubbles = Particles(kit, player.transform, "Bubbles", false);
            tpc.WaterSplash = Particles(kit, player.transform, "WaterSplash", false);
            tpc.WaterTrail = Particles(kit, player.transform, "WaterTrail", false);
            // Of the four particle systems, only MountUpParticles starts active.
            upc.MountUpParticles = Particles(kit, player.transform, "MountUpParticles", true);
            tpc.CameraPaviotFirst = kit.Obj("CameraPaviotFirst", player.transform).transform;
            // The first-person pivot is at eye height 1.7 and 0.2 forward. The third-person pivot
            // is at 1.8, and BuildCamera uses it as rotationSpace.
            tpc.CameraPaviotFirst.localPosition = new Vector3(0, 1.7f, 0.2f);
            tpc.CameraPaviotThird = kit.Obj("CameraPaviotThird", player.transform).transform;
            tpc.CameraPaviotThird.localPosition = new Vector3(0, 1.8f, 0);

            // Trigger sphere collecting the resources and animals around the player.
            var autoTarget = kit.Add<PlayerAutoTarget>(player.transform, "AutoTarget");
            // Objects on the built-in Ignore Raycast layer are skipped by default raycasts; the
            // trigger sphere reaches 3 units around the player.
            autoTarget.gameObject.layer = Layer("Ignore Raycast");
            var sphere = autoTarget.gameObject.AddComponent<SphereCollider>();
            sphere.isTrigger = true;
            sphere.radius = 3;

            // The third-person body carries the item models; the first-person arms share them.
            tpc.modelThird = kit.Obj("ModelThird", player.transform, typeof(Animator), typeof(ShootControllerCharacter));
            tpc.modelFirst = kit.Obj("ModelFirst", player.transform, typeof(Animator), typeof(ShootControllerCharacter));
            // Both models get an Animator and a ShootControllerCharacter, and the loop below wires
            // both controllers to the same manager and character.
            tpc.m_AnimatorThird = tpc.modelThird.GetComponent<Animator>();
            tpc.m_AnimatorFirst = tpc.modelFirst.GetComponent<Animator>();
            // Passing true includes inactive children, so the controllers on both models are
            // found.
            foreach (var scc in player.GetComponentsInChildren<ShootControllerCharacter>(true))
            {
                scc.equipmentManager = manager;
                scc.thirdPersonCharacter = tpc;
            }
            // tpc keeps the controller from the third-person model.
            tpc.shootControllerCharacter = tpc.modelThird.GetComponent<ShootControllerCharacter>();
            tpc.EquipmentController = equipment;
            tpc.equipmentManager = manager;
            equipment.character = tpc;
            manager.controller = equipment;
            manager.character = tpc;
            upc.m_Character = tpc;
            upc.playerAutoTarget = autoTarget;
            upc.snd = sound;

            // Each slot root under the third-person model holds a hidden object for every item
            // worn in that slot; Head takes items of both Head and Head2.
            var items = ParseObjects.instance.items.Items;
            equipment.RightArm.root = Slot(kit, tpc.modelThird.transform, "RightHand", items, EquipedSlot.RightArm);
            equipment.LeftArm.root = Slot(kit, tpc.modelThird.transform, "LeftHand", items, EquipedSlot.LeftArm);
            equipment.BothArm.root = Slot(kit, tpc.modelThird.transform, "BothHands", items, EquipedSlot.BothArm);
            equipment.Quiver.root = Slot(kit, tpc.modelThird.transform, "Quiver", items, EquipedSlot.Quiver);
            equipment.Head.root = Slot(kit, tpc.modelThird.transform, "Head", items, EquipedSlot.Head, EquipedSlot.Head2);
            equipment.Torso.root = Slot(kit, tpc.modelThird.transform, "Torso", items, EquipedSlot.Body);
            equipment.Legs.root = Slot(kit, tpc.modelThird.transform, "Legs", items, EquipedSlot.HightLeg);
            equipment.Foots.root = Slot(kit, tpc.modelThird.transform, "Foots", items, EquipedSlot.BottomLeg);

            // The arrow drawn on the string, one model per arrow item, and the point it leaves from.
            shoot.arrowPointT = kit.Obj("ArrowPoint", tpc.modelThird.transform).transform;
            // The arrow point is 1.5 up and 0.6 ahead of the model, and first and third person
            // share the same point and the same arrow models.
            shoot.arrowPointT.localPosition = new Vector3(0, 1.5f, 0.6f);
            shoot.arrowPointF = shoot.arrowPointT;
            // Arrows is a second Quiver-slot holder. Casting a Transform enumerates its direct
            // children, so there is one arrow model per quiver item, in creation order.
            shoot.arrowsT = Slot(kit, tpc.modelThird.transform, "Arrows", items, EquipedSlot.Quiver).Cast<Transform>().ToArray();
            shoot.arrowsF = shoot.arrowsT;
            return tpc;
        }

        /// <summary>
        /// Adds a particle system on its own child object and sets that object's active state.
        /// </summary>
        static ParticleSystem Particles(SceneKit kit, Transform parent, string name, bool active)
        {
            var particles = kit.Add<ParticleSystem>(parent, name);
            particles.gameObject.SetActive(active);
            return particles;
        }

        // A slot holder with an inactive model per item worn there.
        static Transform Slot(SceneKit kit, Transform parent, string name, ItemTemplate[] items, params EquipedSlot[] slots)
        {
            // The params array lets one holder take several slot values. For example, Head with
            // Head and Head2 creates a hidden child for each item in either slot; items matching
            // no slot are skipped.
            var slot = kit.Obj(name, parent).transform;
            foreach (var item in items.Where(i => slots.Contains(i.slot)))
                kit.Obj(item.itemName, slot).SetActive(false);
            return slot;
        }

        /// <summary>
        /// Builds the camera rig: the controller, settings and FPS counter on the rig, plus a
        /// camera child with a clip layer. The controller and settings reference each other.
        /// </summary>
        static ThirdPersonCameraController BuildCamera(SceneKit kit, ThirdPersonCharacter tpc)
        {
            var rig = kit.Root("CameraRig");
            var controller = rig.AddComponent<ThirdPersonCameraController>();
            var settings = rig.AddComponent<CameraSettings>();
            var fps = rig.AddComponent<AverageFPS>();
            var camera = kit.Obj("Main Camera", rig.transform, typeof(Camera), typeof(CameraClipLayer));
            // The MainCamera tag makes this camera the one that Camera.main returns.
            camera.tag = "MainCamera";
            controller.m_cam = camera.transform;
            controller.rotationSpace = tpc.CameraPaviotThird;
            controller.settings = settings;
            settings.controller = controller;
            settings.player = tpc.transform;
            fps.cameraClipLayer = camera.GetComponent<CameraClipLayer>();
            // The clip layer is given the Camera component from its own object.
            fps.cameraClipLayer.cam = camera.GetComponent<Camera>();
            return controller;
        }

        /// <summary>
        /// Builds a hidden pet object on the NPC layer with a collider centred 1 up and a ride
        /// position 1.5 up; TameManager keeps it as its template.
        /// </summary>
        static PetController BuildPetTemplate(SceneKit kit, Transform parent)
        {
            var pet = kit.Obj("PetTemplate", parent, typeof(PetController), typeof(PetComponentManager), typeof(BoxCollider), typeof(PetAnimation));
            pet.layer = Layer("NPC");
            pet.GetComponent<BoxCollider>().center = new Vector3(0, 1, 0);
            var controller = pet.GetComponent<PetController>();
            controller.componentManager = pet.GetComponent<PetComponentManager>();
            controller.componentManager.ridePositions = kit.Obj("RidePosition", pet.transform).transform;
            controller.componentManager.ridePositions.localPosition = new Vector3(0, 1.5f, 0);
            pet.SetActive(false);
            return controller;
        }

        /// <summary>
        /// The vitals bars among the controls, each but oxygen's with a "+" playing its rewarded
        /// video, and the death panel over the HUD.
        /// </summary>
        static void BuildVitals(SceneKit kit)
        {
            // The vitals go under PanelController, so it must be in the scene; oxygen gets no +
            // button because its video name is null.
            var sliders = kit.Ui("Vitals", kit.Find<PanelController>().transform).AddComponent<SlidersController>();
            sliders.sliderHP = Bar(kit, sliders.transform, "SliderHP", "Add_HP");
            sliders.sliderFood = Bar(kit, sliders.transform, "SliderFood", "Add_Food");
            sliders.sliderOxygen = Bar(kit, sliders.transform, "SliderOxygen", null);
            sliders.sliderDinoHP = Bar(kit, sliders.transform, "SliderDinoHP", "Add_Dino_HP");

            // The death panel is parented to SceneController rather than the controls, and its
            // window starts hidden.
            var death = kit.Ui("PanelDeath", kit.Find<SceneController>().transform).AddComponent<PanelDeath>();
            death.panel = kit.Ui("DeathWindow", death.transform);
            kit.Text(death.panel.transform, "Text", "You died");
            kit.Button(death.panel.transform, "BtnResurrect", death.BtnResurrectClick, "Resurrect");
            death.panel.SetActive(false);
        }

        /// <summary>
        /// Creates a slider and, when video is not null, a + child button that plays that rewarded
        /// video; for example, Add_HP gets BtnAdd_HP.
        /// </summary>
        static Slider Bar(SceneKit kit, Transform parent, string name, string video)
        {
            var slider = kit.Slider(parent, name);
            if (video != null)
                kit.Button(slider.transform, "Btn" + video, () => MyAppodeal.showRewardedVideo(video), "+");
            return slider;
        }

        /// <summary>
        /// The region's world objects under one root, "Region", around the spawn point: ground,
        /// water and what the player meets there. Building another region first destroys the
        /// previous one; its root starts inactive, like every root the kit makes.
        /// </summary>
        public static GameObject BuildRegion(SceneKit kit, string region)
        {
            // The null check skips missing and destroyed roots. Object.Destroy takes effect at the
            // end of the frame, so the old and new Region roots exist side by side until then.
            var old = Engine.Roots.FirstOrDefault(r => r != null && r.name == "Region");
            if (old != null)
                UnityEngine.Object.Destroy(old);
            var root = kit.Root("Region");
            // The root sits at the spawn point, so every localPosition below is relative to it.
            root.transform.position = GetSpawnPoint.GetPoint();
            // Any name other than Island_1 builds the stone region, with Rock and Gold_Vein and no
            // bed, firecamp, chest or gate.
            var island = region == "Island_1";
            // Ground top just under the spawn point, the sea to the east with its bed below; the water's
            // pivot is its surface. The shore steps down to a beach under the water's edge, low enough
            // for a swimmer to walk out onto.
            Solid(kit, root.transform, "Ground", "Map", "Terrain", new Vector3(-4, -0.05f, 0), new Vector3(112, 1, 200), new Vector3(0, -0.5f, 0));
            // Each box has height 1 and centre -0.5, so its top is at its y. Ground spans x -60 to
            // 52 with its top at -0.05, Shore spans 52 to 56 at -0.3, Beach spans 56 to 64 at
            // -0.65, and Seabed spans 60 to 140 at -20. The water's 0 surface starts at x 60,
            // above the beach.
            Solid(kit, root.transform, "Shore", "Map", "Terrain", new Vector3(54, -0.3f, 0), new Vector3(4, 1, 200), new Vector3(0, -0.5f, 0));
            Solid(kit, root.transform, "Beach", "Map", "Terrain", new Vector3(60, -0.65f, 0), new Vector3(8, 1, 200), new Vector3(0, -0.5f, 0));
            Solid(kit, root.transform, "Seabed", "Map", "Terrain", new Vector3(100, -20, 0), new Vector3(80, 1, 200), new Vector3(0, -0.5f, 0));
            // The water is a trigger volume: the game's ground check ignores it, its water checks hit it.
            Solid(kit, root.transform, "Water", "Untagged", "Water", new Vector3(100, 0, 0), new Vector3(80, 0.02f, 200), Vector3.zero)
                .GetComponent<BoxCollider>().isTrigger = true;
            // The fish is 5 below the surface at the sea's middle, x 100; its Head and Tail are
            // empty children.
            var fish = kit.Obj("Fish", root.transform, typeof(FishForce));
            fish.transform.localPosition = new Vector3(100, -5, 0);
            fish.GetComponent<FishForce>().Head = kit.Obj("Head", fish.transform).transform;
            fish.GetComponent<FishForce>().Tail = kit.Obj("Tail", fish.transform).transform;
            // The sky and weather components sit on a child of the region, so they are replaced
            // along with it.
            kit.Obj("Sky", root.transform, typeof(TOD_Sky), typeof(TOD_Weather), typeof(WeatherUpdateer));

            // One resource for each tool on the island (the bush within reach of the spawn point),
            // stone ones beyond the gate.
            var names = island ? new[] { "Bush", "Tree", "Rock" } : new[] { "Rock", "Gold_Vein" };
            // A place is picked by id % 100 - 1, which gives 0, 1, 2 for ids 1 to 3 and 0, 1 for
            // ids 101 and 102, so each list must stay at three names or fewer.
            var places = new[] { new Vector3(0, 0, 2.4f), new Vector3(10, 0, 5), new Vector3(15, 0, 5) };
            // Ids start at 1 on the island and at 101 elsewhere, so the two regions' resources get
            // different uniqueIds.
            int id = island ? 1 : 101;
            foreach (var name in names)
            {
                // Enumerable.First throws when nothing matches, so every name must exist among the
                // parsed resources.
                var template = ParseObjects.instance.resources.Resources.First(r => r.name == name);
                var resource = Target(kit, root.transform, name, "Resources", "Resources", places[id % 100 - 1], typeof(ResourceObject))
                    .GetComponent<ResourceObject>();
                // id is read for the place above and incremented here, so it ends one past the
                // last resource: 4 on the island and 103 elsewhere.
                resource.uniqueId = id++;
                resource.typeId = template.id;
                resource.outline = kit.Obj("Outline", resource.transform);
                resource.outline.SetActive(false);
            }
            var npc = ParseObjects.instance.npcs.GetTemplateByName("Boar");
            var animal = Target(kit, root.transform, npc.name, "Animals", "NPC", new Vector3(-6, 0, 6), typeof(AnimalObject))
                .GetComponent<AnimalObject>();
            // The boar's id is the post-loop id plus 1000, which is 1004 on the island and 1103
            // elsewhere.
            animal.uniqueId = id + 1000;
            animal.typeId = npc.npc_id;

            if (island)
            {
                // Building picks each component by object name; the chest's buildingId is then set
                // to 1.
                Building(kit, kit.Obj("Bed", root.transform), new Vector3(6, 0, -8));
                Building(kit, kit.Obj("Firecamp", root.transform), new Vector3(0, 0, -8));
                Building(kit, kit.Obj("Chest", root.transform), new Vector3(-6, 0, -12)).GetComponent<PlayerChest>().buildingId = 1;
                // The gate is a 10x4x2 trigger placed 90 ahead of the spawn point and centred 2 up
                // so that it stands on the ground; NextScene names the region it leads to.
                var gate = Solid(kit, root.transform, "Gate", "Untagged", "Default", new Vector3(0, 0, 90), new Vector3(10, 4, 2), new Vector3(0, 2, 0));
                gate.GetComponent<BoxCollider>().isTrigger = true;
                gate.AddComponent<Gate>().NextScene = "Island_2";
            }
            // A dragon's fireball, waiting in its pool.
            var fireball = kit.Obj("Fireball", root.transform, typeof(Fireboll));
            // The explosion is a sibling under the region root, not a child of the fireball, so
            // hiding the fireball leaves it active.
            fireball.GetComponent<Fireboll>().Explosion = kit.Add<ParticleSystem>(root.transform, "Explosion");
            fireball.SetActive(false);
            // A region loaded later (a gate, a load in another region) gives the fall-out check its
            // ground.
            kit.Late(() =>
            {
                // When no island instance exists yet, this callback does nothing, and Build's own
                // late callback sets the ground and calls Init.
                if (SceneIsland.instance != null)
                {
                    SceneIsland.instance.groundPlane = root.transform.Find("Ground");
                    // Init is repeated with the island after its ground changes, as in Build.
                    UserControlPerson.instance.Init(SceneIsland.instance);
                }
            });
            return root;
        }

        /// <summary>
        /// Creates a named child and gives it a box collider with the given tag and layer.
        /// </summary>
        static GameObject Solid(SceneKit kit, Transform parent, string name, string tag, string layer, Vector3 position, Vector3 size, Vector3 center)
        {
            return Solid(kit.Obj(name, parent), tag, layer, position, size, center);
        }

        /// <summary>
        /// Sets the tag, layer, local position and collider box. For example, size (112, 1, 200)
        /// with centre (0, -0.5, 0) puts the collider's top face at the object's own y.
        /// </summary>
        static GameObject Solid(GameObject go, string tag, string layer, Vector3 position, Vector3 size, Vector3 center)
        {
            var box = go.AddComponent<BoxCollider>();
            go.tag = tag;
            go.layer = Layer(layer);
            go.transform.localPosition = position;
            box.size = size;
            box.center = center;
            return go;
        }

        // An object standing on the ground with a 2x2x2 collider and the aim point the range check uses.
        static GameObject Target(SceneKit kit, Transform parent, string name, string tag, string layer, Vector3 position, Type component)
        {
            // The component is added after the collider and the aim point already exist.
            var go = Target(kit, kit.Obj(name, parent), tag, layer, position);
            go.AddComponent(component);
            return go;
        }

        /// <summary>
        /// The 2x2x2 collider is centred 1 up, so it spans y 0 to 2 and rests on the ground;
        /// TargetObject marks its middle.
        /// </summary>
        static GameObject Target(SceneKit kit, GameObject go, string tag, string layer, Vector3 position)
        {
            Solid(go, tag, layer, position, new Vector3(2, 2, 2), new Vector3(0, 1, 0));
            kit.Obj("TargetObject", go.transform).transform.localPosition = new Vector3(0, 1, 0);
            return go;
        }

        // A building of the kind its name says, as in the region and in its prefab: a bed is a save
        // point, a firecamp a craft station, a chest a player chest.
        static GameObject Building(SceneKit kit, GameObject go, Vector3 position)
        {
            // Every building gets the House tag and the Buildings layer. An object whose name is
            // not Bed, Firecamp or Chest gets only the collider and aim point.
            Target(kit, go, "House", "Buildings", position);
            if (go.name == "Bed")
            {
                var bed = go.AddComponent<SavePoint>();
                bed.spawnPoint = kit.Obj("SpawnPoint", go.transform).transform;
                // The bed's spawn point is 2 units ahead of it.
                bed.spawnPoint.localPosition = new Vector3(0, 0, 2);
            }
            else if (go.name == "Firecamp")
                go.AddComponent<CraftPlace>().type = "Firecamp";
            else if (go.name == "Chest")
                go.AddComponent<PlayerChest>();
            return go;
        }

        /// <summary>
        /// The in-game controls under the menu area's PanelController: the interaction panel with
        /// its action, attack, offer and gift buttons, movement and swim buttons, the ride button and
        /// the camera's rotate area; the underwater screen under the HUD root.
        /// </summary>
        static void BuildHud(SceneKit kit, ThirdPersonCharacter tpc, ThirdPersonCameraController cameraController, TameManager tame)
        {
            // SceneController and PanelController must both be in the scene, and the HUD widgets
            // are parented under PanelController.
            var sceneController = kit.Find<SceneController>();
            var controls = kit.Find<PanelController>();
            var hud = controls.transform;
            var upc = tpc.GetComponent<UserControlPerson>();

            // An existing JoystickController on the controls is reused, and a new one is added
            // only when none is returned.
            var joystick = controls.GetComponent<JoystickController>() ?? controls.gameObject.AddComponent<JoystickController>();
            // The build panel: a row (icon, count) a building item in the bag, the ghost, Place, Remove
            // and Done.
            var build = joystick.buildScript = kit.Add<BuildScript>(hud, "BuildMode");
            build.ghost = kit.Obj("BuildGhost", build.transform).transform;
            build.content = kit.Ui("BuildItems", build.transform).transform;
            build.template = kit.Button(build.transform, "BuildItem").gameObject;
            kit.Image(build.template.transform, "Icon");
            kit.Text(build.template.transform, "Count");
            build.template.SetActive(false);
            build.btnPlace = kit.Button(build.transform, "BtnPlace", build.Place, "Place");
            build.btnRemove = kit.Button(build.transform, "BtnRemove", build.Remove, "Remove");
            // Done calls SetBuildOff; SetBuildOn is bound at the end of this method to the
            // tutorial's build button.
            kit.Button(build.transform, "BtnBuildDone", joystick.SetBuildOff, "Done");
            build.gameObject.SetActive(false);

            var rotateArea = (RectTransform)kit.Ui("RotateArea", hud).transform;
            // The rotate area is sized to the screen at build time and becomes the touch canvas
            // for the camera.
            rotateArea.sizeDelta = new Vector2(Screen.width, Screen.height);
            cameraController.touch.mainCanvas = rotateArea;

            var panel = kit.Ui("PanelInteraction", hud).AddComponent<PanelInteraction>();
            sceneController.panelInteraction = panel;
            var t = panel.transform;
            panel.joystick = joystick;
            panel._joystick = joystick.gameObject;

            // A click calls the down handler and then the up handler at once, so there is no
            // separate press and release.
            var action = kit.Button(t, "BtnAction", () => { panel.BtnActionDown(); panel.BtnActionUp(); });
            panel.btnAction = action;
            panel.imgAction = kit.Image(action.transform, "Icon", "icon/action_hand");
            panel.imgActionCD = kit.Image(action.transform, "Cooldown");
            panel.imgActionCD.fillAmount = 0;
            // The action button starts disabled.
            action.interactable = false;
            var attack = kit.Button(t, "BtnAttack", () => { panel.BtnAttackDown(); panel.BtnAttackUp(); });
            panel.imgAttack = kit.Image(attack.transform, "Icon", "icon/action_sword");
            panel.imgAttackCD = kit.Image(attack.transform, "Cooldown");
            panel.imgAttackCD.fillAmount = 0;
            // Each name is a PanelInteraction field. The path drops the sp prefix and lowercases
            // the rest, so spCraftPlaceFire loads icon/action_craftplacefire.
            foreach (var sprite in new[] { "spHand", "spAxe", "spKirk", "spSword", "spSwordAttack", "spBowShoot", "spDropbox", "spSavePoint",
                "spPlayerChest", "spCraftPlaceFire", "spCraftPlaceTannery", "spCraftPlaceSmeltery", "spCraftPlaceSawmill" })
                kit.Set(panel, sprite, Resources.Load<Sprite>("icon/action_" + sprite.Substring(2).ToLowerInvariant()));
            panel.Inventory = kit.Button(t, "BtnInventory", panel.OpenInventory, "Bag");
            panel._inventoryArrowPosition = panel.Inventory.transform;

            panel.Collection = kit.Ui("Collection", t);
            panel.CollectionText = kit.Text(panel.Collection.transform, "Title");
            panel.CollectionCurrentText = kit.Text(panel.Collection.transform, "Current");
            panel.CollectionOutOffText = kit.Text(panel.Collection.transform, "Of");
            panel.CollectionMaxText = kit.Text(panel.Collection.transform, "Max");
            panel.Collection.SetActive(false);

            panel.NoAdsOffer = kit.Button(t, "BtnNoAdsOffer", panel.OnNoadsOfferButtonClick, "No ads").gameObject;
            panel.NoAdsOffer.SetActive(false);
            panel.MapNasatoceratopsOffer = kit.Button(t, "BtnMapOffer", panel.OnMapNasatoceratopsOfferButtonClick, "Map").gameObject;
            panel.MapNasatoceratopsOffer.SetActive(false);
            panel.SpecialOffer = kit.Image(kit.Button(t, "BtnSpecialOffer", panel.OnButtonSpecialOfferClick).transform, "Icon");
            panel.DinoOffer = kit.Image(kit.Button(t, "BtnDinoOffer", panel.OnDinoOfferButtonClick).transform, "Icon");
            panel.GoldenItemsOffer = kit.Image(kit.Button(t, "BtnGoldenItemsOffer", panel.OnGoldenItemsOfferButtonClick).transform, "Icon", "icon/offer_golden_items");
            // The offer images are children of their buttons, so hiding each image's parent hides
            // the button.
            foreach (var offer in new[] { panel.SpecialOffer, panel.DinoOffer, panel.GoldenItemsOffer })
                offer.transform.parent.gameObject.SetActive(false);
            // The path is built from the field name, so PterodactylOfferSprite loads
            // icon/offer_pterodactyl.
            foreach (var sprite in new[] { "CoinOfferSprite", "SapphireOfferSprite", "AxeOfferSprite", "PickaxeOfferSprite", "PterodactylOfferSprite", "KentrosaurusOfferSprite" })
                kit.Set(panel, sprite, Resources.Load<Sprite>("icon/offer_" + sprite.Replace("OfferSprite", "").ToLowerInvariant()));
            panel.GiftButton = kit.Button(t, "BtnGift", panel.OnGiftClick);
            panel.GiftImage = panel.GiftButton.GetComponent<Image>();
            panel.GiftImage.sprite = Resources.Load<Sprite>("icon/gift");
            panel.GiftTimer = kit.Text(panel.GiftButton.transform, "GiftTimer");
            panel._giftArrowPosition = panel.GiftButton.transform;
            // The gift button's glow blinks to draw the eye.
            var glow = kit.Image(panel.GiftButton.transform, "GiftGlow", "icon/gift_glow");
            // SatActiveObjectFromTime sits on its own child and is given the glow as its target.
            var blink = kit.Ui("GiftBlink", panel.GiftButton.transform).AddComponent<SatActiveObjectFromTime>();
            blink.target = glow.gameObject;
            panel.OfferPanel = kit.Ui("OfferPanel", t);
            panel.OfferPanel.SetActive(false);

            // Ground buttons, and the swim buttons shown in the water instead (the first, up, is
            // disabled on the surface).
            panel.GroundAvtive = new[]
            {
                kit.Button(t, "BtnJump", upc.JumpClick, "Jump").gameObject,
                kit.Button(t, "BtnDiveRoll", upc.DiveRollClick, "Roll").gameObject,
                kit.Button(t, "BtnRun", upc.RunClick, "Run").gameObject
            };
            // Up and Down bind their pointer-down handlers to the click, and each button also
            // carries an EventTrigger.
            var swimUp = kit.Button(t, "BtnSwimUp", panel.BtnMoveUpPointerDown, "Up");
            swimUp.gameObject.AddComponent<EventTrigger>();
            var swimDown = kit.Button(t, "BtnSwimDown", panel.BtnMoveDownPointerDown, "Down");
            swimDown.gameObject.AddComponent<EventTrigger>();
            panel.SwimmingActive = new[] { swimUp.gameObject, swimDown.gameObject };
            foreach (var swim in panel.SwimmingActive)
                swim.SetActive(false);
            kit.Button(t, "BtnRide", tame.RideClick, "Ride");
            // First person: the camera on the head and the strafing (first-person) animator.
            kit.Toggle(t, "ToggleFirstPerson").onValueChanged.AddListener(on =>
            {
                // on is true for first person, and it switches the camera and the animator
                // together.
                upc.SetCamera(on);
                tpc.SetAnimator(on);
            });

            // The underwater panel goes under SceneController rather than the controls, and both
            // its parts start hidden.
            var underwater = kit.Ui("UnderwaterPanel", sceneController.transform).AddComponent<UnderwaterPanel>();
            underwater.effect = kit.Image(underwater.transform, "UnderwaterEffect").gameObject;
            underwater.panel = kit.Ui("DivingHud", underwater.transform);
            underwater.effect.SetActive(false);
            underwater.panel.SetActive(false);
            sceneController.UnderwaterPanel = underwater;

            // The menu area's build button (shown by BuildButtonOn) starts build mode.
            kit.Find<TutorialController>().bntbuild.GetComponent<Button>().onClick.AddListener(joystick.SetBuildOn);
        }
    }
}
