/*
 * Player input and mount control, found as a scene singleton. Init takes the camera controller and
 * the fall limit from SceneIsland and registers this player's transform, character and auto-target
 * back on it. Update turns the jump, dive-roll and run keys into clicks. FixedUpdate sends a
 * player who fell too far back to the bed and, unless riding, feeds the stick direction to
 * ThirdPersonCharacter.Move. SetRide parents the player to a pet's ride point, and SetUnRide
 * detaches the player and places them beside the pet; both switch camera mode and offsets.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class UserControlPerson : MonoBehaviour
{

    // Singleton
    private static UserControlPerson _instance;
    public static UserControlPerson instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<UserControlPerson>();
            }

            return _instance;
        }
    }

    public ParticleSystem MountUpParticles;
    public ThirdPersonCharacter m_Character; 
    /// <summary>
    /// Assigned only in Init, so isRotate, SetCamera and the ride methods need Init to have run.
    /// </summary>
    private ThirdPersonCameraController m_CameraController;
    public PlayerAutoTarget playerAutoTarget;

    public PlayerMoveSound snd;

    public bool isMovig { get { return m_Character.isMovig; } }
    public bool isRotate { get { return m_CameraController.nowRotate; } }

    public bool isFirst = false;
    private bool isFirstPet = false;

    public bool isRunning = false;

    private bool StepOne = false;
    private bool StepTwo = false;

    private bool _isFirstRide = true;

    public Vector3 position { 
        get { return transform.position; } 
        set { transform.position = value; }
    }
    public Quaternion rotation {
        get { return transform.rotation; }
        set { transform.rotation = value; }
    }

    public void Init(SceneIsland s)
    {
        // Falling 100 units below the ground plane triggers the move to bed in FixedUpdate; before
        // Init the limit is a world Y of -100.
        minGroundY = s.groundPlane.position.y - 100;
        m_CameraController = s.cameraController;
        s.player = transform;
        s.thirdPersonCharacter = m_Character;
        s.playerAutoTarget = playerAutoTarget;
    }

    private void Update()
    {
        // Get the axis and jump input.
        if (Input.GetButtonDown("Jump"))
        {
            JumpClick();
        }

        if (Input.GetKeyDown(KeyCode.LeftControl))
        {
            DiveRollClick();
        }

        if (Input.GetKeyDown(KeyCode.LeftShift))
        {
            RunClick();
        }
    }

    private float minGroundY = -100;
    protected virtual void FixedUpdate()
    {
        if (transform.position.y < minGroundY)
        {  //If the player falls and rests on the ground under the map, they end up in the bed.
            SceneIsland.instance.saveManager.BtnMoveToBedClick();
        }

        if (MyPlayer.instance.pet.isRiding)
            return;

        // read inputs
        float h = CrossPlatformInputManager.GetAxis("Horizontal");
        float v = CrossPlatformInputManager.GetAxis("Vertical");
        Vector2 dir = new Vector2(h, v);
        // Only inputs longer than one unit are normalized: a diagonal of (1, 1) becomes about
        // (0.71, 0.71), while a partial stick tilt keeps its smaller magnitude.
        if (dir.sqrMagnitude > 1)
        {
            dir.Normalize();
        }

        m_Character.Move(dir, isRunning);

        if (dir.x != 0 || dir.y != 0)
        {
            MyAnalytics.PlayerMove(transform.position);
        }

    }

    public void ResetSteps()
    {
        StepOne = false;
        StepTwo = false;
    }

    public void RunClick()
    {
        // With no food the toggle is refused, so running can neither start nor stop here.
        if (MyPlayer.instance.stats.GetStatValue(StatEnum.FOOD) <= 0)
        {
            return;
        }

        isRunning = !isRunning;
        PlayerMoveSound.instance.SetIsWalk(!isRunning);

        WorldEvents.UpdateSpeedBtn();
    }

    public void JumpClick()
    {
        m_Character.Jump();
    }

    public void DiveRollClick()
    {
        m_Character.DiveRoll();
    }

    public void SetCamera(bool value)
    {
        // Returns early when the mode is unchanged, so the camera pivot and offset are only
        // reapplied on an actual switch.
        if (isFirst == value) return;
        isFirst = value;
        if (isFirst)
        {
            m_CameraController.SetRotationSpace(m_Character.CameraPaviotFirst);
            m_CameraController.SetCameraOffset(Vector3.zero);
        }
        else
        {
            m_CameraController.SetRotationSpace(m_Character.CameraPaviotThird);
            m_CameraController.ResetCameraOffset();
        }
    }

    public void SetRide(GameObject pet)
    {
        if (!SceneIsland.instance.CurrentScene.usePet)  //if the pet is not allowed on the location, the player does not control the pet
            return;

        if (!MyPlayer.instance.pet.isRiding)
        {
            PlayerSound.SetRide(true);
        }

        // First-person mode is remembered in isFirstPet and switched to third person while riding;
        // SetUnRide restores it.
        if (isFirst)
        {
            isFirstPet = true;
            SetCamera(false);
        }

        // The body is made kinematic before the player is reparented, and SetUnRide clears this
        // only after detaching.
        m_Character.SetKinematic(true);

        m_Character.RemoveAllWaterEffect();

        PlayerMoveSound.instance.SetIsMove(false);

        MyPlayer.instance.pet.isRiding = true;
        m_Character.SetRiding(true);

        PetController petCntrl = pet.GetComponent<PetController>();

        transform.parent = petCntrl.componentManager.ridePositions;
        transform.localPosition = new Vector3(0, 0, 0);
        transform.localRotation = Quaternion.Euler(0, 0, 0);
        MountUpParticles.Play();

        // In strafing mode, mounting and dismounting both leave the camera offset unchanged.
        if (!m_Character.isStrafing)
        {
            m_CameraController.SetCameraOffset(petCntrl.componentManager.CameraOffset);
        }

        m_Character.inWater = false;
        m_Character.onWater = false;

        m_Character.UpdateAnimator(0f);

        petCntrl.UpdateRiding();
    }

    public void SetUnRide(GameObject pet)
    {
        if (MyPlayer.instance.pet.isRiding)
        {
            PlayerSound.SetRide(false);
        }

        MyPlayer.instance.pet.isRiding = false;
        m_Character.SetRiding(false);

        ClearParent();

        if (!m_Character.isStrafing)
        {
            m_CameraController.ResetCameraOffset();
            m_CameraController.ResetRotationSpace();
        }

        m_Character.SetKinematic(false);

        // When pet is null, the player stays where ClearParent left it.
        if (pet != null)
        {
            PetController petCntrl = pet.GetComponent<PetController>();
            if (petCntrl.name.Contains("Pterodactyl"))
            {   // Птеродактиль
                // Casts down from one unit above the pterodactyl, ignoring triggers. If the first
                // hit is anything other than a Map-tagged object, the pet counts as airborne and
                // is not reset. If the hit is Map-tagged or nothing is hit, it is grounded and
                // reset like other pets.
                Ray ray = new Ray(pet.transform.position + Vector3.up, Vector3.down);
                RaycastHit hitInfo;
                Physics.Raycast(ray, out hitInfo, Mathf.Infinity, Physics.DefaultRaycastLayers, QueryTriggerInteraction.Ignore);
                if (hitInfo.transform != null && hitInfo.transform.tag != "Map")
                {
                    petCntrl.IsGround = false;
                }
                else
                {
                    petCntrl.IsGround = true;
                    petCntrl.UpdateRiding();
                    petCntrl.ResetRotationX();
                }
            }
            else
            {
                petCntrl.UpdateRiding();
                petCntrl.ResetRotationX();
            }

            Vector3 point = pet.transform.position;
            // Places the player to the pet's right at half its STOPPING_DISTANCE, so a distance of
            // 4 puts the player 2 units away.
            point += pet.transform.right * petCntrl.STOPPING_DISTANCE / 2;
            transform.position = point;
        }
        MountUpParticles.Play();

        if (isFirstPet)
        {
            isFirstPet = false;
            SetCamera(true);
        }
    }

    public void SetPosition(Vector3 pos, Quaternion rotat)
    {
        position = pos;
        rotation = rotat;
    }


    private void ClearParent()
    {
        // Keeps the world position on detach, sets scale back to one instead of the parent-derived
        // value, and keeps only yaw so the player stands upright.
        transform.SetParent(null, true);
        transform.localScale = Vector3.one;
        Vector3 rot = transform.rotation.eulerAngles;
        rot.x = 0;
        rot.z = 0;
        transform.rotation = Quaternion.Euler(rot);
    }
}
