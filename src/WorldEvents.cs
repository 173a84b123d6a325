/*
 * Each helper that raises anything wraps its arguments in a new event object from the bottom of
 * this file and hands it to Raise. The event classes carry only those arguments, as public fields
 * set in object initializers. UpdateHP, UpdateFood and UpdateOxygen all raise the same
 * payload-free EventUpdateVitals, so a listener learns only that some vital changed.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Static shortcuts that raise the world's events through Events.instance. The empty ones have
/// no listener in the game, so there is nothing to raise.
/// </summary>
public static class WorldEvents
{
    static void Raise(GameEvent e)
    {
        // Every raising helper goes through this one line, so Events.instance has to be available
        // before the first of them is called.
        Events.instance.Raise(e);
    }

    public static void PlayerRotate(bool rotate) { }
    /// <summary>
    /// The list goes into the event as the same reference, so a listener that changes it changes
    /// the caller's list too.
    /// </summary>
    public static void PlayerDropItem(List<SavePlayerItems> items) { Raise(new EventPlayerDropItem { items = items }); }
    public static void SystemMsg(string msg) { Raise(new EventSystemMsg { msg = msg }); }
    public static void ItemEqip(PlayerItemsTemplate item) { Raise(new EventItemEqip { item = item }); }
    public static void ItemEqipNoAnimation(PlayerItemsTemplate item) { Raise(new EventItemEqipNoAniamtion { item = item }); }
    /// <summary>
    /// UpdateHP, UpdateFood and UpdateOxygen raise one event type with no payload, so a listener
    /// cannot tell which value changed and has to re-read all of them.
    /// </summary>
    public static void UpdateHP() { Raise(new EventUpdateVitals()); }
    public static void UpdateFood() { Raise(new EventUpdateVitals()); }
    public static void UpdateOxygen() { Raise(new EventUpdateVitals()); }
    public static void UpdateSpeedBtn() { }
    public static void AttackUniqueObject(UniqueObject obj) { Raise(new EventAttackUniqueObject { obj = obj }); }
    public static void AttackObjectPanel(string name, float hp, float maxHp) { }
    public static void PlayerAttacked(UniqueObject obj) { }
    public static void PetAttacked(UniqueObject obj) { }
    public static void PlayerDie() { Raise(new EventPlayerDie()); }
    /// <summary>
    /// Presses and releases go out as the same event type, told apart only by isActionBtnPressed.
    /// </summary>
    public static void EventActionBtn(bool pressed) { Raise(new EventActionBtnPressed { isActionBtnPressed = pressed }); }
    public static void LootOpenBox(DropBox box) { Raise(new EventLootOpenBox { box = box }); }
    public static void SaveBedPosition(Vector3 position) { Raise(new EventSaveBedPosition { position = position }); }
    public static void OnAttack(bool start) { }
    public static void UpdateAimCircle() { }
    public static void EventStartLoading() { }
    public static void SetCameraSesitivity(int value) { Raise(new EventSetCameraSesitivity { value = value }); }
    public static void EventOfferBuy() { }
    public static void BuyItemEnd() { }
    public static void VideoNotLoad(string place) { }
}

/// <summary>
/// Each class below is a plain carrier filled in by the matching helper above; a listener reads its
/// fields directly.
/// </summary>
public class EventPlayerDropItem : GameEvent { public List<SavePlayerItems> items; }
public class EventSystemMsg : GameEvent { public string msg; }
public class EventItemEqip : GameEvent { public PlayerItemsTemplate item; }
public class EventItemEqipNoAniamtion : GameEvent { public PlayerItemsTemplate item; }
public class EventPlayerDie : GameEvent { }
public class EventActionBtnPressed : GameEvent { public bool isActionBtnPressed; }
public class EventLootOpenBox : GameEvent { public DropBox box; }
public class EventSaveBedPosition : GameEvent { public Vector3 position; }
public class EventSetCameraSesitivity : GameEvent { public int value; }
public class EventUpdateVitals : GameEvent { }
public class EventAttackUniqueObject : GameEvent { public UniqueObject obj; }
