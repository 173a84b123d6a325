/*
 * Drives the in-game action HUD: it picks which nearby object the player is targeting, shows the
 * matching action and attack icons, and turns button presses into interaction types that the
 * character's animation then carries out. A selection comes from a screen tap (OnPointerDown) or
 * from a 0.1 s auto-target poll, and is classified by CheckAll into the private selection fields
 * and checkResult. ActionStart, ActionEvent and ActionEnd then run one action's cooldown and
 * effect from that shared state. The same component also runs the offer badges, the gift cooldown
 * timer, the swimming up/down virtual axis and the water/ground button sets. OnEnable and
 * OnDisable start and stop all of this as a pair.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityStandardAssets.CrossPlatformInput;
using UnityEngine.EventSystems;
using System;
using UniRx;
using System.Text;
using Survival.Interface.Game.Offer;
using Survival.Incendent;

public class PanelInteraction : MonoBehaviour
{
    /// <summary>
    /// Period in seconds for every repeating invoke here (auto-target, distance check, cooldown
    /// fill), and also the amount the cooldown clock advances per tick.
    /// </summary>
    private const float WAIT_TIME = 0.1f;
    
    /// <summary>
    /// Objects shown by OnWaterEnter and hidden by OnGroundEnter; GroundAvtive gets the opposite.
    /// OnWaterSwimming and UnderWaterSwimming use the first element, so the array must not be
    /// empty.
    /// </summary>
    public UnityEngine.GameObject[] SwimmingActive;
    public UnityEngine.GameObject[] GroundAvtive;
    
    public bool isShow;

    //Btn On Down bool
    public bool btnActionIsDown = false;
    public bool btnAttackIsDown = false;

    //Btn Action Obj
    public Selectable btnAction;
    /// <summary>
    /// Set by ActionStart and cleared by ActionEnd; while it is true, both button handlers ignore
    /// presses, so a new action cannot begin before the cooldown ends.
    /// </summary>
    public bool isBusy = false;
    public JoystickController joystick;

    public Button Inventory;

    public Image imgAction;
    public Image imgAttack;

    public Sprite spHand;
    public Sprite spAxe;
    public Sprite spKirk;
    public Sprite spSword;
    public Sprite spSwordAttack; // Спрайт атаки мечом
    public Sprite spBowShoot;
    public Sprite spDropbox;
    public Sprite spSavePoint;
    public Sprite spPlayerChest;
    public Sprite spCraftPlaceFire;
    public Sprite spCraftPlaceTannery;
    public Sprite spCraftPlaceSmeltery;
    public Sprite spCraftPlaceSawmill;

    public Image imgActionCD;
    public Image imgAttackCD;
    
    [Header("Специальные кнопки")]
    public GameObject Collection;
    public Text CollectionText;
    public Text CollectionCurrentText;
    public Text CollectionOutOffText;
    public Text CollectionMaxText;
    [Header("Специальные кнопки")]
	public GameObject NoAdsOffer;
	public GameObject MapNasatoceratopsOffer;
	
    public Image SpecialOffer;
    public Image DinoOffer;
    public Image GoldenItemsOffer;
    public Button GiftButton;
    public Text GiftTimer;
    public Image GiftImage;
    /// <summary>
    /// End of the current gift cooldown in network UTC time; StopGiftTimer resets it to the current
    /// network time.
    /// </summary>
    public DateTime GiftEndTime;
    public Sprite CoinOfferSprite;
    public Sprite SapphireOfferSprite;
    public Sprite AxeOfferSprite;
    public Sprite PickaxeOfferSprite;
    public Sprite PterodactylOfferSprite;
    public Sprite KentrosaurusOfferSprite;
    private SpectialOfferType _offerType = SpectialOfferType.None;
    private SpectialOfferType _dinoType = SpectialOfferType.None;
    public GameObject OfferPanel;
    /// <summary>
    /// Gift cooldown in minutes, passed to AddMinutes in UpdateGiftTimer; 1440 minutes is 24 hours.
    /// </summary>
    private float GiftKD = 1440f;
    /// <summary>
    /// Holds the one-second gift countdown subscription; clearing it stops the countdown.
    /// </summary>
    private CompositeDisposable _gifttimerDispose = new CompositeDisposable();

    [Header("Для туториала")]
    public Transform _giftArrowPosition;
    public Transform _inventoryArrowPosition;
    public GameObject _joystick;
    private Transform _targetTransform;

    #region Информация об объекте

    /// <summary>
    /// Transform currently targeted; null means nothing is selected and the buttons show their
    /// default icons.
    /// </summary>
    private Transform selectObject;

    //Данное поле будет заполненно, если текущий объект является ресурсом
    private UniqueObject _uniqueObject = null;

    private ResourcesTemplate _selectResource;

    //Точка сохранения
    private SavePoint savePoint;

    private PlayerChest playerChest;

    //Place of craft
    private CraftPlace craftPlace;

    private DropboxController dropboxController;

    /// <summary>
    /// Which Check* method accepted selectObject; the button handlers branch on it, and
    /// ClearSelectObject sets it back to None.
    /// </summary>
    private CheckResult checkResult;

    #endregion Информация об объекте

    /// <summary>
    /// None means no selection; each other value matches one Check* method in CheckAll.
    /// </summary>
    public enum CheckResult { None, Animal, Resource, DropboxObject, SavePoint, PlayerChest, CraftPlace }
    
    #region Behaviour
    
    /// <summary>
    /// Starts the two 0.1 s polls, subscribes to world events that can invalidate the selection,
    /// registers the swimming axis, and refreshes the shop badges; OnDisable undoes each step.
    /// </summary>
    void OnEnable()
    {
        isShow = true;
        // The invokes are looked up by method name string, so renaming AutoTargetRepeating or
        // CheckDistanceRepeating silently stops them.
        InvokeRepeating("AutoTargetRepeating", WAIT_TIME, WAIT_TIME);
        InvokeRepeating("CheckDistanceRepeating", WAIT_TIME, WAIT_TIME);
        
        Events.instance.AddListener<EventResourceDespawn>(ActionResourceDespawn);
        Events.instance.AddListener<EventAnimalDespawn>(ActionAnimalDespawn);
        Events.instance.AddListener<EventItemEqip>(ActionEqipItem);
        Events.instance.AddListener<EventBuildingSpawn>(BuildingSpawnListener);
        Events.instance.AddListener<EventBuildingDespawn>(BuildingDespawnListener);
        Events.instance.AddListener<EventDropItemDestroy>(DropItemDestroyEventListener);

        // Must run before any BtnMove* handler, because those use m_swimmingVirtualAxis.
        CreateVirtualAxes();

        UpdateIndicator();
    }

    public void SetIndicators()
    {
        UpdateGoldenWeapon();
        UpdateDinoIndicator();
    }
    
    /// <summary>
    /// Skipped during the Ground tutorial step; otherwise the badge is shown unless the player owns
    /// all three golden items, in which case it is hidden.
    /// </summary>
    public void UpdateGoldenWeapon()
    {
        if (TutorialController.instance != null && TutorialController.instance.TutorialStep == TutorialController.TutorialSteps.Ground)
            return;
        GoldenItemsOffer.transform.parent.gameObject.SetActive(true);
        if (MyPlayer.instance.items.GetItemWithName("Golden_Axe") != null && MyPlayer.instance.items.GetItemWithName("Golden_Pickaxe") != null &&
            MyPlayer.instance.items.GetItemWithName("Golden_Sword") != null)
        {
            GoldenItemsOffer.transform.parent.gameObject.SetActive(false);
        }
    }

    public void UpdateNoads()
    {
        NoAdsOffer.SetActive(true);
    }
    
    public void UpdateMapNasatoceratopsOffer()
    {
        MapNasatoceratopsOffer.SetActive(true);
    }

    /// <summary>
    /// Greys the gift button to half alpha and replaces any running countdown with one that ticks
    /// every real-time second, ignoring Time.timeScale, until UpdateGifttimer sees the end reached.
    /// </summary>
    public void StartGiftTimer(DateTime end)
    {
        GiftButton.interactable = false;
        GiftImage.color = new Color (GiftImage.color.r, GiftImage.color.g, GiftImage.color.b, 0.5f);
        // Clearing first keeps only one interval alive, so repeated calls do not stack countdowns.
        _gifttimerDispose.Clear();
        GiftEndTime = end;
        Observable.Interval(TimeSpan.FromSeconds(1), Scheduler.MainThreadIgnoreTimeScale)
            .Subscribe(x =>
            {
                UpdateGifttimer(end);
            }).AddTo(_gifttimerDispose);
    }

    /// <summary>
    /// Makes the gift available at once: the button is re-enabled at full alpha, the text is
    /// cleared, and the countdown is stopped.
    /// </summary>
    public void StopGiftTimer()
    {
        GiftButton.interactable = true;
        GiftImage.color = new Color (GiftImage.color.r, GiftImage.color.g, GiftImage.color.b, 1f);
        GiftTimer.text = string.Empty;
        _gifttimerDispose.Clear();
        GiftEndTime = MyNetworkTime.Instance.GetTimeUTC();
    }

    /// <summary>
    /// Starts a cooldown of the given number of minutes counted from the current network time;
    /// OnGiftClick calls it with GiftKD.
    /// </summary>
    private void UpdateGiftTimer(float time)
    {
        GiftButton.interactable = false;
        GiftImage.color = new Color (GiftImage.color.r, GiftImage.color.g, GiftImage.color.b, 0.5f);
        DateTime end = MyNetworkTime.Instance.GetTimeUTC().AddMinutes(time);
        GiftEndTime = end;
        Observable.Interval(TimeSpan.FromSeconds(1), Scheduler.MainThreadIgnoreTimeScale)
            .Subscribe(x =>
            {
                UpdateGifttimer(end);
            }).AddTo(_gifttimerDispose);
    }
    
    /// <summary>
    /// One countdown tick: it writes the remaining time, or, once less than one second is left,
    /// stops the countdown and restores the button.
    /// </summary>
    private void UpdateGifttimer(DateTime end)
    {
        DateTime current = MyNetworkTime.Instance.GetTimeUTC();
        TimeSpan span = end - current;
        // Using less than 1 second rather than at most zero hides a final "00" frame; for example,
        // 0.6 s left ends the countdown.
        if (span.TotalSeconds < 1)
        {
            _gifttimerDispose.Clear();
            GiftButton.interactable = true;
            GiftImage.color = new Color (GiftImage.color.r, GiftImage.color.g, GiftImage.color.b, 1f);
            GiftTimer.text = string.Empty;
            return;
        }
        GiftTimer.text = TimerFormat(span);
    }

    /// <summary>
    /// Builds "H:MM:SS" and drops leading parts that are zero. For example, 1 day 2 h 5 min 7 s
    /// gives 26:05:07, 3 min 9 s gives 03:09, and 45 s gives just 45.
    /// </summary>
    private string TimerFormat(TimeSpan span)
    {
        StringBuilder timestring = new StringBuilder();
        // Days are folded into hours, so the hour field can exceed 23.
        int hours = span.Days * 24 + span.Hours;
        if (hours > 0)
        {
            timestring.Append(hours);
            timestring.Append(':');
        }
        if (span.Minutes > 0 || hours > 0)
        {
            string minutes = span.Minutes.ToString();
            // Minutes and seconds are zero-padded to two digits even when they are the leading
            // field.
            if (span.Minutes < 10)
            {
                minutes = "0" + span.Minutes;
            }
            timestring.Append(minutes);
            timestring.Append(':');
        }
        string seconds = span.Seconds.ToString();
        if (span.Seconds < 10)
        {
            seconds = "0" + span.Seconds;
        }
        timestring.Append(seconds);
        return timestring.ToString();
    }
    
    /// <summary>
    /// Skipped during the Ground tutorial step; otherwise it advertises the first untamed pet of
    /// Pterodactyl then Kentrosaurus, and hides the badge when both are tamed.
    /// </summary>
    public void UpdateDinoIndicator()
    {
        if (TutorialController.instance != null && TutorialController.instance.TutorialStep == TutorialController.TutorialSteps.Ground)
            return;
        DinoOffer.transform.parent.gameObject.SetActive(true);
        if (!MyPlayer.instance.petCollection.isTame("Pterodactyl"))
        {
            _dinoType = SpectialOfferType.Pterodactyl;
            DinoOffer.sprite = PterodactylOfferSprite; 
        }else if (!MyPlayer.instance.petCollection.isTame("Kentrosaurus"))
        {
            _dinoType = SpectialOfferType.Kentrosaurus;
            DinoOffer.sprite = KentrosaurusOfferSprite; 
        }
        else
        {
            DinoOffer.transform.parent.gameObject.SetActive(false);
            _dinoType = SpectialOfferType.None;
        }
    }

    /// <summary>
    /// Refreshes the special-offer badge from the shop's current offer and mirrors the shop
    /// indicator onto the option panel.
    /// </summary>
    public void UpdateIndicator()
    {
        // The && binds tighter than ||, so this returns when SceneOption is missing, or when the
        // tutorial is on its Ground step.
        if (SceneOption.instance == null || TutorialController.instance != null && TutorialController.instance.TutorialStep == TutorialController.TutorialSteps.Ground)
            return;
        bool indicator = SceneOption.instance.panelShop.CheckShopIndicator();
        _offerType = SceneOption.instance.panelShop.CheckSpecialOffer();
        // An offer type not listed here leaves the badge visibility and sprite as they were, while
        // _offerType still changes.
        switch (_offerType)
        {
            case SpectialOfferType.Sapphire:
                SpecialOffer.transform.parent.gameObject.SetActive(true);
                SpecialOffer.sprite = SapphireOfferSprite;
                break;
            case SpectialOfferType.Gold:
                SpecialOffer.transform.parent.gameObject.SetActive(true);
                SpecialOffer.sprite = CoinOfferSprite;
                break;
            case SpectialOfferType.Axe:
                SpecialOffer.transform.parent.gameObject.SetActive(true);
                SpecialOffer.sprite = AxeOfferSprite;
                break;
            case SpectialOfferType.PickAxe:
                SpecialOffer.transform.parent.gameObject.SetActive(true);
                SpecialOffer.sprite = PickaxeOfferSprite;
                break;
            case SpectialOfferType.None:
                SpecialOffer.transform.parent.gameObject.SetActive(false);
                break;
        }
        SceneOption.instance.panelOption.ShopIndicator.gameObject.SetActive(indicator);
        SceneOption.instance.panelShop.UpdateIndicators();
    }
    
    /// <summary>
    /// Fills the egg-collection popup with current and max counts, then hides it again after 2
    /// real-time seconds.
    /// </summary>
    public void ShowCollection()
    {
        CollectionText.text = Localization.instance.getTextByKey("#Egg_Laying_take");
        CollectionCurrentText.text = CollectingController.instance.NasatoceratopsEgg.currentCount.ToString();
        CollectionOutOffText.text = Localization.instance.getTextByKey("#Of");
        CollectionMaxText.text = CollectingController.instance.NasatoceratopsEgg.maxCount.ToString();
        Collection.SetActive(true);
        Observable.Timer(TimeSpan.FromSeconds(2), Scheduler.MainThreadIgnoreTimeScale)
            .Subscribe(x =>
            {
                Collection.SetActive(false);
            });
    }

    /// <summary>
    /// Mirrors OnEnable: it stops the polls, unsubscribes every listener, and unregisters the
    /// swimming axis.
    /// </summary>
    void OnDisable()
    {
        isShow = false;

        CancelInvoke("AutoTargetRepeating");
        CancelInvoke("CheckDistanceRepeating");
        
        Events.instance.RemoveListener<EventResourceDespawn>(ActionResourceDespawn);
        Events.instance.RemoveListener<EventAnimalDespawn>(ActionAnimalDespawn);
        Events.instance.RemoveListener<EventItemEqip>(ActionEqipItem);
        Events.instance.RemoveListener<EventBuildingSpawn>(BuildingSpawnListener);
        Events.instance.RemoveListener<EventBuildingDespawn>(BuildingDespawnListener);
        Events.instance.RemoveListener<EventDropItemDestroy>(DropItemDestroyEventListener);

        DestroyVirtualAxes();
    }

    #region Events

    /// <summary>
    /// Acts only when the despawned resource is the selected one. It removes the resource from the
    /// auto-target list before ClearSelectObject, because that call nulls selectObject.
    /// </summary>
    private void ActionResourceDespawn(EventResourceDespawn res)
    {
        if (_uniqueObject != null && _uniqueObject.uniqueId == res.objectUniqueId)
        {
            SceneIsland.instance.playerAutoTarget.RemoveResource(selectObject);
            ClearSelectObject();
        }
       
    }

    /// <summary>
    /// Same as the resource case, but then runs CheckAll; with selectObject now null, that only
    /// resets the buttons again.
    /// </summary>
    void ActionAnimalDespawn(EventAnimalDespawn res)
    {
        if (_uniqueObject != null && _uniqueObject.uniqueId == res.objectUniqueId)
        {
            SceneIsland.instance.playerAutoTarget.RemoveResource(selectObject);
            ClearSelectObject();
            CheckAll();
        }
    }

    /// <summary>
    /// Equipping can switch between bow and sword, so the attack icon is recomputed.
    /// </summary>
    void ActionEqipItem(EventItemEqip arg)
    {
        CheckAll();
    }
    
    /// <summary>
    /// Only the dropbox currently selected, matched by id, causes a reset.
    /// </summary>
    void DropItemDestroyEventListener(EventDropItemDestroy arg)
    {
        if (dropboxController != null && arg.id == dropboxController.id)
        {
            ClearSelectObject();
            CheckAll();
        }
    }

    /// <summary>
    /// Any building spawn or despawn drops the selection, since a wall may now block or unblock
    /// line of sight.
    /// </summary>
    void BuildingSpawnListener(EventBuildingSpawn arg)
    {
        ClearSelectObject();
        CheckAll();
    }

    void BuildingDespawnListener(EventBuildingDespawn arg)
    {
        ClearSelectObject();
        CheckAll();
    }

    #endregion Events

    #endregion Behaviour

    #region Обработка выделения объектов

    /// <summary>
    /// Tap handler. In build mode the tap is passed to the build script; otherwise it raycasts from
    /// the main camera to find what was tapped.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        if (joystick.isBuild)
        {
            joystick.buildScript.OnPointerDown(eventData);
            return;
        }

        RaycastHit hit = new RaycastHit();
        Ray ray = Camera.main.ScreenPointToRay(eventData.position);
        // A tap that hits nothing leaves the current selection untouched.
        if (!Physics.Raycast(ray, out hit))
            return;

        if (!InRange(hit.transform))
        {
            ClearSelectObject();
            return;
        }

        // Tapping the already selected object performs its action, so selecting takes one tap and
        // acting takes a second tap.
        if (selectObject != null && selectObject.Equals(hit.transform))
        {
            BtnActionClick();
            return;
        }
        
        // The previous selection is dropped first, so its outline and fields do not stay behind.
        ClearSelectObject();
        selectObject = hit.transform;
        CheckAll();
    }

    /// <summary>
    /// Classifies selectObject and returns true if some check accepted it. Each check sets
    /// checkResult and the button icon, and a full miss resets everything.
    /// </summary>
    public bool CheckAll()
    {
        //Если у нас впринципе не отображен объект кнопка действия заблочена и отображенна стандартная
        //картина

        if (selectObject == null)
        {
            ClearSelectObject();
            return (false);
        }

        // Order matters: the first check to accept wins. Save point, chest and craft place all
        // share the "House" tag and are told apart only by which component is present.
        if (CheckAnimal())
            return true;

        if (CheckResource())
            return true;

        //В данном случае дом по своей сути ни чем особенным не является
        //Данный класс предназначен для открытия растягивания мешка погибшего
        if (CheckDropboxObject())
            return true;
        
        if (CheckSavePoint())
            return true;
        
        if (CheckPlayerChest())
            return true;
        
        if (CheckCraftPlace())
            return true;

        //Если все проверки не хорошо, скидываем все к дефолтному значению
        ClearSelectObject();
        return false;
    }

    /// <summary>
    /// Accepts a "Resources"-tagged object whose ResourceObject component and resource template
    /// both exist, and whose template type is Hand, Pickaxe or Axe.
    /// </summary>
    bool CheckResource()
    {
        //Check Resources
        if (!selectObject.CompareTag("Resources"))
            return false;


        // If a later step here fails, _uniqueObject stays set, but none of the later checks accept
        // a "Resources" tag, so CheckAll's final ClearSelectObject resets it.
        _uniqueObject = selectObject.GetComponent<ResourceObject>();
        if (_uniqueObject == null)
            return false;


        _selectResource = ParseObjects.instance.resources.GetResource(_uniqueObject.typeId);
        if (_selectResource == null)
            return false;

        //Обводка ресурса
        _uniqueObject.ResourceObject.OutlineObject();

        // The resource type picks the action icon: hand, pickaxe or axe.
        if (_selectResource.type == WeaponType.Hand)
        {
            checkResult = CheckResult.Resource;
            SetActionImage(spHand);
            return true;
        }

        if (_selectResource.type == WeaponType.Pickaxe)
        {
            checkResult = CheckResult.Resource;
            SetActionImage(spKirk);
            return true;
        }

        if (_selectResource.type == WeaponType.Axe)
        {
            checkResult = CheckResult.Resource;
            SetActionImage(spAxe);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Animals change the attack icon, not the action icon; BtnActionClick refuses animals, so they
    /// are only hit through the attack button.
    /// </summary>
    bool CheckAnimal()
    {
        if (!selectObject.CompareTag("Animals"))
            return false;

        _uniqueObject = selectObject.GetComponent<AnimalObject>();
        if (_uniqueObject == null)
            return false;

        // The null template is what BtnAttackClick and SetAttackType check to tell an animal from
        // a resource.
        _selectResource = null;

        checkResult = CheckResult.Animal;
        SetAttackImage(spSwordAttack);

        return true;
    }

    /// <summary>
    /// Matches a fallen player's dropbox by tag and component; BtnActionClick then opens its loot
    /// by dropboxController.id.
    /// </summary>
    bool CheckDropboxObject()
    {
        if (!selectObject.CompareTag("DropboxController"))
            return false;

        dropboxController = selectObject.GetComponent<DropboxController>();
        if (dropboxController == null)
            return false;

        checkResult = CheckResult.DropboxObject;
        SetActionImage(spDropbox);
        return true;
    }
    
    /// <summary>
    /// The "House" tag is shared; only a SavePoint component makes this accept.
    /// </summary>
    bool CheckSavePoint()
    {
        if (!selectObject.CompareTag("House"))
            return false;

        savePoint = selectObject.GetComponent<SavePoint>();
        if (savePoint == null)
            return false;

        checkResult = CheckResult.SavePoint;
        SetActionImage(spSavePoint);
        return true;
    }
    
    bool CheckPlayerChest()
    {
        if (!selectObject.CompareTag("House"))
            return false;

        playerChest = selectObject.GetComponent<PlayerChest>();
        if (playerChest == null)
            return false;

        checkResult = CheckResult.PlayerChest;
        SetActionImage(spPlayerChest);
        return true;
    }
    
    /// <summary>
    /// Accepts any CraftPlace, then picks the icon from its type string.
    /// </summary>
    bool CheckCraftPlace()
    {
        if (!selectObject.CompareTag("House"))
            return false;

        craftPlace = selectObject.GetComponent<CraftPlace>();
        if (craftPlace == null)
            return false;

        checkResult = CheckResult.CraftPlace;
        // An unlisted type string still counts as a craft place but keeps whatever action sprite
        // was shown before.
        switch (craftPlace.type)
        {
            case "Firecamp":
            case "Bonfire":
                SetActionImage(spCraftPlaceFire);
                break;
            case "Tannery":
                SetActionImage(spCraftPlaceTannery);
                break;
            case "Smeltery":
                SetActionImage(spCraftPlaceSmeltery);
                break;
            case "Sawmill":
                SetActionImage(spCraftPlaceSawmill);
                break;
        }
        
        return true;
    }

    #endregion Обработка выделения объектов

    #region Обработка нажатия кнопок

    /// <summary>
    /// Sets the held flag before acting, so listeners reading btnActionIsDown see it during the
    /// click.
    /// </summary>
    public void BtnActionDown()
    {
        btnActionIsDown = true;
        BtnActionClick();
    }

    /// <summary>
    /// Broadcasts the release so continuous actions elsewhere can stop.
    /// </summary>
    public void BtnActionUp()
    {
        btnActionIsDown = false;
        WorldEvents.EventActionBtn(btnActionIsDown);
    }

    public void BtnAttackDown()
    {
        btnAttackIsDown = true;
        BtnAttackClick();
    }

    /// <summary>
    /// Ends the attack animation flag on release.
    /// </summary>
    public void BtnAttackUp()
    {
        UserControlPerson.instance.m_Character.SetAttackAnimFalse();
        btnAttackIsDown = false;
    }

    /// <summary>
    /// Attack button: it hits a selected animal, or otherwise does a free swing or bow shot.
    /// </summary>
    public void BtnAttackClick()
    {
        if (isBusy) return;
        if (joystick.isBuild) return;
        if (SceneIsland.instance.thirdPersonCharacter.isSwitchingWeapon)
            return;
        // The player must be grounded, in water or on water; mid-air presses are ignored.
        if (!SceneIsland.instance.thirdPersonCharacter.isGrounded && !SceneIsland.instance.thirdPersonCharacter.inWater && !SceneIsland.instance.thirdPersonCharacter.onWater)
            return;

        // The animal branch requires a null template and a live object, which together are what
        // CheckAnimal leaves behind.
        if (checkResult == CheckResult.Animal && _selectResource == null && _uniqueObject != null)
        {
            MyPlayer.instance.actionType = EnumInteractionAction.ANIMAL_ATTACK;
            UserControlPerson.instance.m_Character.AttackButtonClick();
            return;
        }
        ActionEmpty();
        
    }

    /// <summary>
    /// Sets only the action type for a selected animal, without starting an animation; in any other
    /// state it changes nothing.
    /// </summary>
    public void SetAttackType()
    {
        if (checkResult == CheckResult.Animal && _selectResource == null && _uniqueObject != null)
        {
            MyPlayer.instance.actionType = EnumInteractionAction.ANIMAL_ATTACK;
            return;
        }
    }

    /// <summary>
    /// Action button. It returns true when an interaction with the selection was started: gather a
    /// resource, open loot, open a chest, set the bed position or open a craft place.
    /// </summary>
    public bool BtnActionClick()
    {
        if (isBusy) return false;
        if (joystick.isBuild) return false;
        if (SceneIsland.instance.thirdPersonCharacter.isSwitchingWeapon)
            return false;
        if (!SceneIsland.instance.thirdPersonCharacter.isGrounded && !SceneIsland.instance.thirdPersonCharacter.inWater && !SceneIsland.instance.thirdPersonCharacter.onWater)
            return false;

        // Animals are handled only by the attack button.
        if (checkResult == CheckResult.Animal)
        {
            return false;
        }

        if (checkResult == CheckResult.Resource)
        {
            if (dropboxController == null && _selectResource != null && _uniqueObject != null)
            {
                // Quick-equips the player's best item of the resource's tool type before the
                // swing, so gathering uses the right tool.
                PlayerItemsTemplate equipItem = MyPlayer.instance.items.GetMaxItemByTemplateSubtype(_selectResource.type);
                MyPlayer.instance.QuickEquipItem(equipItem, true, true);
                switch (_selectResource.type)
                {
                    case WeaponType.Hand:
                        MyPlayer.instance.actionType = EnumInteractionAction.RESOURCE_TAKE;
                        PlayerSound.PlayerResourcesTake();
                        UserControlPerson.instance.m_Character.ActionButtonClick(true);
                        break;
                    default:
                        // The choice between RESOURCE_ATTACK and RESOURCE_ATTACK_OTHER comes from
                        // the player's gathering ability; both go through ResourceGather in
                        // ActionEvent.
                        if (MyPlayer.instance.CanGatherWithWeapon(_selectResource))
                        {
                            MyPlayer.instance.actionType = EnumInteractionAction.RESOURCE_ATTACK;
                        }
                        else
                        {
                            MyPlayer.instance.actionType = EnumInteractionAction.RESOURCE_ATTACK_OTHER;   
                        }
                        UserControlPerson.instance.m_Character.ActionButtonClick(false);
                        break;
                }

                return true;
            }
        }

        // Opens the loot window for the dropbox with the selected id.
        if (checkResult == CheckResult.DropboxObject && dropboxController != null)
        {
            DropBox dropBox = MyPlayer.instance.dropBox.Get(dropboxController.id);
            WorldEvents.LootOpenBox(dropBox);
            return true;
        }
        
        if (checkResult == CheckResult.PlayerChest && playerChest != null)
        {
            playerChest.Open();
            return true;
        }
        
        if (checkResult == CheckResult.SavePoint && savePoint != null)
        {
            // Records the save point's world position as the bed position.
            WorldEvents.SaveBedPosition(selectObject.position);
            return true;
        }

        if (checkResult == CheckResult.CraftPlace && craftPlace != null)
        {
            craftPlace.Open();
            return true;
        }

        return false;
    }

    /// <summary>
    /// Attack with no animal selected: a bow shot when a shooting weapon is equipped and the shoot
    /// controller allows it, otherwise a free melee swing.
    /// </summary>
    void ActionEmpty()
    {
        if (!MyPlayer.instance.items.ShootingWeaponIsEqiped() || !ShootController.instance.CanAttack())
        {
            MyPlayer.instance.actionType = EnumInteractionAction.ATTACK_FREE;
            UserControlPerson.instance.m_Character.AttackButtonClick();
        }
        else
        {
            MyPlayer.instance.actionType = EnumInteractionAction.SHOOT;
            UserControlPerson.instance.m_Character.AttackDistanceButtonClick();
        }
    }

    /// <summary>
    /// Starts one action's cooldown. It marks the panel busy, fills the matching cooldown image,
    /// schedules ActionEnd after cdtime seconds, and faces the player toward the target for
    /// attack-like actions.
    /// </summary>
    public void ActionStart(float cdtime)
    {
        isBusy = true;
        EnumInteractionAction action = MyPlayer.instance.actionType;
        AnimatorClipInfo[] animatorInfo = UserControlPerson.instance.m_Character.m_Animator.GetNextAnimatorClipInfo(0);
        float clipLength = animatorInfo.Length > 0 ? animatorInfo[0].clip.length : 1f;

        // delay and time drive UpdateActionCD's fill; time restarts at zero for each action.
        delay = cdtime;
        time = 0;
        switch (action)
        {
            case EnumInteractionAction.ANIMAL_ATTACK: 
                imgAttackCD.fillAmount = 1f;
                break;
            case EnumInteractionAction.ATTACK_FREE:
                imgAttackCD.fillAmount = 1f;
                break;
            default:
                // Animal attacks, free attacks and shots fill the attack cooldown; every other
                // action fills the action cooldown.
                if (action == EnumInteractionAction.SHOOT)
                {
                    imgAttackCD.fillAmount = 1f;
                }
                else
                {
                    imgActionCD.fillAmount = 1f;
                }

                break;
        }
        // Cancelling first means a new action replaces any pending end and cooldown ticker instead
        // of running two at once.
        CancelInvoke("ActionEnd");
        Invoke("ActionEnd", delay);
        CancelInvoke("UpdateActionCD");
        InvokeRepeating("UpdateActionCD", WAIT_TIME, WAIT_TIME);
        if (
            action == EnumInteractionAction.ANIMAL_ATTACK ||
            action == EnumInteractionAction.RESOURCE_ATTACK ||
            action == EnumInteractionAction.RESOURCE_ATTACK_OTHER ||
            action == EnumInteractionAction.ATTACK_FREE ||
            action == EnumInteractionAction.RESOURCE_TAKE
            )
        {
            if (_uniqueObject != null)
            {
                // Rotates only around Y over 0.3 s, so the player turns toward the target without
                // tilting.
                SceneIsland.instance.player.DOLookAt(_uniqueObject.transform.position, 0.3f, AxisConstraint.Y);
            }
            UserControlPerson.instance.m_Character.SetInAttackAnim(true,delay);
        }
    }
    

    /// <summary>
    /// Applies the effect of the current action once. It runs only while the character's isAttack
    /// flag is set, and clears that flag afterwards.
    /// </summary>
    public void ActionEvent()
    {

        if (!UserControlPerson.instance.m_Character.isAttack)
            return;
        switch (MyPlayer.instance.actionType)
        {
            case EnumInteractionAction.RESOURCE_ATTACK:
            case EnumInteractionAction.RESOURCE_ATTACK_OTHER:
            case EnumInteractionAction.RESOURCE_TAKE:
                ResourceGather();
                break;
            case EnumInteractionAction.ANIMAL_ATTACK:
                AttackAnimal();
                break;
        }

        // Clearing isAttack ensures a second call in the same swing does nothing.
        UserControlPerson.instance.m_Character.isAttack = false;
    }

    /// <summary>
    /// Ends the cooldown: the ticker stops, busy is cleared, and both fills are zeroed.
    /// </summary>
    public void ActionEnd()
    {
        CancelInvoke("UpdateActionCD");
        isBusy = false;
        imgActionCD.fillAmount = 0;
        imgAttackCD.fillAmount = 0;
    }
    
    
    /// <summary>
    /// Plays the tool sound only for axe and pickaxe, then gives the gather to MyPlayer; nothing
    /// happens if the selection was cleared mid-swing.
    /// </summary>
    public void ResourceGather()
    {
        if (_uniqueObject == null || _selectResource == null)
            return;
            
       
        switch (_selectResource.type)
        {
            case WeaponType.Axe:
                PlayerSound.PlayerResourcesAction(_selectResource.type);
                break;
            case WeaponType.Pickaxe:
                PlayerSound.PlayerResourcesAction(_selectResource.type);
                break;
        }
        MyPlayer.instance.ResourceGather(_uniqueObject, _selectResource);
    }

    /// <summary>
    /// Switches music to battle and applies the hit to the selected animal.
    /// </summary>
    void AttackAnimal()
    {
        PlayerSound.PlayerAttackAnimal();
        MusicController.instance.SetMusicTypeBATTLE();
        MyPlayer.instance.PlayerAttackAnimals(_uniqueObject);
    }
    #endregion Обработка нажатия кнопок

    #region Управление кнопками


    /// <summary>
    /// Updates the action button icon and state, but only while the selection is in range. When
    /// interaction is disabled, the quick-equipped item is returned.
    /// </summary>
    void SetActionImage(Sprite sp, bool enbl = true)
    {
        if (!CheckDistance())
            return;

        btnAction.interactable = enbl;
        // enbl is false only on the reset from ClearSelectObject, which is where the temporary
        // tool goes back.
        if (!enbl)
        {
            MyPlayer.instance.QuickReturnItem();
        }
        if (imgAction != null)
        {
            imgAction.sprite = sp;
        }
    }

    void SetAttackImage(Sprite sp)
    {
        if (!CheckDistance())
            return;

        if (imgAttack != null)
        {
            imgAttack.sprite = sp;
        }
    }

    /// <summary>
    /// Drops the selection: it removes the outline, nulls every selection field, and resets both
    /// buttons to their defaults.
    /// </summary>
    void ClearSelectObject()
    {
        checkResult = CheckResult.None;
        // The outline is removed before _uniqueObject is nulled, because afterwards there is no
        // reference left to reach it.
        if (_uniqueObject != null && _uniqueObject.ResourceObject != null)
        {
            _uniqueObject.ResourceObject.DeOutlineObject();
        }


        selectObject = null;
        _selectResource = null;
        _uniqueObject = null;
        dropboxController = null;
        savePoint = null;
        playerChest = null;
        craftPlace = null;

        // With nothing selected, the attack icon shows the bow if a shot is possible, otherwise
        // the sword.
        if (!MyPlayer.instance.items.ShootingWeaponIsEqiped() || !ShootController.instance.CanAttack())
        {
            SetAttackImage(spSword);
            UserControlPerson.instance.m_Character.SetBowAttack(false);
        }
        else
        {
            SetAttackImage(spBowShoot);
            UserControlPerson.instance.m_Character.SetBowAttack(true);
        }

        // selectObject is already null here, so CheckDistance returns true and this reset is never
        // skipped.
        SetActionImage(spHand, false);
    }

    /// <summary>
    /// Polled every 0.1 s; it drops the selection once the player walks out of reach or loses sight
    /// of it.
    /// </summary>
    private void CheckDistanceRepeating()
    {
        if (selectObject != null && SceneIsland.instance.player != null)
        {
            if (!InRange(selectObject))
            {
                ClearSelectObject();
            }
        }
    }

    /// <summary>
    /// True when nothing is selected; otherwise the result of InRange.
    /// </summary>
    bool CheckDistance()
    {
        if (selectObject != null && SceneIsland.instance.player != null)
        {
            if (!InRange(selectObject))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Casts from one unit above the player toward the target point plus mult times the selected
    /// object's up vector. The cast length is capped at the default attack range for resources, and
    /// at the player's RANGE stat for everything else.
    /// </summary>
    private RaycastHit[] RayToTarget(Transform targetObj, Transform selectTransform, int mult)
    {
        Vector3 start = SceneIsland.instance.player.position + SceneIsland.instance.player.up;
        Vector3 finish = targetObj.position + selectTransform.transform.up * mult;
        float maxDistance = Vector3.Distance(start, finish);
        // For example, if the target is 5 units away and the range is 3, the ray stops at 3 and
        // cannot reach the target's collider.
        if (selectTransform.CompareTag("Resources"))
        {
            maxDistance = Mathf.Min(Vector3.Distance(start, finish), ParseObjects.instance.defaultValue.DEFAULT_ATTACK_RANGE);
        }
        else
        {
            maxDistance = Mathf.Min(Vector3.Distance(start, finish), MyPlayer.instance.stats.GetStatValue(StatEnum.RANGE));
        }

        // Turns finish into a direction for the Ray; Debug.DrawRay only draws in the editor.
        finish -= start;
        Debug.DrawRay(start, finish, Color.red);
        // Only these layers can block or register a hit.
        int maskId = UnityEngine.LayerMask.GetMask("Terrain", "NPC", 
            "Buildings", "Resources", "ResourcesBig", "StaticBig", 
            "StaticSmall", "Default");
        Ray ray = new Ray(start, finish);
        return Physics.RaycastAll(ray, maxDistance, maskId);
    }
    /// <summary>
    /// Reach and line-of-sight test. At least one of the two rays must hit a collider with the
    /// selected object's tag, and the raised ray must hit nothing except the player or that tag.
    /// </summary>
    bool InRange(Transform selectTransform)
    {
        if (selectTransform == null || SceneIsland.instance.player == null)
            return false;
        // A child named "TargetObject" gives the aim point when present; otherwise the object's
        // own position is used.
        Transform targetObj = selectTransform.Find("TargetObject");
        if (targetObj == null)
        {
            targetObj = selectTransform;
        }
        float obgectDistance = Vector3.Distance(targetObj.position, SceneIsland.instance.player.position);

        RaycastHit[] hitsTop = RayToTarget(targetObj, selectTransform, 0);
        RaycastHit[] hitsBottom = RayToTarget(targetObj, selectTransform, 1);
        // Neither ray reaching a same-tag collider means the object is too far away or hidden.
        if (!hitsTop.AsEnumerable().Where(q => q.collider.CompareTag(selectTransform.tag)).Any()
            && !hitsBottom.AsEnumerable().Where(q => q.collider.CompareTag(selectTransform.tag)).Any())
            return false;

        // Any other collider on the raised ray, such as a wall or another resource, counts as
        // blocking.
        foreach (var hitinfo in hitsBottom)
        {
            if (!hitinfo.collider.CompareTag("Player") && !hitinfo.collider.CompareTag(selectTransform.tag))
                return false;
            
        }

        return true;
    }
    
    /// <summary>
    /// Cooldown length and elapsed time for UpdateActionCD, set by ActionStart.
    /// </summary>
    float delay = 0f, time = 0f;
    /// <summary>
    /// Each 0.1 s tick sets fill = 1 - time/delay; with delay 2, the fill is 0.5 after 10 ticks and
    /// 0 at 20. Only images that were filled, and are still above zero, are updated.
    /// </summary>
    void UpdateActionCD()
    {
        time += WAIT_TIME;
        if (imgActionCD.fillAmount > 0)
        {
            imgActionCD.fillAmount = 1 - time / delay;
        }
        if (imgAttackCD.fillAmount > 0)
        {
            imgAttackCD.fillAmount = 1 - time / delay;
        }
    }
    
    /// <summary>
    /// Auto-target poll. With a selection, it only switches to an animal in reach; without one, it
    /// takes whatever the auto-target list offers.
    /// </summary>
    void AutoTargetRepeating()
    {
        //Включен ли авто-таргет
        if (MyGameManager.autoTarget)
        {
            //Если мы еще ничего не таргетили, попробуем ближайший таргет найти
            Transform selectAuto = null;
            // The second clause covers a resource still held in the fields after selectObject was
            // nulled.
            if (selectObject != null || (_uniqueObject != null && _selectResource != null))
            {
                List<Transform> findObjects = new List<Transform>();
                foreach (var auto in SceneIsland.instance.playerAutoTarget.Resources)
                {
                    if (InRange(auto))
                    {
                        findObjects.Add(auto);
                    }
                }
                // With nothing in reach, the current selection is left as is;
                // CheckDistanceRepeating handles dropping it.
                if (findObjects.Count <= 0)
                {
                    return;
                }
                foreach (var auto in findObjects)
                {
                    // Only the first reachable animal is picked, so animals take priority over the
                    // current resource.
                    if (auto.CompareTag("Animals"))
                    {
                        selectAuto = auto;
                        break;
                    }
                }
            }
            else if (SceneIsland.instance != null)
            {
                // GetResource picks the target when nothing is selected; a null result keeps the
                // panel unselected.
                selectAuto = SceneIsland.instance.playerAutoTarget.GetResource();
            }

            if (selectAuto != null)
            {
                // Clearing first removes the old outline before CheckAll outlines the new target.
                ClearSelectObject();
                selectObject = selectAuto;
                CheckAll();
            }
        }
    }

    /// <summary>
    /// Opens the bag tab, and advances the tutorial from the Inventory step to DinoInventory when
    /// that step is active.
    /// </summary>
    public void OpenInventory()
    {
        SceneOption.instance.panelOption.ShowGroup(OptionTabs.Bag);

        if (TutorialController.instance.IsActive && TutorialController.instance.TutorialStep == TutorialController.TutorialSteps.Inventory)
        {
            MyAnalytics.Tutorial(4);
            TutorialController.instance.SetStep(TutorialController.TutorialSteps.DinoInventory);
        }
    }

    /// <summary>
    /// Swaps the button sets; OnGroundEnter is the exact inverse.
    /// </summary>
    public void OnWaterEnter()
    {
        foreach (GameObject obj in SwimmingActive)
        {
            obj.SetActive(true);
        }
        foreach (GameObject obj in GroundAvtive)
        {
            obj.SetActive(false);
        }
    }
    
    public void OnGroundEnter()
    {
        foreach (GameObject obj in SwimmingActive)
        {
            obj.SetActive(false);
        }
        foreach (GameObject obj in GroundAvtive)
        {
            obj.SetActive(true);
        }
    }
    
    public void BuildButtonOn()
    {
        SceneController.instance.tutorialObject.bntbuild.SetActive(true);
    }
    
    public void BuildButtonOff()
    {
        SceneController.instance.tutorialObject.bntbuild.SetActive(false);
    }
    
    /// <summary>
    /// Hides the first swimming button and disables its touch input; UnderWaterSwimming restores
    /// both.
    /// </summary>
    public void OnWaterSwimming()
    {
        SwimmingActive.First().GetComponent<UnityEngine.EventSystems.EventTrigger>().enabled = false;
        SwimmingActive.First().GetComponent<Image>().color = Color.clear;
    }

    public void UnderWaterSwimming()
    {
        SwimmingActive.First().GetComponent<UnityEngine.EventSystems.EventTrigger>().enabled = true;
        SwimmingActive.First().GetComponent<Image>().color = Color.white;
    }
    #endregion Управление кнопками
    
    #region Плавание

    /// <summary>
    /// Axis name shared by SetAxis and UnRegisterVirtualAxis; the movement code reads swimming
    /// input under the same name.
    /// </summary>
    public const string SWIMMING_AXIS_NAME = "SwimmingVirtualAxis";       // The name given to the vertical virtual axis
    private CrossPlatformInputManager.VirtualAxis m_swimmingVirtualAxis;

    /// <summary>
    /// A new axis is created on each enable; an axis name already registered would clash, so
    /// OnDisable must unregister it.
    /// </summary>
    void CreateVirtualAxes()
    {
        m_swimmingVirtualAxis = new CrossPlatformInputManager.VirtualAxis(SWIMMING_AXIS_NAME);
        CrossPlatformInputManager.RegisterVirtualAxis(m_swimmingVirtualAxis);
    }

    /// <summary>
    /// Unregisters by name and then removes the axis object.
    /// </summary>
    void DestroyVirtualAxes()
    {
        CrossPlatformInputManager.UnRegisterVirtualAxis(SWIMMING_AXIS_NAME);
        m_swimmingVirtualAxis.Remove();
    }

    /// <summary>
    /// Как только была нажата кнопка движения вверх под водой
    /// </summary>
    public void BtnMoveUpPointerDown()
    {
        // Up, down and release write 1, -1 and 0 into the axis, so holding the up button keeps the
        // axis at 1 until release.
        m_swimmingVirtualAxis.Update(1);
        CrossPlatformInputManager.SetAxis(SWIMMING_AXIS_NAME, m_swimmingVirtualAxis.GetValue);
    }

    /// <summary>
    /// Как только была нажата кнопка движения вниз под водой
    /// </summary>
    public void BtnMoveDownPointerDown()
    {
        m_swimmingVirtualAxis.Update(-1);
        CrossPlatformInputManager.SetAxis(SWIMMING_AXIS_NAME, m_swimmingVirtualAxis.GetValue);
    }

    /// <summary>
    /// Когда кнопка свободна
    /// </summary>
    public void BtnMovePointerUp()
    {
        m_swimmingVirtualAxis.Update(0);
        CrossPlatformInputManager.SetAxis(SWIMMING_AXIS_NAME, m_swimmingVirtualAxis.GetValue);
    }



    #endregion Плавание
    
    /// <summary>
    /// Losing focus can swallow a button-up, so both held flags are reset and the release is
    /// broadcast.
    /// </summary>
    void OnApplicationFocus(bool focusStatus)
    {
        if (!focusStatus)
        {
            btnActionIsDown = false;
            btnAttackIsDown = false;
            //Вызываем событие того что кнопка действия потеряла свое нажатие
            WorldEvents.EventActionBtn(btnActionIsDown);
        }
    }

    #region OfferClick

    /// <summary>
    /// Hides the badge, then opens the shop on the special offer page 1 and logs the view.
    /// </summary>
    public void OnNoadsOfferButtonClick()
    {
        NoAdsOffer.SetActive(false);
        SceneOption.instance.panelOption.ShowGroup(OptionTabs.Shop);
        SceneOption.instance.panelShop.OpenSpecialOffer(SpectialOfferType.Special);
        SceneOption.instance.panelShop.shopGold.PageScroller.ShowPage(1); 
        MyAnalytics.ShopPageView(SceneOption.instance.panelShop.selectType, "ANNOUNCEMENT", SceneOption.instance.panelShop.shopGold.PageScroller._itemType.ToString());
        MyAnalytics.BtnOfferNoAds();
    }
    
	public void OnMapNasatoceratopsOfferButtonClick()
    {
        MapNasatoceratopsOffer.SetActive(false);
        SceneOption.instance.panelOption.ShowGroup(OptionTabs.Shop);
        SceneOption.instance.panelShop.OpenSpecialOffer(SpectialOfferType.Special);
        SceneOption.instance.panelShop.shopGold.PageScroller.ShowPage(1); 
        MyAnalytics.ShopPageView(SceneOption.instance.panelShop.selectType, "ANNOUNCEMENT", SceneOption.instance.panelShop.shopGold.PageScroller._itemType.ToString());
    }

    public void OnDinoOfferButtonClick()
    {
        DinoOffer.transform.parent.gameObject.SetActive(false);
        SceneOption.instance.panelOption.ShowGroup(OptionTabs.Shop);
        SceneOption.instance.panelShop.OpenSpecialOffer(SpectialOfferType.Special);
        MyAnalytics.ShopPageView(SceneOption.instance.panelShop.selectType, "ANNOUNCEMENT", SceneOption.instance.panelShop.shopGold.PageScroller._itemType.ToString());
        // Brings the badge back after 5 real-time minutes by re-running UpdateDinoIndicator, which
        // hides it again if both pets are tamed.
        Observable.Timer(TimeSpan.FromMinutes(5), Scheduler.MainThreadIgnoreTimeScale)
            .Subscribe(x =>
        {
            UpdateDinoIndicator();
        });
    }
    
    public void OnGoldenItemsOfferButtonClick()
    {
        GoldenItemsOffer.transform.parent.gameObject.SetActive(false);
        SceneOption.instance.panelOption.ShowGroup(OptionTabs.Shop);
        SceneOption.instance.panelShop.OpenSpecialOffer(SpectialOfferType.Special);
        MyAnalytics.ShopPageView(SceneOption.instance.panelShop.selectType, "ANNOUNCEMENT", SceneOption.instance.panelShop.shopGold.PageScroller._itemType.ToString());
        Observable.Timer(TimeSpan.FromMinutes(5), Scheduler.MainThreadIgnoreTimeScale)
            .Subscribe(x =>
        {
            UpdateGoldenWeapon();
        });
    }

    public void OnButtonSpecialOfferClick()
    {
        SceneOption.instance.panelOption.ShowGroup(OptionTabs.Shop);
        SceneOption.instance.panelShop.OpenSpecialOffer(_offerType);
        MyAnalytics.ShopPageView(SceneOption.instance.panelShop.selectType, "ANNOUNCEMENT", SceneOption.instance.panelShop.shopGold.PageScroller._itemType.ToString());
    }
    
    /// <summary>
    /// Grants the gift. During the Ground tutorial step, it gives 100 DodoEgg and advances the
    /// tutorial to the Inventory step; otherwise it gives 400 gold.
    /// </summary>
    public void OnGiftClick()
    {
        if (TutorialController.instance.IsActive && TutorialController.instance.TutorialStep == TutorialController.TutorialSteps.Ground)
        {
            MyAnalytics.Tutorial(2);
            TutorialController.instance.SetStep(TutorialController.TutorialSteps.Inventory);
            ShopTemplateActionsItems[] items = { new ShopTemplateActionsItems("DodoEgg", 100, false)};
            RewardPanel.Instance.Show(items, null, null, Currency.GOLD, new ActionEntityWhereFromShop());
        }
        else
        {
            int count = 400;
            ShopTemplateActionsMoney[] money = {new ShopTemplateActionsMoney("GOLD", Currency.GOLD, count, false)};
            RewardPanel.Instance.Show(null, money, null, Currency.GOLD, new ActionEntityWhereFromShop());
            MyAnalytics.AddCurrency(money, "Gift");
        }
        // The day number logged is the player's day count plus one.
        MyAnalytics.DailyGift(MyPlayer.instance.statistic.daysCount + 1);
        // Starts the GiftKD-minute cooldown (24 hours) from the current network time.
        UpdateGiftTimer(GiftKD);
    }

    #endregion OfferClick
}
