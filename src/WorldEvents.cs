using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Static shortcuts that raise the world's events through Events.instance.
/// </summary>
public static class WorldEvents
{
    static void Raise(GameEvent e)
    {
        Events.instance.Raise(e);
    }

    public static void PlayerRotate(bool rotate) { Raise(new EventPlayerRotate { rotate = rotate }); }
    public static void PlayerDropItem(List<SavePlayerItems> items) { Raise(new EventPlayerDropItem { items = items }); }
    public static void SystemMsg(string msg) { Raise(new EventSystemMsg { msg = msg }); }
    public static void ItemEqip(PlayerItemsTemplate item) { Raise(new EventItemEqip { item = item }); }
    public static void ItemEqipNoAnimation(PlayerItemsTemplate item) { Raise(new EventItemEqipNoAniamtion { item = item }); }
    public static void UpdateHP() { Raise(new EventUpdateHP()); }
    public static void UpdateFood() { Raise(new EventUpdateFood()); }
    public static void UpdateOxygen() { Raise(new EventUpdateOxygen()); }
    public static void UpdateSpeedBtn() { Raise(new EventUpdateSpeedBtn()); }
    public static void AttackUniqueObject(UniqueObject obj) { Raise(new EventAttackUniqueObject { obj = obj }); }
    public static void AttackObjectPanel(string name, float hp, float maxHp) { Raise(new EventAttackObjectPanel { name = name, hp = hp, maxHp = maxHp }); }
    public static void PlayerAttacked(UniqueObject obj) { Raise(new EventPlayerAttacked { obj = obj }); }
    public static void PetAttacked(UniqueObject obj) { Raise(new EventPetAttacked { obj = obj }); }
    public static void PlayerDie() { Raise(new EventPlayerDie()); }
    public static void EventActionBtn(bool pressed) { Raise(new EventActionBtnPressed { isActionBtnPressed = pressed }); }
    public static void LootOpenBox(DropBox box) { Raise(new EventLootOpenBox { box = box }); }
    public static void SaveBedPosition(Vector3 position) { Raise(new EventSaveBedPosition { position = position }); }
    public static void OnAttack(bool start) { Raise(new EventOnAttack { start = start }); }
    public static void UpdateAimCircle() { Raise(new EventUpdateAimCircle()); }
    public static void EventStartLoading() { Raise(new EventStartLoading()); }
    public static void SetCameraSesitivity(int value) { Raise(new EventSetCameraSesitivity { value = value }); }
    public static void EventOfferBuy() { Raise(new EventOfferBuy()); }
    public static void BuyItemEnd() { Raise(new EventBuyItemEnd()); }
    public static void VideoNotLoad(string place) { Raise(new EventVideoNotLoad { place = place }); }
}

public class EventPlayerRotate : GameEvent { public bool rotate; }
public class EventPlayerDropItem : GameEvent { public List<SavePlayerItems> items; }
public class EventSystemMsg : GameEvent { public string msg; }
public class EventItemEqip : GameEvent { public PlayerItemsTemplate item; }
public class EventItemEqipNoAniamtion : GameEvent { public PlayerItemsTemplate item; }
public class EventUpdateHP : GameEvent { }
public class EventUpdateFood : GameEvent { }
public class EventUpdateOxygen : GameEvent { }
public class EventUpdateSpeedBtn : GameEvent { }
public class EventAttackUniqueObject : GameEvent { public UniqueObject obj; }
public class EventAttackObjectPanel : GameEvent { public string name; public float hp; public float maxHp; }
public class EventPlayerAttacked : GameEvent { public UniqueObject obj; }
public class EventPetAttacked : GameEvent { public UniqueObject obj; }
public class EventPlayerDie : GameEvent { }
public class EventActionBtnPressed : GameEvent { public bool isActionBtnPressed; }
public class EventLootOpenBox : GameEvent { public DropBox box; }
public class EventSaveBedPosition : GameEvent { public Vector3 position; }
public class EventOnAttack : GameEvent { public bool start; }
public class EventUpdateAimCircle : GameEvent { }
public class EventStartLoading : GameEvent { }
public class EventSetCameraSesitivity : GameEvent { public int value; }
public class EventOfferBuy : GameEvent { }
public class EventBuyItemEnd : GameEvent { }
public class EventVideoNotLoad : GameEvent { public string place; }
