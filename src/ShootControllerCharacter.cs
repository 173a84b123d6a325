/*
 * Receives animation events on the player's animated model. Its public methods are named after
 * clip events, and GetAnimationTime looks events up by these names. Each method forwards to
 * EquipmentManager, ThirdPersonCharacter, ShootController or the interaction panel. It also
 * records the action button state through a global event that is subscribed in Awake and removed
 * in OnDestroy. Action and attack starts tell the panel how long until their hit event, and
 * CorrectionAnimationSpeed sets the animator state speed from the stat that matches the upcoming
 * state.
 */
using UnityEngine;

public class ShootControllerCharacter : MonoBehaviour {

    public EquipmentManager equipmentManager;
    public ThirdPersonCharacter thirdPersonCharacter;

    bool isActionBtnPressed = false;

    void Awake()
    {
        Events.instance.AddListener<EventActionBtnPressed>(ActionbtnPressed);
    }
    void OnDestroy()
    {
        Events.instance.RemoveListener<EventActionBtnPressed>(ActionbtnPressed);
    }
    void ActionbtnPressed(EventActionBtnPressed ev)
    {
        isActionBtnPressed = ev.isActionBtnPressed;
    }

    public void OnAnimatorMove()
    {
        thirdPersonCharacter.OnAnimatorMove();
    }
    public void TakeWeaponEvent()
    {
        equipmentManager.TakeWeaponEvent();
    }
    public void HideWeaponEvent()
    {
        equipmentManager.HideWeaponEvent();
    }
    public void SwitchAnimTake()
    {
        thirdPersonCharacter.SwitchAnimTake();
    }
    public void TakeWeaponEnd()
    {
        equipmentManager.SwitchWeaponEnd();
    }
    /// <summary>
    /// After the hide clip finishes, re-announces the item held by ThirdPersonCharacter through
    /// WorldEvents.ItemEqip, then completes the hide; HideTorchEnd does the same without that
    /// announcement.
    /// </summary>
    public void HideWeaponEnd()
    {
        equipmentManager.SwitchWeaponEnd();

        PlayerItemsTemplate template = thirdPersonCharacter.GetItemTemplate();
        if (template != null)
        {
            WorldEvents.ItemEqip(template);
        }

        thirdPersonCharacter.HideToEnd();
    }
    public void HideTorchEnd()
    {
        equipmentManager.SwitchWeaponEnd();
        thirdPersonCharacter.HideToEnd();
    }

    public void ShootStart()
    {
        ShootController.instance.ShootStart();
    }
    public void ShootEvent()
    {
        ShootController.instance.ShootEvent();
        UserControlPerson.instance.m_Character.SetAttackDistanceFalse();
    }
    public void ShootEnd()
    {
        UserControlPerson.instance.m_Character.isAttack = false;
    }

    public void OnActionStart()
    {
        // Gives the panel the time of the OnActionEvent marker in the upcoming clip, or 0 if that
        // clip has no such event.
        float time = GetAnimationTime("OnActionEvent");
        SceneController.instance.panelInteraction.ActionStart(time);
        thirdPersonCharacter.isAttack = true;
    }
    public void OnActionEvent()
    {
        SceneController.instance.panelInteraction.ActionEvent();
    }
    /// <summary>
    /// While the action button is held and BtnActionClick accepts a new click, returns early so the
    /// animation repeats. Otherwise it clears the character's action click and returns the
    /// quick-use item, and it resets actionType only when the button is up.
    /// </summary>
    public void OnActionEnd()
    {
        // Конец анимации
        // Если кнопку удерживают, то повторяем анимацию
        bool btnActionIsDown = SceneController.instance.panelInteraction.btnActionIsDown;
        if (btnActionIsDown)
        {
            Debug.Log("ONActionEnd");
            if (SceneController.instance.panelInteraction.BtnActionClick())
            {   //Повторяем присед
                return;
            }
        }
        // Кнопку отпустили, сбрасываем анимацию
        UserControlPerson.instance.m_Character.ActionButtonClickFalse();
        MyPlayer.instance.QuickReturnItem();
        if (!btnActionIsDown)
        {
            MyPlayer.instance.actionType = EnumInteractionAction.NONE;
        }
    }

    public void OnAttackEvent()
    {
        WorldEvents.OnAttack(false);
        SceneController.instance.panelInteraction.ActionEvent();

        if (!SceneController.instance.panelInteraction.btnAttackIsDown)
        {   // Сбрасываем тип атаки только если отпущена кнопка атаки, 
            //иначе повторяется предыдущая атака, несмотря на смену текущего оружия (кинжал, меч)
            MyPlayer.instance.actionType = EnumInteractionAction.NONE;
        }
    }
    public void PlayerActionActionEvent()
    {

    }

    public void OnAttackStart()
    {
        thirdPersonCharacter.isAttack = true;
        SceneController.instance.panelInteraction.SetAttackType();
        WorldEvents.OnAttack(true);
        
        // As in OnActionStart, the panel gets the delay until the OnAttackEvent marker of the
        // upcoming clip.
        float time = GetAnimationTime("OnAttackEvent");
        SceneController.instance.panelInteraction.ActionStart(time);
    }

    public void MoveEnd()
    {
        thirdPersonCharacter.MoveEnd();
    }
    public void OnDiveRollEnd()
    {
        thirdPersonCharacter.isDiveRoll = false;
    }


	public float GetAnimationTime(string eventName)
    {
        // GetNextAnimatorClipInfo finds clips only during a pending transition on layer 0; with no
        // transition the array is empty and time stays 0. If the named event occurs more than
        // once, the last match is returned.
        AnimatorClipInfo[] myAnimatorClip = thirdPersonCharacter.m_Animator.GetNextAnimatorClipInfo(0);
        float time = 0;
        if (myAnimatorClip.Length > 0)
        {
            AnimationEvent[] aEvent = myAnimatorClip[0].clip.events;
            for (int i = 0; i < aEvent.Length; i++)
            {
                if (aEvent[i].functionName == eventName)
                {
                    time = aEvent[i].time;
                }
            }
        }
        return time;
    }
    private enum EnumAnimationLayer
    {
        NONE,
        ATTACK,
        TAKE_RESOURCE,
        SHOOT
    }

    /// <summary>
    /// Picks the speed source from the upcoming state. Take uses RESOURCE_COLLECT_SPEED, Attack on
    /// layer 1 uses the shooting weapon's speed stat, and Attack on layer 0 uses the player's speed
    /// stat. With none of these states, melee action types still use the player's speed and every
    /// other case uses the resource collection speed.
    /// </summary>
    public void CorrectionAnimationSpeed()
    {
        EnumAnimationLayer action = GetAnimationAction();

        float speedDef;
        if (action == EnumAnimationLayer.TAKE_RESOURCE)
        {   
            speedDef = ParseObjects.instance.defaultValue.RESOURCE_COLLECT_SPEED;
        }
        else if (action == EnumAnimationLayer.SHOOT)
        {
            speedDef = MyPlayer.instance.GetShootingWeaponStat(StatEnum.SPEED);
        }
        else if (action == EnumAnimationLayer.ATTACK)
        {
            speedDef = MyPlayer.instance.stats.GetStatValue(StatEnum.SPEED);
        }
        else if (MyPlayer.instance.actionType == EnumInteractionAction.ANIMAL_ATTACK ||
            MyPlayer.instance.actionType == EnumInteractionAction.RESOURCE_ATTACK_OTHER ||
            MyPlayer.instance.actionType == EnumInteractionAction.ATTACK_FREE)
        {
            speedDef = MyPlayer.instance.stats.GetStatValue(StatEnum.SPEED);
        }
        else
        {
            speedDef = ParseObjects.instance.defaultValue.RESOURCE_COLLECT_SPEED;
        }

        thirdPersonCharacter.SetStateSpeed(speedDef);
    }

    private EnumAnimationLayer GetAnimationAction()
    {
        // Layer 0 is checked first, so a layer-0 Attack or Take outranks a shot on layer 1.
        if (thirdPersonCharacter.m_Animator.GetNextAnimatorStateInfo(0).IsName("Attack"))
        {   // Attack
            return EnumAnimationLayer.ATTACK;
        }
        else if (thirdPersonCharacter.m_Animator.GetNextAnimatorStateInfo(0).IsName("Take"))
        {   // Take
            return EnumAnimationLayer.TAKE_RESOURCE;
        }
        else if (thirdPersonCharacter.m_Animator.GetNextAnimatorStateInfo(1).IsName("Attack"))
        {   // Shoot
            return EnumAnimationLayer.SHOOT;
        }
        return EnumAnimationLayer.NONE;
    }
}
