/*
 * Drives a player character's walking, jumping, swimming and animation in Unity. Move is the
 * per-frame entry point: it updates the water state (casts against the "Water" layer, paused by
 * the toNextWaterCheck countdown) and the ground state (a downward sphere cast), and it turns
 * underwater fog on or off by comparing the camera height with _waterLine. It then either runs
 * Swim, which moves the transform directly with gravity off, or turns the input into turn and
 * forward amounts that drive Rigidbody forces and Animator parameters. While grounded, position
 * comes from root motion in OnAnimatorMove, and Update applies turning from the amounts Move last
 * stored. Two animators, first-person and third-person, are chosen through m_Animator by
 * isStrafing. The other public methods set animator flags for attacks, actions and taking or
 * hiding items, and GetTakeSlot maps items to slot numbers.
 */
using System.Linq;
using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityStandardAssets.ImageEffects;
using UnityStandardAssets.CrossPlatformInput;
using Quaternion = UnityEngine.Quaternion;
using Vector3 = UnityEngine.Vector3;

/// <summary>
/// Start reads Camera.main and this GameObject's CapsuleCollider and Rigidbody, so a main camera
/// must exist when Start runs, or the transform access throws.
/// </summary>
public class ThirdPersonCharacter : MonoBehaviour
{
    private Transform m_Cam;
    public Animator m_AnimatorFirst;
    public Animator m_AnimatorThird;
    
    public GameObject modelFirst;
    public GameObject modelThird;

    public Transform CameraPaviotFirst;
    public Transform CameraPaviotThird;

    public Transform CapsuleCollider;
    public Transform BoxCollider;
    public GameObject SwimCollider;
    public ParticleSystem Bubbles;
    public ParticleSystem WaterSplash;
    public ParticleSystem WaterTrail;

    /// <summary>
    /// Each animator call goes to whichever animator is current at that moment, so values set
    /// before SetAnimator flips isStrafing stay on the other animator.
    /// </summary>
    public Animator m_Animator => isStrafing ? m_AnimatorFirst : m_AnimatorThird;
    public EquipmentController EquipmentController;
    public EquipmentManager equipmentManager;
    public ShootControllerCharacter shootControllerCharacter;
    CapsuleCollider m_CapsuleCollider;
    Rigidbody m_Rigidbody;

    public bool inWater = false;
    public bool onWater;
    public bool isGrounded;
    public bool isDiveRoll;
    public bool isMovig;
    public bool isStrafing;
    public bool isAttack;
    public bool jumping;
    public bool inButtle;
    public bool isSwitchingWeapon;

    Vector3 _groundNormal;

    [Header("Turn Speed")] [SerializeField]
    float m_MovingTurnSpeed = 360f;

    [SerializeField] float m_StationaryTurnSpeed = 180f;
    [Header("Move Speed")] [SerializeField] float m_RunCycleLegOffset = 0.2f;
    [SerializeField] float m_MoveSpeedMultiplier = 1f;
    [SerializeField] float m_AnimSpeedMultiplier = 1f;
    [Header("Gravity")] [SerializeField] float AirGravityMult = 5;
    [SerializeField] float m_GravityMultiplier = 1f;
    [SerializeField] float m_JumpPower = 12f;
    [SerializeField] float m_GroundCheckRadius = 1f;
    [SerializeField] float m_WalkGroundCheckDistance = 1f;
    /// <summary>
    /// Holds the slot number from GetTakeSlot between SetToTake or QuickTake and SwitchAnimTake,
    /// which writes it into the animator.
    /// </summary>
    float _setTakeSlot;

    [SerializeField] float m_AirGroundCheckDistance = 1f;
    /// <summary>
    /// Length of the ground sphere cast in use. CheckGroundStatus and HandleMovement switch it
    /// between the walk value and the air value.
    /// </summary>
    float m_groundCheckDistance = 1f;
    const float k_Half = 0.5f;
    float m_TurnAmount;
    float m_ForwardAmount;
    bool isGroundedPrev;
    bool isMovigPrev;
 
    bool _weaponHided = false;

    JoystickController _joystickController;

    bool isFog;
    private float swimAngle = 0;
    public int MoveEndHash = Animator.StringToHash("EndMove");

    bool _toWaterLineAnimation;

    public int TakeHideActionHash = Animator.StringToHash("TakeHideAction");
    public int TakeOrHideHash = Animator.StringToHash("TakeOrHide");
    public int TakeSlotHash = Animator.StringToHash("TakeSlot");
    
    /// <summary>
    /// True while weapons are cleared for swimming. It makes ClearWeapons and ReEquipWeapons run
    /// once for each change, not once per frame.
    /// </summary>
    bool _weaponDisabled;

    /// <summary>
    /// Snapshot of RenderSettings fog taken by AddUnderwaterEffect and put back by
    /// RemoveUnderwaterEffect. The flag records whether a snapshot is waiting to be restored.
    /// </summary>
    private bool _defaultFogSaved;
    private bool _defaultFog;
    private Color _defaultFogColor;
    private float _defaultFogDensity;
    private float _defaultFogStartDistance;
    private FogMode _defaultFogMode;


    /// <summary>
    /// Height of the water surface found by CheckWaterStatus. float.MinValue when out of water, so
    /// Move's camera test camPosition.y &lt; _waterLine + 0.1f is then false for any camera height.
    /// </summary>
    public float _waterLine = float.MinValue;

    private bool _waterEffect = false;
    /// <summary>
    /// Countdown in seconds. Water casts run only once it drops below zero. Diving and leaving
    /// water set it to 0.5, which pauses detection for about half a second. In Move, a value that
    /// is not negative also forces isGrounded true.
    /// </summary>
    private float toNextWaterCheck;
    private int _waterlayer;
    private int _animalLayer;
    
    /// <summary>
    /// Length of every upward water cast, 100 units.
    /// </summary>
    private float m_waterCheckDistance = 100;

    void Start()
    {
        m_Cam = Camera.main.transform;
        m_CapsuleCollider = GetComponent<CapsuleCollider>();
        m_Rigidbody = GetComponent<Rigidbody>();
        
        _waterlayer = LayerMask.GetMask("Water");
        _animalLayer = LayerMask.GetMask("NPC");
    }

    /// <summary>
    /// Replaces the Rigidbody velocity with the animator's root-motion displacement per second,
    /// scaled by m_MoveSpeedMultiplier. The vertical part is kept from the Rigidbody so gravity and
    /// jumps still apply. Example: deltaPosition of 0.05 units over a 0.02 s frame with multiplier
    /// 1 gives 2.5 units/s. The deltaTime &gt; 0 check avoids dividing by zero on a paused frame.
    /// </summary>
    public void OnAnimatorMove()
    {
        if (isGrounded && Time.deltaTime > 0)
        {
            Vector3 v = (m_Animator.deltaPosition * m_MoveSpeedMultiplier)/Time.deltaTime;
            m_Rigidbody.ResetInertiaTensor();
            v.y = m_Rigidbody.velocity.y;
            m_Rigidbody.velocity = v;
        }
    }

    /// <summary>
    /// Turning runs every frame here, apart from Move, using the m_TurnAmount and m_ForwardAmount
    /// that Move or Swim last stored.
    /// </summary>
    public void Update()
    {
        ApplyExtraTurnRotation();
    }


    /// <summary>
    /// Water status is checked before ground status and before the branches below, so the inWater
    /// and onWater flags they read are already updated for this frame.
    /// </summary>
    public void Move(Vector2 InputAxis, bool isRun)
    {
        CheckWaterStatus();
        CheckGroundStatus();

        Vector3 camPosition = m_Cam.position;
        // Fog follows the camera height, not the body state. A camera dipping below the surface
        // while the body is on land still gets the underwater effect.
        if (camPosition.y < _waterLine + 0.1f)
        {
            AddUnderwaterEffect();
        }
        else
        {
            RemoveUnderwaterEffect();
        }
        
        if (inWater || onWater)
        {
            // The joystick controller is looked up once, on the first frame in water, and cached.
            if (_joystickController == null)
            {
                _joystickController = SceneController.instance.panelController.GetComponent<JoystickController>();
            }

            _joystickController.SetBuildOff();
            MyPlayer.instance.UnEquipTorch();
            Swim();
        }
        else
        {
            m_GravityMultiplier = AirGravityMult;
            // With no water recheck pending, the land colliders and hidden water effects are
            // reapplied every frame. During the 0.5 s after leaving water, isGrounded is forced
            // true (overriding CheckGroundStatus) and any weapons cleared for swimming come back.
            if (toNextWaterCheck < 0)
            {
                RemoveAllWaterEffect();
            }
            else
            {
                isGrounded = true;
                if (_weaponDisabled)
                {
                    EquipmentController.ReEquipWeapons();
                    _weaponDisabled = false;
                }
            }
            
            m_Rigidbody.useGravity = true;
            m_Rigidbody.isKinematic = false;
            
            Vector3 move = GetDesiredMove(InputAxis);
            // The move is turned into local space before projecting onto the ground normal (turned
            // too), so m_ForwardAmount and the turn amount are relative to the character's facing.
            move = transform.InverseTransformDirection(move).normalized;
            // Projecting onto the ground plane tilts the move along slopes. Normalizing again
            // restores unit length for any input direction.
            move = Vector3.ProjectOnPlane(move, transform.InverseTransformDirection(_groundNormal));
            move.Normalize();
            // Walking, or any movement while inButtle, halves the vector, so Forward tops out at
            // 0.5. Example: full stick forward without running gives move.z = 0.5.
            if (!isRun || inButtle)
            {
                move *= 0.5f;
            }


            // In normal mode the turn amount is an angle in radians. Example: input straight to
            // the character's right, move = (0.5, 0, 0), gives Atan2(0.5, 0) ≈ 1.57. While
            // strafing it is just the sideways part of the move.
            m_TurnAmount = GetTurnAmount(move);
            m_ForwardAmount = move.z;
            HandleMovement(jumping);
            UpdateAnimator(move.magnitude);
            // jumping is a one-frame request set by Jump and used up here.
            jumping = false;

            // isMovig was just refreshed by UpdateAnimator. On the frame movement starts or stops,
            // the Rigidbody velocity is zeroed, dropping any speed carried over.
            if (isMovig != isMovigPrev)
            {
                m_Rigidbody.velocity = Vector3.zero;
            }
        }
    }

    public void MoveEnd()
    {
    }


    /// <summary>
    /// Swimming moves the transform directly rather than through physics. Camera-relative Vertical
    /// and Horizontal input plus the "SwimmingVirtualAxis" for rising and sinking form the move. On
    /// the surface, a negative swim axis dives: a 0.3-unit tween down, oxygen refilled to maximum,
    /// state switched to inWater, a 0.5 s pause on water checks, and an early return. Otherwise
    /// surface swimming drops vertical motion, and the effects, weapon state, rotation, animator
    /// and swim sounds are updated.
    /// </summary>
    void Swim()
    {
        m_Rigidbody.useGravity = false;
        m_GravityMultiplier = 0;
        m_TurnAmount = 0;

        SceneController.instance.panelInteraction.OnWaterEnter();

        float vertical = CrossPlatformInputManager.GetAxis("Vertical");
        float horizontal = CrossPlatformInputManager.GetAxis("Horizontal");
        Vector3 move = Vector3.zero;
        if (Camera.main != null)
        {
            move = Camera.main.transform.forward * vertical + Camera.main.transform.right * horizontal;
        }

        // Measured before the swim axis is added, so rising or sinking alone does not count as
        // moving.
        isMovig = move.sqrMagnitude > 0.1f;


        float y = CrossPlatformInputManager.GetAxis("SwimmingVirtualAxis");
        move += Vector3.up * y;

        // swimAngle eases toward -40 degrees per unit of swim axis. Example: y = 1 at 60 fps gives
        // a lerp factor of about 0.083, so from 0 it moves about 3.3 degrees toward -40 on the
        // first frame.
        swimAngle = Mathf.Lerp(swimAngle, -y * 40, Time.deltaTime * 5);

        m_Rigidbody.velocity = Vector3.zero;

        if (onWater)
        {
            if (y < 0)
            {
                toNextWaterCheck = 0.5f;
                // Stops any running tween on the transform, such as the surfacing DOMoveY from
                // CheckWaterStatus, before the dive tween starts.
                transform.DOKill();
                _toWaterLineAnimation = false;
                transform.DOBlendableLocalMoveBy(-Vector3.up * 0.3f, 0.5f).Play();

                SceneController.instance.panelInteraction.UnderWaterSwimming();
                MyPlayer.instance.AddOxygen(MyPlayer.instance.stats.GetStatValue(StatEnum.MAX_OXYGEN));
                PlayerSound.instance.sndSwimDown.play();

                inWater = true;
                onWater = false;
                return;
            }
            else
            {
                // On the surface, only horizontal motion is kept and pitch is reset to level.
                move = new Vector3(move.x, 0, move.z);
                swimAngle = 0;

                if (MyGameManager.qualityLevel > 1)
                {
                    Bubbles.gameObject.SetActive(false);
                }

                if (move.magnitude > 0.1f)
                {
                    WaterSplash.gameObject.SetActive(true);
                    WaterTrail.gameObject.SetActive(true);
                    var em = WaterTrail.emission;

                    // Trail emission is 15 while swimming on the surface, 5 while floating still,
                    // and 0 underwater.
                    em.rate = 15;


                    // Weapons are cleared when swimming motion starts, unless in battle, and
                    // re-equipped once the character stops.
                    if (!inButtle && !_weaponDisabled)
                    {
                        EquipmentController.ClearWeapons();
                        _weaponDisabled = true;
                    }
                }
                else
                {
                    WaterSplash.gameObject.SetActive(false);
                    var em = WaterTrail.emission;

                    em.rate = 5;
                    
                    if (_weaponDisabled)
                    {
                        EquipmentController.ReEquipWeapons();
                        _weaponDisabled = false;
                    }
                }


                // Keeps the body no lower than 1.1 units under the surface while surface swimming.
                // Example: water line at 10 gives a minimum y of 8.9.
                if (transform.position.y + 1.1f < _waterLine)
                {
                    transform.position =
                        new Vector3(transform.position.x, _waterLine - 1.1f, transform.position.z);
                }
            }
        }
        else
        {
            if (MyGameManager.qualityLevel > 1)
            {
                Bubbles.gameObject.SetActive(true);
            }

            WaterSplash.gameObject.SetActive(false);
            var em = WaterTrail.emission;

            em.rate = 0;


            if (move.magnitude > 0.1f)
            {
                if (!inButtle && !_weaponDisabled)
                {
                    EquipmentController.ClearWeapons();
                    _weaponDisabled = true;
                }
            }
            else
            {
                if (_weaponDisabled)
                {
                    EquipmentController.ReEquipWeapons();
                    _weaponDisabled = false;
                }
            }
        }

        // One tenth of the move is applied per call, without Time.deltaTime, so swim speed follows
        // the frame rate. Example: full forward input with a level camera moves 0.1 unit per call.
        transform.position += move / 10;

        UpdateSwimmingRotation(move);

        m_ForwardAmount = move.magnitude;
        // isGrounded is forced true so the animator does not play airborne states while swimming.
        // UpdateAnimator(0) leaves isMovig false, so the swim sounds below use nowIsMove instead.
        isGrounded = true;
        UpdateAnimator(0);

        bool nowIsMove = m_ForwardAmount > 0.1f;

        if (onWater)
        {
            PlayerMoveSound.instance.SetInWaterSwim(false);
            PlayerMoveSound.instance.SetOnWaterSwim(nowIsMove);
        }
        else
        {
            PlayerMoveSound.instance.SetOnWaterSwim(false);
            PlayerMoveSound.instance.SetInWaterSwim(nowIsMove);
        }
    }

    /// <summary>
    /// Runs its body only on the change into underwater, guarded by isFog, so per-frame calls from
    /// Move do not overwrite the saved fog with underwater values.
    /// </summary>
    public void AddUnderwaterEffect()
    {
        if (!isFog)
        {
            SceneController.instance.UnderwaterPanel.SetUnderwaterEffect(true);
            // Fog settings are saved and changed only on high quality levels, and
            // RemoveUnderwaterEffect restores them only when saved, whatever the level is by then.
            if (MyGameManager.qualityLevel > 1)
            {
                _defaultFogSaved = true;
                _defaultFog = RenderSettings.fog;
                _defaultFogColor = RenderSettings.fogColor;
                _defaultFogDensity = RenderSettings.fogDensity;
                _defaultFogStartDistance = RenderSettings.fogStartDistance;
                _defaultFogMode = RenderSettings.fogMode;

                RenderSettings.fog = true;
                RenderSettings.fogColor = new Color(0, 0.4f, 0.5f, 0.2f);
                RenderSettings.fogDensity = 0.005f;
                RenderSettings.fogStartDistance = 0f;
            }

            isFog = true;

            SceneIsland.instance.averageFPS.cameraClipLayer.UnderwaterClipLayer();
        }
    }

    /// <summary>
    /// The undo of AddUnderwaterEffect, again guarded by isFog so it acts once per change.
    /// </summary>
    public void RemoveUnderwaterEffect()
    {
        if (isFog)
        {
            isFog = false;
            // Only switching GlobalFog off needs the camera to have one; the clip layer, the fog
            // saved on high quality levels and the panel effect are always put back.
            if (m_Cam.GetComponent<GlobalFog>() != null)
            {
                m_Cam.GetComponent<GlobalFog>().enabled = false;
            }

            SceneIsland.instance.averageFPS.cameraClipLayer.DefaultClipLayer();

            if (_defaultFogSaved)
            {
                _defaultFogSaved = false;
                RenderSettings.fog = _defaultFog;
                RenderSettings.fogColor = _defaultFogColor;
                RenderSettings.fogDensity = _defaultFogDensity;
                RenderSettings.fogStartDistance = _defaultFogStartDistance;
                RenderSettings.fogMode = _defaultFogMode;
            }

            if (SceneController.instance != null)
            {
                SceneController.instance.UnderwaterPanel.SetUnderwaterEffect(false);
            }
        }
    }

    /// <summary>
    /// Euler angles are wrapped to -180..180 first, so the pitch clamp below works on signed
    /// values. In first person, yaw copies the camera. In third person, while moving, yaw turns
    /// toward the move by three times a deltaTime fraction of the angle MyUtils.AngleAroundAxis
    /// returns. Example: 90 at deltaTime 0.02 gives 1.8 × 3 = 5.4 degrees that frame.
    /// </summary>
    void UpdateSwimmingRotation(Vector3 velocity)
    {
        var rot = transform.rotation.eulerAngles;

        if (rot.x > 180)
        {
            rot.x -= 360;
        }

        if (rot.y > 180)
        {
            rot.y -= 360;
        }

        if (rot.z > 180)
        {
            rot.z -= 360;
        }

        float swimAngleLocalDelta = 0;
        if (UserControlPerson.instance.isFirst)
        {
            rot.y = SceneIsland.instance.cameraController.m_cam.rotation.eulerAngles.y;
        }
        else
        {
            if (isMovig)
            {
                float angle = MyUtils.AngleAroundAxis(transform.forward, velocity, Vector3.up);
                swimAngleLocalDelta = Mathf.Lerp(0, angle, Time.deltaTime);
                rot.y += swimAngleLocalDelta * 3;
            }
        }
        
        // Pitch grows by 50 × swimAngle per second, then is clamped to ±|swimAngle|. With
        // swimAngle 0, pitch is forced back to level.
        rot.x += Time.deltaTime * 50 * swimAngle;
        rot.x = Mathf.Clamp(rot.x, -Mathf.Abs(swimAngle), Mathf.Abs(swimAngle));
        transform.rotation = Quaternion.Euler(rot);
    }

    

    
    /// <summary>
    /// Only records the request. Move passes it to HandleMovement on the next call. It is ignored
    /// while attacking, in battle, switching weapons or airborne.
    /// </summary>
    public void Jump()
    {
        if (isAttack || inButtle || isSwitchingWeapon || !isGrounded)
        {
            return;
        }
        jumping = true;
    }


    /// <summary>
    /// Sets the flag that UpdateAnimator sends as the "DiveRoll" parameter, under the same
    /// conditions as Jump.
    /// </summary>
    public void DiveRoll()
    {
        if (isAttack || inButtle || isSwitchingWeapon || !isGrounded)
        {
            return;
        }

        isDiveRoll = true;
    }



    //just for ragdolls
    public void SetKinematic(bool value)
    {
        // set target state for kinematic rigidBodies
        enabled = !value;
        // m_Rigidbody is assigned in Start, so before Start only the enabled state changes.
        if (m_Rigidbody)
        {
            m_Rigidbody.isKinematic = value;
        }
    }

    /// <summary>
    /// A sphere cast from one unit above the pivot straight down, on all layers and ignoring
    /// triggers. A hit enables root motion and stores the ground normal for Move's slope
    /// projection. A miss disables root motion and uses Vector3.up. The longer air distance is used
    /// until landing, then the walk distance.
    /// </summary>
    void CheckGroundStatus()
    {
        RaycastHit hitInfo;

        Ray ray = new Ray(transform.position + Vector3.up, Vector3.down);
        bool isCastHited = Physics.SphereCast(ray, m_GroundCheckRadius, out hitInfo, m_groundCheckDistance,-1,QueryTriggerInteraction.Ignore);

        isGroundedPrev = isGrounded;


        if (isCastHited)
        {
            // Landing on ground tagged "Map" while the tamed pet exists and is not grounded warps
            // the pet.
            if (hitInfo.transform.CompareTag("Map") && SceneIsland.instance.tameManager.Pet != null &&  !SceneIsland.instance.tameManager.petController.IsGround )
            {
                SceneIsland.instance.tameManager.petController.Warp();
            }
            isGrounded = true;
            _groundNormal = hitInfo.normal;
            if (m_Animator != null)
            {
                m_Animator.applyRootMotion = true;
            }

            m_groundCheckDistance = m_WalkGroundCheckDistance;
        }
        else
        {
            isGrounded = false;
            _groundNormal = Vector3.up;
            if (m_Animator != null)
            {
                m_Animator.applyRootMotion = false;
            }

            m_groundCheckDistance = m_AirGroundCheckDistance;
        }
        

        // The landing sound plays only on the frame grounded changes from false to true.
        if (!isGroundedPrev && isGrounded)
        {
            
            PlayerMoveSound.instance.PlayIsGrounded(true);
        }
    }

    /// <summary>
    /// Decides between three states: fully under water, swimming on the surface, or leaving water.
    /// It runs only when the toNextWaterCheck countdown is below zero and otherwise just counts
    /// down.
    /// </summary>
    void CheckWaterStatus()
    {

        if (toNextWaterCheck < 0)
        {
            RaycastHit hitInfoUnderwater;

            Ray rayAtUnderwater = new Ray(transform.position + Vector3.up * 1.2f, Vector3.up);
            // A hit going up from 1.2 units above the pivot means water surface lies above the
            // head, which counts as fully submerged.
            bool isCastHitedUnderWater = Physics.Raycast(rayAtUnderwater, out hitInfoUnderwater, m_waterCheckDistance, _waterlayer);
            
            //CHECK IF 100 PERCENT INTO WATER
            // An upward sphere cast with radius 1, starting just below the feet, detects any water
            // above the body. A hit here but no head hit means the character is swimming on the
            // surface.
            bool isCastHited = Physics.SphereCast(transform.position + (Vector3.up * -0.1f), 1, Vector3.up,
                out hitInfoUnderwater, m_waterCheckDistance,_waterlayer);

            if (isCastHited)
            {
                // The surface height is taken from the water object's transform, not from the hit
                // point.
                _waterLine = hitInfoUnderwater.transform.position.y;

                if (isCastHitedUnderWater)
                {
                    MyDebug.Log("in water");

                    CapsuleCollider.gameObject.SetActive(false);
                    BoxCollider.gameObject.SetActive(true);

                    SwimCollider.SetActive(true);

                    SceneController.instance.panelInteraction.UnderWaterSwimming();
                    
                    SceneController.instance.UnderwaterPanel.Show();

                    inWater = true;
                    onWater = false;
                }
                else
                {
                    if (inWater)
                    {
                        // Surfacing from under water tweens the body to 1.1 units below the water
                        // line over one second, the same depth Swim clamps to. Oxygen is refilled
                        // at the same time.
                        transform.DOMoveY(_waterLine - 1.1f, 1f).Play();
                        SceneController.instance.panelInteraction.OnWaterSwimming();
                        SceneController.instance.UnderwaterPanel.Hide();
                        
                        // OXYGEN
                        MyPlayer.instance.AddOxygen(MyPlayer.instance.stats.GetStatValue(StatEnum.MAX_OXYGEN));
                        PlayerSound.instance.sndSwimDown.play();
                    }

                    CapsuleCollider.gameObject.SetActive(false);
                    BoxCollider.gameObject.SetActive(true);

                    SwimCollider.SetActive(true);

                    inWater = false;
                    onWater = true;
                }
            }
            else
            {
                // Neither cast found water while a water flag is still set. A second upward ray
                // from 1.1 units must also miss before the character is treated as out of water.
                // Leaving water then restores the capsule collider, stops the trail and splash,
                // and starts the 0.5 s pause.
                if (onWater || inWater)
                {
                    if (!isCastHitedUnderWater)
                    {
                        Ray ray2 = new Ray(transform.position + Vector3.up * 1.1f, Vector3.up);
                        bool isCastHited2 = Physics.Raycast(ray2, out hitInfoUnderwater, m_waterCheckDistance,
                            _waterlayer);


                        if (!isCastHited2)
                        {
                            toNextWaterCheck = 0.5f;

                            onWater = false;
                            inWater = false;
                            _waterLine = float.MinValue;

                            SceneController.instance.panelInteraction.OnGroundEnter();

                            CapsuleCollider.gameObject.SetActive(true);
                            BoxCollider.gameObject.SetActive(false);
                            SwimCollider.SetActive(false);

                            var em = WaterTrail.emission;
                            em.rate = 0;
                            WaterSplash.gameObject.SetActive(false);
                        }
                    }
                }
            }
        }
        else
        {
            // Counts down the pause. The next check runs once the value goes below zero.
            toNextWaterCheck -= Time.deltaTime;
        }
    }

  /// <summary>
  /// Standalone head-under-water test from 1.1 units up. It sets inWater as a side effect and
  /// refills oxygen to maximum on each call that finds no water above.
  /// </summary>
  public  bool CheckUnderwater()
  {
      int waterlayer  = LayerMask.GetMask("Water");
		
		RaycastHit hitInfoUnderwater;

      Ray rayAtUnderwater = new Ray(transform.position + Vector3.up * 1.1f, Vector3.up);
      bool isCastHitedUnderWater = Physics.Raycast(rayAtUnderwater, out hitInfoUnderwater, m_waterCheckDistance, waterlayer);
      
            Debug.DrawRay(transform.position + Vector3.up * 1.1f, Vector3.up * m_waterCheckDistance,Color.red);
            if (isCastHitedUnderWater)
            {

          inWater = true;
          return true;


      }
		
		MyPlayer.instance.AddOxygen(MyPlayer.instance.stats.GetStatValue(StatEnum.MAX_OXYGEN));
		
		
		inWater = false;
		return false;



        
    }

    /// <summary>
    /// Turn speed blends from stationary to moving speed by the forward amount. Example: forward
    /// 0.5 with the 180/360 defaults gives 270 deg/s, so a turn amount of 1.57 rotates about 424
    /// degrees per second. While strafing, yaw snaps to the camera through MoveRotation instead.
    /// </summary>
    private void ApplyExtraTurnRotation()
    {
        float turnSpeed = Mathf.Lerp(m_StationaryTurnSpeed, m_MovingTurnSpeed, m_ForwardAmount);
        if (isStrafing)
        {
            var euler = new Vector3(0, m_Cam.transform.rotation.eulerAngles.y, 0);
            m_Rigidbody.MoveRotation(Quaternion.Euler(euler));
        }
        else
        {
            transform.Rotate(0, m_TurnAmount * turnSpeed * Time.deltaTime, 0);
        }
    }

    public void ApplyFirstRotation(float rot)
    {
        // The body's pitch and roll are kept; only the yaw is set to rot.
        transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles.x, rot, transform.rotation.eulerAngles.z);
    }

    /// <summary>
    /// Float parameters are damped with a 0.1 s time for Forward and Turn and 0.125 s for Jump, so
    /// they approach their targets over several frames.
    /// </summary>
    public void UpdateAnimator(float moveMagnitude)
    {

        if (m_Animator == null)
        {
            return;
        }

        // update the animator parameters

        m_Animator.SetFloat("Forward", m_ForwardAmount, 0.1f, Time.deltaTime);
        m_Animator.SetBool("IsRun", m_ForwardAmount > 0);

        m_Animator.SetFloat("Turn", m_TurnAmount, 0.1f, Time.deltaTime);

        m_Animator.SetBool("OnGround", isGrounded);
        m_Animator.SetBool("DiveRoll", isDiveRoll);
        
        m_Animator.SetBool("OnWater", onWater);
        m_Animator.SetBool("InWater", inWater);

        if (!isGrounded)
        {
            m_Animator.SetFloat("Jump", m_Rigidbody.velocity.y, 0.125f, Time.deltaTime);
        }
        else
        {
            // calculate which leg is behind, so as to leave that leg trailing in the jump animation
            // (This code is reliant on the specific run cycle offset in our animations,
            // and assumes one leg passes the other at the normalized clip times of 0.0 and 0.5)
            float runCycle =
                Mathf.Repeat(
                    m_Animator.GetCurrentAnimatorStateInfo(0).normalizedTime + m_RunCycleLegOffset, 1);
            // Example: normalizedTime 0.4 plus the 0.2 offset gives 0.6, which is not below 0.5,
            // so JumpLeg is minus the forward amount.
            float jumpLeg = (runCycle < k_Half ? 1 : -1) * m_ForwardAmount;
            m_Animator.SetFloat("JumpLeg", jumpLeg);
        }


        isMovigPrev = isMovig;
        // isMovigPrev keeps the previous value so Move can detect a change this frame.
        isMovig = moveMagnitude > 0;
        
        PlayerMoveSound.instance.SetIsMove(isMovig);

        // the anim speed multiplier allows the overall speed of walking/
        // running by multiplying the whole animation by this value
        if (!isAttack)
        {
            // Animator speed is left as it is while attacking.
            m_Animator.speed = isMovig ? m_AnimSpeedMultiplier : 1;
        }
    }

    /// <summary>
    /// A grounded jump disables root motion and sets velocity to (forward × F/2 + up + right × T/2)
    /// × m_JumpPower. Example: F = 1, T = 0, power 12 gives 6 forward and 12 up. Grounded with
    /// speed above 1 adds extra gravity, and airborne always does.
    /// </summary>
    void HandleMovement(bool jump)
    {
        if (isGrounded)
        {
            if (jump)
            {
                isGrounded = false;
                m_Animator.applyRootMotion = false;
                var jumpSpeed = transform.forward * (m_ForwardAmount/2) + transform.up + transform.right * (m_TurnAmount/2);
                m_Rigidbody.velocity = jumpSpeed * m_JumpPower;
                m_groundCheckDistance = m_AirGroundCheckDistance;
                if (isGroundedPrev)
                {                    
                    PlayerMoveSound.instance.PlayIsGrounded(false);
                }

                m_Rigidbody.useGravity = true;
            }
            else if( m_Rigidbody.velocity.magnitude > 1)
            {
                m_Rigidbody.useGravity = true;
                RigidbodyAddGravity();
            }
        }
        else
        {
            RigidbodyAddGravity();
            m_groundCheckDistance = m_AirGroundCheckDistance;
        }
    }


    Vector3 GetDesiredMove(Vector2 InputAxis)
    {
        if (isStrafing)
        {
            return transform.forward * InputAxis.y + transform.right * InputAxis.x;
        }
        else
        {
            return m_Cam.forward * InputAxis.y + m_Cam.right * InputAxis.x;
        }
    }

    float GetTurnAmount(Vector3 desiredMove)
    {
        return isStrafing ? desiredMove.x : Mathf.Atan2(desiredMove.x, desiredMove.z);
    }

    void RigidbodyAddGravity()
    {
        // Adds gravity × (multiplier − 1) on top of the built-in gravity. Example: multiplier 5
        // and gravity −9.81 give an extra −39.24. It is applied as a force, so the resulting
        // acceleration scales inversely with the Rigidbody's mass.
        Vector3 extraGravity = (Physics.gravity * m_GravityMultiplier) - Physics.gravity;
        m_Rigidbody.AddForce(extraGravity);
    }

    public void SetStateSpeed(float value)
    {
        m_Animator.SetFloat("stateSpeed", value);
    }


    /// <summary>
    /// In water, weapons come back at once without animation, and a one-second UniRx timer then
    /// clears _weaponDisabled.
    /// </summary>
    public void AttackButtonClick()
    {
        if (!isGrounded && !inWater && !onWater)
        {
            return;
        }

        if (inWater || onWater)
        {
            EquipmentController.ReEquipWeaponsNoAnimation();
            Observable.Timer(System.TimeSpan.FromSeconds(1)).Subscribe(_ => _weaponDisabled = false);
        }

        m_Animator.SetBool("Attack", true);
    }

    public void AttackDistanceButtonClick()
    {
        if (!isGrounded && !inWater && !onWater)
        {
            return;
        }

        m_Animator.SetBool("AttackDistance", true);
    }

    /// <summary>
    /// Each call with true restarts the timer, so inButtle stays true for delay seconds after the
    /// latest call. A call with false clears it at once.
    /// </summary>
    public void SetInAttackAnim(bool value, float delay = 0)
    {
        inButtle = value;
        if (value)
        {
            CancelInvoke("SetInAttackAnimFalse");
            Invoke("SetInAttackAnimFalse", delay);
        }
    }

    void SetInAttackAnimFalse()
    {
        SetInAttackAnim(false);
    }

    public void SetAttackAnimFalse()
    {
        m_Animator.SetBool("Attack", false);
    }

    public void SetAttackDistanceFalse()
    {
        m_Animator.SetBool("AttackDistance", false);
    }

    public void SetCraft(bool value)
    {
        m_Animator.SetBool("Craft", value);
    }

    public void ActionButtonClick(bool isHand = false)
    {
        if (!isGrounded && !inWater && !onWater)
        {
            return;
        }

        if (isHand)
        {
            m_Animator.SetBool("HandAction", true);
        }
        else
        {
            m_Animator.SetBool("Action", true);
        }
    }

    public void ActionButtonClickFalse()
    {
        m_Animator.SetBool("Action", false);
        m_Animator.SetBool("HandAction", false);
    }

    /// <summary>
    /// Also clears both water flags and hides the underwater panel.
    /// </summary>
    public void SetDeathAnim(float value)
    {
        m_Animator.SetFloat("Death", value);
        inWater = false;
        onWater = false;
        SceneController.instance.UnderwaterPanel.Hide();
    }

    /// <summary>
    /// Returns the right-arm item if there is one, otherwise the both-arm item, which may be null.
    /// </summary>
    public PlayerItemsTemplate GetItemTemplate()
    {
        var item = MyPlayer.instance.items.GetItemInSlot(EquipedSlot.RightArm);
        if (item == null)
        {
            return MyPlayer.instance.items.GetItemInSlot(EquipedSlot.BothArm);
        }
        else
        {
            return item;
        }
    }

    /// <summary>
    /// Maps the equipped item's name to an animator weapon code: 0 for none or no match, 1 Bow, 2
    /// Axe, 3 Pickaxe, 4 Sword or Club, 5 Lance. The right-arm item is checked before the both-arm
    /// item. The same code is written to a float and an int parameter.
    /// </summary>
    public void SwitchWeaponType()
    {
        int weaponType = 0;
        var item = MyPlayer.instance.items.GetItemInSlot(EquipedSlot.RightArm);
        if (item == null)
        {
            var item1 = MyPlayer.instance.items.GetItemInSlot(EquipedSlot.BothArm);
            if (item1 == null)
            {
                weaponType = 0;
            }
            else if (item1.itemInfo.itemName.Contains("Lance"))
            {
                weaponType = 5;
            }
            else if (item1.itemInfo.itemName.Contains("Bow"))
            {
                weaponType = 1;
            }
        }
        else
        {
            if (item.itemInfo.itemName.Contains("Axe"))
            {
                weaponType = 2;
            }
            else if (item.itemInfo.itemName.Contains("Pickaxe"))
            {
                weaponType = 3;
            }
            else if (item.itemInfo.itemName.Contains("Sword") || item.itemInfo.itemName.Contains("Club"))
            {
                weaponType = 4;
            }
        }

        // Contains is case-sensitive, so "Pickaxe" does not match the "Axe" test above it.
        m_Animator.SetFloat("FloatWeaponType", weaponType);
        m_Animator.SetInteger("WeaponType", weaponType);
    }

    public void SetBowAttack(bool isShoot)
    {
        m_Animator.SetBool("IsShoot", isShoot);
    }

    /// <summary>
    /// MovementType is 0 with empty hands, 1 with right or both-arm only, 2 with left only, and 1.5
    /// with both sides equipped.
    /// </summary>
    public void SwitchMovementType()
    {
        float anim;
        bool leftEquiped = MyPlayer.instance.items.GetItemInSlotEqiped(EquipedSlot.LeftArm);
        bool rightEquiped = MyPlayer.instance.items.GetItemInSlotEqiped(EquipedSlot.RightArm)
                            || MyPlayer.instance.items.GetItemInSlotEqiped(EquipedSlot.BothArm);
        if (rightEquiped && leftEquiped)
        {
            anim = 1.5f;
        }
        else if (rightEquiped && !leftEquiped)
        {
            anim = 1f;
        }
        else if (!rightEquiped && leftEquiped)
        {
            anim = 2f;
        }
        else
        {
            anim = 0f;
        }

        m_Animator.SetFloat("MovementType", anim);
    }

    /// <summary>
    /// Starts the animated take. The slot waits in _setTakeSlot until SwitchAnimTake writes it,
    /// while TakeOrHide true selects taking.
    /// </summary>
    public void SetToTake(PlayerItemsTemplate item)
    {
        _setTakeSlot = GetTakeSlot(item);
        UserControlPerson.instance.m_Character.SwitchWeaponType();
        m_Animator.SetBool(TakeOrHideHash, true);
        m_Animator.SetBool(TakeHideActionHash, true);
    }

    /// <summary>
    /// Skips the animation by calling the equipment manager's take and end events directly.
    /// </summary>
    public void QuickTake(PlayerItemsTemplate item)
    {
        _setTakeSlot = GetTakeSlot(item);
        UserControlPerson.instance.m_Character.SwitchWeaponType();
        equipmentManager.TakeWeaponEvent();
        equipmentManager.SwitchWeaponEnd();
    }

    public void SwitchAnimTake()
    {
        m_Animator.SetFloat(TakeSlotHash, _setTakeSlot);
    }

    /// <summary>
    /// TakeOrHide false selects hiding. Unlike taking, the slot is written to the animator right
    /// away.
    /// </summary>
    public void Hide(PlayerItemsTemplate item)
    {
        var slot = GetTakeSlot(item);

        m_Animator.SetBool(TakeOrHideHash, false);
        m_Animator.SetFloat(TakeSlotHash, slot);
        
        m_Animator.SetBool(TakeHideActionHash, true);
    }

    public void QuickHide(PlayerItemsTemplate item)
    {
        var slot = GetTakeSlot(item);
        equipmentManager.HideWeaponEvent();
        equipmentManager.SwitchWeaponEnd();
    }

    public void HideToEnd(PlayerItemsTemplate item)
    {
        var slot = GetTakeSlot(item);
        m_Animator.SetFloat(TakeSlotHash, slot);
    }

    /// <summary>
    /// Resets the slot to 0 and refreshes the weapon code once hiding has finished.
    /// </summary>
    public void HideToEnd()
    {
        m_Animator.SetFloat(TakeSlotHash, 0);
        UserControlPerson.instance.m_Character.SwitchWeaponType();
    }


    public void SetRiding(bool value)
    {
        m_Animator.SetBool("IsRiding", value);
    }

    /// <summary>
    /// Changes isStrafing only, which in turn switches the active animator, the input mapping in
    /// GetDesiredMove and the turning in ApplyExtraTurnRotation.
    /// </summary>
    public void SetAnimator(bool value)
    {
        if (isStrafing == value)
        {
            return;
        }

        isStrafing = value;
    }

    /// <summary>
    /// Slot codes: 0 for null or unmatched, 1 right arm, 2 left arm, 3 Lance, 4 Bow. Other both-arm
    /// items stay 0.
    /// </summary>
    public static float GetTakeSlot(PlayerItemsTemplate item)
    {
        float slot = 0;
        if (item != null)
        {
            switch (item.itemInfo.slot)
            {
                case EquipedSlot.RightArm:
                    slot = 1;
                    break;
                case EquipedSlot.LeftArm:
                    slot = 2;
                    break;
                case EquipedSlot.BothArm:
                    if (item.itemInfo.itemName.Contains("Lance"))
                    {
                        slot = 3;
                    }
                    else if (item.itemInfo.itemName.Contains("Bow"))
                    {
                        slot = 4;
                    }

                    break;
            }
        }

        return slot;
    }

    /// <summary>
    /// 0 for no item, 1 if equipped, 2 if not.
    /// </summary>
    public static float GetTakeStatus(PlayerItemsTemplate item)
    {
        if (item == null)
        {
            return 0;
        }
        else
        {
            return item.isEquipped ? 1 : 2;
        }
    }


    public void RemoveAllWaterEffect()
    {
        // Returns early when Bubbles is unset, leaving the colliders and water flags as they are.
        if (Bubbles == null)
            return;
        
        Bubbles.gameObject.SetActive(false);
        WaterSplash.gameObject.SetActive(false);
        WaterTrail.gameObject.SetActive(false);
        CapsuleCollider.gameObject.SetActive(true);
        BoxCollider.gameObject.SetActive(false);
        SwimCollider.SetActive(false);
        inWater = false;
        onWater = false;
    }


    /// <summary>
    /// Direct setters apart from the raycast detection. CheckWaterStatus can overwrite the flag
    /// when it next runs.
    /// </summary>
    public void OnWaterEnter()
    {
        if (inWater)
        {
            return;
        }
        inWater = true;

        Debug.Log("InWater = " + inWater);
    }

    public void OnWaterExit()
    {
        inWater = false;
        Debug.Log("InWater = " + inWater);
    }
}
