using Survival.Save;
using UnityEngine;

/// <summary>
/// The player's currencies and paid flags, kept in data/balance.xml through BalanceDataCollection.
/// Every change is written back and raises EventUpdateBalance.
/// </summary>
public static class Balance
{
    static BalanceDataCollection _data;

    static BalanceDataCollection data
    {
        get
        {
            if (_data == null)
                _data = BalanceDataCollection.LoadFromPersistentData(Application.persistentDataPath + "/data") ?? new BalanceDataCollection();
            return _data;
        }
    }

    // Set at launch by the A/B analytics; while true no ads are shown.
    public static bool noAdsTestAB;

    public static bool showAds
    {
        get { return !noAds && !noAdsTestAB; }
    }

    public static float golds
    {
        get { return data.Golds; }
        set { float delta = data.Golds - value; data.Golds = value; Changed(Currency.GOLD, delta); }
    }

    public static float crystalEgg
    {
        get { return data.CrystalEggs; }
        set { float delta = data.CrystalEggs - value; data.CrystalEggs = value; Changed(Currency.SAPPHIRE, delta); }
    }

    public static bool noAds
    {
        get { return data.NoAds; }
        set { data.NoAds = value; Save(); }
    }

    public static bool eggMap
    {
        get { return data.EggMap; }
        set { data.EggMap = value; Save(); }
    }

    public static void Add(Currency currency, int amount)
    {
        switch (currency)
        {
            case Currency.GOLD:
                golds += amount;
                break;
            case Currency.SAPPHIRE:
                crystalEgg += amount;
                break;
            case Currency.ANCILLARY:
                data.Ancillary += amount;
                Changed(currency, -amount);
                break;
        }
    }

    // A watched interstitial pays one gold.
    public static void AddCoinInterstitial()
    {
        Add(Currency.GOLD, 1);
    }

    // The delta is old minus new, as the balance pop-up reads it.
    static void Changed(Currency currency, float delta)
    {
        Save();
        if (delta != 0)
            Events.instance.Raise(new EventUpdateBalance { currency = currency, delta = (int)delta });
    }

    // Forgets the loaded balance, so the next read takes the current slot's file.
    public static void Reload()
    {
        _data = null;
    }

    static void Save()
    {
        BalanceDataCollection.SaveCurrentBalance(data);
    }
}

public class EventUpdateBalance : GameEvent
{
    public Currency currency;
    public int delta;
}
