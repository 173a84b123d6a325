/*
 * Routes gameplay, shop, ad and purchase events to analytics backends. Most methods send one
 * DevToDev custom event with fixed parameter names. Many also call LogEvent, which reports the
 * same action to AppMetrica as a nested dictionary and to Analytics.instance as flat parameters.
 * Every member is static, so callers fire events directly without an instance. StartSession
 * initialises Firebase and advances a session counter kept in PlayerPrefs. The only state shared
 * between calls is the last visited world cell and a running roulette spin total, both held in
 * static fields for the life of the process.
 */
using UnityEngine;
using System.Collections.Generic;

using Survival.Interface.Game;
using DevToDev;
using AppodealAds.Unity.Api;

public class MyAnalytics
{
    /// <summary>
    /// Cell id of the player's last reported position. The value -1 means no position has been seen
    /// yet, so the first PlayerMove call only records a cell and sends nothing.
    /// </summary>
    static int fromID = -1;

    /// <summary>
    /// Running total of roulette spins since the process started, never persisted or reset.
    /// SpinRoulette adds each batch to it before reporting.
    /// </summary>
    static int RouletteTry;

    /// <summary>
    /// The counter is 0 on the first ever launch and grows by one on each later call. With no key,
    /// launchSession stays 0, LAUNCH_FIRST_TIME is sent and 0 is stored; the next launch reads 0,
    /// then stores and reports 1.
    /// </summary>
    public static void StartSession()
    {
        FirebaseAnalytics.Init();
        FirebaseAnalytics.SetEnabled(true);

        int launchSession = 0;

        if (PlayerPrefs.HasKey("SESSION_NUMBER"))
        {
            launchSession = PlayerPrefs.GetInt("SESSION_NUMBER") + 1;
        }
        else
        {
            DevToDev.Analytics.CustomEvent("LAUNCH_FIRST_TIME");
        }

        PlayerPrefs.SetInt("SESSION_NUMBER", launchSession);

        DevToDevAnalytics.CustomEvent("LAUNCH_SESSION_START", new DevToDevParam("session", launchSession));
    }

    public static void EndSession()
    {
    }

    /// <summary>
    /// The step goes to LogEvent as a label such as Step_3 under action V1, and to DevToDev's
    /// built-in tutorial tracking as the raw number.
    /// </summary>
    public static void Tutorial(int step)
    {
        LogEvent("Tutorial", "V1", "Step_" + step);

        DevToDev.Analytics.Tutorial(step);
    }

    public static void AddCurrency(List<ShopTemplateActionsMoney> moneys, string eventPlace)
    {
        // A null or empty list returns before any event is sent.
        if (moneys == null || moneys.Count <= 0)
            return;

        foreach (var money in moneys)
        {
            // Each entry builds its own event name: gold becomes CURRENCY_SOFT_GAINED and sapphire
            // CURRENCY_HARD_GAINED, sent with the entry's amount and the caller's place.
            string eventType = "CURRENCY";

            // Only gold and sapphire are reported; entries in any other currency are skipped.
            if (money.currency == Currency.GOLD)
            {
                eventType += "_SOFT_GAINED";
            }
            else if (money.currency == Currency.SAPPHIRE)
            {
                eventType += "_HARD_GAINED";
            }
            else
                continue;

            DevToDevAnalytics.CustomEvent(eventType,
                new DevToDevParam("count", money.amount),
                new DevToDevParam("place", eventPlace));
        }
    }

    /// <summary>
    /// Array overload with the same rules as the list version, including the skip of an unknown
    /// currency.
    /// </summary>
    public static void AddCurrency(ShopTemplateActionsMoney[] moneys, string eventPlace)
    {
        if (moneys == null || moneys.Length <= 0)
            return;

        foreach (var money in moneys)
        {
            string eventType = "CURRENCY";

            if (money.currency == Currency.GOLD)
            {
                eventType += "_SOFT_GAINED";
            }
            else if (money.currency == Currency.SAPPHIRE)
            {
                eventType += "_HARD_GAINED";
            }
            else
                continue;

            DevToDevAnalytics.CustomEvent(eventType,
                new DevToDevParam("count", money.amount),
                new DevToDevParam("place", eventPlace));
        }
    }

    /// <summary>
    /// Reports gold or sapphire spending under a CURRENCY_..._RECIEVED name; any other currency
    /// returns without an event.
    /// </summary>
    public static void SpendCurrency(Currency currency, int count, string eventPlace, string item = "")
    {
        string eventType = "CURRENCY";

        if (currency == Currency.GOLD)
            eventType += "_SOFT_RECIEVED";
        else if (currency == Currency.SAPPHIRE)
            eventType += "_HARD_RECIEVED";
        else
            return;

        // With the default empty item the item parameter is dropped, so such events carry only
        // count and place.
        if (item != string.Empty)
        {
            DevToDevAnalytics.CustomEvent(eventType,
                new DevToDevParam("item", item),
                new DevToDevParam("count", count),
                new DevToDevParam("place", eventPlace));
        }
        else
            DevToDevAnalytics.CustomEvent(eventType,
                new DevToDevParam("count", count),
                new DevToDevParam("place", eventPlace));
    }
    public static void SelectInapp(string name)
    {
        // LogEvent nests the pack name under Bank then Select, while DevToDev gets the same name
        // as its id parameter.
        LogEvent("Shop and bank", "Bank", "Select", name);

        DevToDevAnalytics.CustomEvent("BANK_PACK_SELECT", new DevToDevParam("id", name));
    }

    public static void BuyInapp(string name)
    {
        LogEvent("Shop and bank", "Bank", "Buy", name);

        DevToDevAnalytics.CustomEvent("BANK_PACK_BUY", new DevToDevParam("id", name));
    }

    public static void ShopExit(ShopItemType place)
    {
        // Gold and sapphire both map to the bank page; ShopItemType values not listed in the
        // switch send only the LogEvent.
        LogEvent("Shop and bank", "Shop_Exit", place.ToString());

		switch (place)
		{
			case ShopItemType.GOLD:
			case ShopItemType.SAPPHIRE:
				DevToDevAnalytics.CustomEvent("BANK_PAGE_EXIT");
				break;
			case ShopItemType.ITEM:
				DevToDevAnalytics.CustomEvent("SHOP_PAGE_EXIT");
				break;
			case ShopItemType.SPECIAL:
				DevToDevAnalytics.CustomEvent("OFFER_PAGE_EXIT");
				break;
		}
    }

    public static void ResourceView(ShopTemplate template)
    {
        // A null template returns with no event. LogEvent takes its id from
        // GetNameNotLocalization, while DevToDev takes it from the template's name field.
        if (template == null)
            return;

        LogEvent("Shop and bank", "Shop", "View", template.GetNameNotLocalization());

        DevToDevAnalytics.CustomEvent("SHOP_PACK_VIEW", new DevToDevParam("id", template.name));
    }

    public static void ResourceSelect(ShopTemplate template)
    {
        if (template == null)
            return;

        LogEvent("Shop and bank", "Shop", "Select", template.GetNameNotLocalization());

        DevToDevAnalytics.CustomEvent("SHOP_PACK_SELECT", new DevToDevParam("id", template.name));
    }

    public static void ResourceBuy(ShopTemplate template, string place)
    {
        if (template == null)
            return;

        // The five-argument LogEvent nests three levels: under the category it sends {Shop: {Buy:
        // {name: place}}}.
        LogEvent("Shop and bank", "Shop", "Buy", template.GetNameNotLocalization(), place);

        DevToDevAnalytics.CustomEvent("SHOP_PACK_BUY", new DevToDevParam("id", template.name));
    }

    public static void SelectOffer(string name)
    {
        LogEvent("Shop and bank", "Offer", "Select", name);

        DevToDevAnalytics.CustomEvent("OFFER_PACK_SELECT", new DevToDevParam("id", name));
    }

    public static void BuyOffer(string name)
    {
        // Unlike SelectOffer, the LogEvent side goes through Purchase, so an offer buy lands in
        // the Purchases category with Offer as its action.
        Purchase("Offer", name);

        DevToDevAnalytics.CustomEvent("OFFER_PACK_BUY", new DevToDevParam("id", name));
    }

    public static void PlayerMove(Vector3 playerPosition)
    {
        int worldID = WorldRooms.instance.PositionCellId(playerPosition);

        // Staying in the same cell sends nothing, so an event fires only on a cell change. For
        // example, fromID 3 and a new cell 5 send from Region_3 to Region_5, and 5 then becomes
        // the new origin.
        if (fromID == -1)
        {
            fromID = worldID;
            return;
        }
        else if (fromID == worldID)
            return;

        DevToDevAnalytics.CustomEvent("WORLD_LOCATION_ENTER", 
            new DevToDevParam("from", SceneIsland.instance.Region + "_" + fromID),
            new DevToDevParam("to", SceneIsland.instance.Region + "_" + worldID));

        fromID = worldID;
    }

    public static void PlayerDie(Vector3 playerPosition, string place)
    {
        // A death is reported with the cell under the player, in the same region_cell form
        // PlayerMove uses, plus the caller's cause; fromID is not touched.
        int worldID = WorldRooms.instance.PositionCellId(playerPosition);

        DevToDevAnalytics.CustomEvent("WORLD_LOCATION_DEATH", 
            new DevToDevParam("in", SceneIsland.instance.Region + "_" + worldID),
            new DevToDevParam("cause", place));
    }

    public static void ShopPageView(ShopItemType shopPage, string place, string type = "")
    {
		// Only bank pages carry the type parameter. A page not in the switch sends no DevToDev
		// event, but the LogEvent after the switch runs in every case.
		string eventName = string.Empty;

		switch (shopPage)
		{
			case ShopItemType.GOLD:
			case ShopItemType.SAPPHIRE:
				eventName = "BANK_PAGE_VIEW";
				DevToDevAnalytics.CustomEvent(eventName,
                    new DevToDevParam("from", place),
                    new DevToDevParam("type", type));
				break;
			case ShopItemType.ITEM:
				eventName = "SHOP_PAGE_VIEW";
				DevToDevAnalytics.CustomEvent(eventName, new DevToDevParam("from", place));
				break;
			case ShopItemType.SPECIAL:
				eventName = "OFFER_PAGE_VIEW";
				DevToDevAnalytics.CustomEvent(eventName, new DevToDevParam("from", place));
				break;
		}

		LogEvent("Shop and bank", place + "_Transition", string.Empty);
    }

    public static void DinoCollected(string name)
    {
        DevToDevAnalytics.CustomEvent("DINO_EGG_COLLECTED", new DevToDevParam("id", name));
    }

    public static void DinoTame(string name)
    {
        LogEvent("Dinosaurs", "Tame", name);

        DevToDevAnalytics.CustomEvent("DINO_TAME", new DevToDevParam("id", name));
    }

    public static void DinoDied(string name)
    {
        LogEvent("Dinosaurs", "Died", name);

        DevToDevAnalytics.CustomEvent("DINO_DIED", new DevToDevParam("id", name));
    }
    public static void DinoResurrect(string name)
    {
        LogEvent("Dinosaurs", "Resurrect", name);

        DevToDevAnalytics.CustomEvent("DINO_RESSURRECTED", new DevToDevParam("id", name));
    }

    public static void AddItem(string name, string place)
    {
        DevToDevAnalytics.CustomEvent("ITEM_COLLECTED", 
            new DevToDevParam("place", place),
            new DevToDevParam("id", name));
    }

    public static void EquipItem(string name)
    {
        DevToDevAnalytics.CustomEvent("ITEM_EQUIPED", new DevToDevParam("id", name));
    }

    public static void BrokeItem(string name)
    {
        DevToDevAnalytics.CustomEvent("ITEM_BROKEN", new DevToDevParam("id", name));
    }

    public static void ThrowItem(string name)
    {
        DevToDevAnalytics.CustomEvent("ITEM_THROWED", new DevToDevParam("id", name));
    }

    public static void CraftOpenPage()
    {
        DevToDevAnalytics.CustomEvent("CRAFT_PAGE_OPEN");
    }

    public static void CraftRecipeViewed(string name)
    {
        DevToDevAnalytics.CustomEvent("CRAFT_RECIPE_VIEWED", new DevToDevParam("id", name));
    }

    public static void CraftRecipeCraft(string name)
    {
        DevToDevAnalytics.CustomEvent("CRAFT_RECIPE_CRAFT", new DevToDevParam("id", name));
    }

    public static void SpinRoulette(Currency currency, int cost, int count)
    {
        // Any currency other than GOLD is reported as a crystal spin.
        string eventName = currency == Currency.GOLD ? "ROULETTE_GOLD_SPIN" : "ROULETTE_CRYSTAL_SPIN";

        // The total is updated before sending, so spins of 1 and then 10 report try 1 and then 11;
        // cost is passed through unchanged.
        RouletteTry += count;

        DevToDevAnalytics.CustomEvent(eventName, 
            new DevToDevParam("cost", cost),
            new DevToDevParam("try", RouletteTry));

        LogEvent("Roulette", eventName, "Spin", count.ToString());
    }

    public static void RouletteAwards(Currency currency, RouletteAwards awards)
    {
        string eventName = currency == Currency.GOLD ? "ROULETTE_GOLD_DROP" : "ROULETTE_CRYSTAL_DROP";

        // Each awarded item and each money entry becomes its own pair of events, with the id
        // joined as name_amount. An item with amount 3 gives name_3, and a sapphire entry of 50
        // gives SAPPHIRE_50.
        foreach (var item in awards.items)
        {
            LogEvent("Roulette Drop", eventName,
                     item.name,
                     item.amount.ToString());

            DevToDevAnalytics.CustomEvent(eventName, new DevToDevParam("id", item.name + "_" + item.amount));
        }

        foreach (var item in awards.moneys)
        {
            LogEvent("Roulette Drop", eventName,
                     item.currency.ToString(),
                     item.amount.ToString());

            DevToDevAnalytics.CustomEvent(eventName, new DevToDevParam("id", item.currency.ToString() + "_" + item.amount));
        }
    }

    public static void NewsViewed()
    {
        DevToDevAnalytics.CustomEvent("NEWS_VIEWED");
    }

    public static void SaveAndExit()
    {
        DevToDevAnalytics.CustomEvent("SAVE_AND_EXIT");
    }

    public static void RateUsViewed()
    {
        DevToDevAnalytics.CustomEvent("RATE_US_PAGE_VIEWED");
    }

    public static void RateUs(int star)
    {
        DevToDevAnalytics.CustomEvent("RATE_US_PAGE_RATED", new DevToDevParam("rate", star));

        // The star value appears twice: in the action text, such as Star 4, and as the label 4.
        LogEvent("Rate Us", "Star " + star, star.ToString());
    }

    public static void RateUsClosed()
    {
        DevToDevAnalytics.CustomEvent("RATE_US_PAGE_CLOSED");
    }

    public static void DailyGift(int day)
    {
        DevToDevAnalytics.CustomEvent("DAILYGIFT_PAGE_GAINED", new DevToDevParam("day", day)); 
    }

    public static void ViewShowAds(string eventCategory, string type)
    {
        DevToDevAnalytics.CustomEvent("ADS_VIEWED",new DevToDevParam("type", type));

        LogEvent("ADS", eventCategory, type);
    }

    public static void RewardShowAds(string type)
    {
        DevToDevAnalytics.CustomEvent("ADS_REWARDED", new DevToDevParam("type", type));
    }

    public static void ErrorAds(string type)
    {
        DevToDevAnalytics.CustomEvent("ADS_ERROR", new DevToDevParam("type", type));
    }

    public static void ServerPaymentResult(NORBENIA.IAP.Validate.PaymentRequest paymentResult, string receipt)
    {
        // The server result goes to DevToDev as text. LogEvent reports serverRequest as the action
        // and the receipt argument as the label.
        DevToDevAnalytics.CustomEvent("PaymentResult", 
            new DevToDevParam("server", paymentResult.paymentResult.ToString()),
            new DevToDevParam("receipt", string.Empty));

        LogEvent("PaymentResult", paymentResult.serverRequest, receipt);
    }

    public static void DtDPurchase(UnityEngine.Purchasing.Product purchasedProduct)
    {
        // Records a store purchase as a DevToDev real payment, using the product's transaction id,
        // its localized price cast to float, its localized title and its ISO currency code.
        DevToDev.Analytics.RealPayment(purchasedProduct.transactionID,
                                       (float)purchasedProduct.metadata.localizedPrice,
                                       purchasedProduct.metadata.localizedTitle,
                                       purchasedProduct.metadata.isoCurrencyCode);
    }

    public static void LaunchApp()
    {
        Balance.noAdsTestAB = false;
    }

    public static void FirstLaunchBegin()
    {
        // One-shot: this runs only while MyGameManager.firstLaunchBegin is true and then clears
        // it, so repeat calls in the same run log nothing.
        if (MyGameManager.firstLaunchBegin == false)
            return;

        MyGameManager.firstLaunchBegin = false;

        LogEvent("Retention", "First_play", "Begin");
    }

    public static void FirstLaunchComplete()
    {
        // Same one-shot rule as FirstLaunchBegin, driven by its own flag.
        if (MyGameManager.firstLaunchComplete == false)
            return;

        MyGameManager.firstLaunchComplete = false;

        LogEvent("Retention", "First_play", "Complete");
    }

    public static void SetDifficult(Difficult diff)
    {
        LogEvent("Game", "Difficult", diff.ToString());
    }

    public static void PlayerEnter(Survival.Save.ABTestVersion abCategory)
    {
        // Any version other than B is logged as A.
        if (abCategory == Survival.Save.ABTestVersion.B)
            LogEvent("Shop and bank", "ABTest", "Player_B_Enter");
        else
            LogEvent("Shop and bank", "ABTest", "Player_A_Enter");
    }

    public static void ViewPage(string type, string page)
    {
        // Type and page are joined with no separator, so Gold and Main give the label GoldMain.
        LogEvent("Shop and bank", "Bank", "View", type + page);
    }

    public static void StartGameOffer()
    {
        LogEvent("Shop and bank", "StartGame_Offer_Transition", string.Empty);
    }

    public static void BtnOfferNoAds()
    {
        LogEvent("Shop and bank", "Bank", string.Empty);
    }

    /// <summary>
    /// Both Purchase overloads route to the three- or four-argument LogEvent under the Purchases
    /// category.
    /// </summary>
    public static void Purchase(string eventCategory, string receipt)
    {
        LogEvent("Purchases", eventCategory, receipt);
    }

    public static void Purchase(string eventCategory, string eventAction, string eventLabel)
    {
        LogEvent("Purchases", eventCategory, eventAction, eventLabel);
    }

    public static void QuestStart(string questName)
    {
        LogEvent("Quest", "Start", questName);
    }

    public static void QuestComplete(string questName)
    {
        LogEvent("Quest", "Complete", questName);
    }

    public static void PurchaseError(string eventCategory, string receipt)
    {
        LogEvent("Purchase Error", eventCategory, receipt);
    }

    public static void ShopAds(string adsCategory, string shopCategory, string itemName)
    {

        // An empty shopCategory selects the shorter LogEvent, so no empty nesting level is
        // reported.
        if (shopCategory == string.Empty)
            LogEvent("Shop and bank", adsCategory, itemName);
        else
            LogEvent("Shop and bank", adsCategory, shopCategory, itemName);
    }

    public static void OfferStatistic(string eventCategory, string eventLabel)
    {
        LogEvent("Offer", eventCategory, eventLabel);
    }

    public static void PushOpen(string name)
    {
        LogEvent("Push", "Open", name);
    }
    #region Old Code

    /// <summary>
    /// Reports one event two ways. AppMetrica gets the category as the event name with a single
    /// entry action→label, for example Tutorial with {V1: Step_3}. Analytics.instance gets flat
    /// parameters in which each value is also its own key.
    /// </summary>
    public static void LogEvent(string eventCategory, string eventAction, string eventLabel)
    {
        MyDebug.Log("LogEvent: " + eventCategory + " " + eventAction + " " + eventLabel);

        Dictionary<string, object> eventParams = new Dictionary<string, object>();
        eventParams.Add(eventAction, eventLabel);

        AppMetrica.Instance.ReportEvent(eventCategory, eventParams);

        NORBENIA.Analytic.Events.CustomEventParams param = new NORBENIA.Analytic.Events.CustomEventParams();
        param.AddParam(eventAction, eventAction);
        param.AddParam(eventLabel, eventLabel);

        NORBENIA.Analytic.Analytics.instance.CustomEvent(eventCategory, param);
    }

    /// <summary>
    /// For AppMetrica this form nests one level deeper: action maps to a dictionary of
    /// label→subLabel. For example, (Shop and bank, Bank, Buy, id) sends {Bank: {Buy: id}}.
    /// </summary>
    public static void LogEvent(string eventCategory, string eventAction, string eventLabel, string eventSubLabel)
    {
        MyDebug.Log("LogEvent: " + eventCategory + " " + eventAction + " " + eventLabel + " " + eventSubLabel);

        Dictionary<string, object> subParams = new Dictionary<string, object>();
        subParams.Add(eventLabel, eventSubLabel);

        Dictionary<string, object> eventParams = new Dictionary<string, object>();
        eventParams.Add(eventAction, subParams);

        AppMetrica.Instance.ReportEvent(eventCategory, eventParams);

        NORBENIA.Analytic.Events.CustomEventParams param = new NORBENIA.Analytic.Events.CustomEventParams();
        param.AddParam(eventAction, eventAction);
        param.AddParam(eventLabel, eventLabel);
        param.AddParam(eventSubLabel, eventSubLabel);

        NORBENIA.Analytic.Analytics.instance.CustomEvent(eventCategory, param);
    }
    /// <summary>
    /// For AppMetrica this form nests twice, action→label→subLabel→lastSubLabel; the flat parameter
    /// set gets all four values as keys.
    /// </summary>
    public static void LogEvent(string eventCategory, string eventAction, string eventLabel, string eventSubLabel, string eventLastSubLabel)
    {
        MyDebug.Log("LogEvent: " + eventCategory + " " + eventAction + " " + eventLabel + " " + eventSubLabel + " " + eventLastSubLabel);

        Dictionary<string, object> subSubParams = new Dictionary<string, object>();
        subSubParams.Add(eventSubLabel, eventLastSubLabel);

        Dictionary<string, object> subParams = new Dictionary<string, object>();
        subParams.Add(eventLabel, subSubParams);

        Dictionary<string, object> eventParams = new Dictionary<string, object>();
        eventParams.Add(eventAction, subParams);

        AppMetrica.Instance.ReportEvent(eventCategory, eventParams);

        NORBENIA.Analytic.Events.CustomEventParams param = new NORBENIA.Analytic.Events.CustomEventParams();
        param.AddParam(eventAction, eventAction);
        param.AddParam(eventLabel, eventLabel);
        param.AddParam(eventSubLabel, eventSubLabel);
        param.AddParam(eventLastSubLabel, eventLastSubLabel);

        NORBENIA.Analytic.Analytics.instance.CustomEvent(eventCategory, param);
    }

    public static void TestEvent()
    {
        LogEvent("TEST", "TEST", "TEST");
    }

    public static void AppsFlyerLogEvent(string eventCategory, string eventAction, string eventLabel)
    {
        Dictionary<string, string> map = new Dictionary<string, string>();
        map.Add("Action", eventAction);
        map.Add("Label", eventLabel);
    }

    public static void AppsFlyerLogEvent(string eventCategory, string eventAction, string eventLabel, string eventSubLabel)
    {
        Dictionary<string, string> map = new Dictionary<string, string>();
        map.Add("Action", eventAction);
        map.Add("Label", eventLabel);
        map.Add("SubLabel", eventSubLabel);
    }

    public static void AppsFlyerLogPurchases(UnityEngine.Purchasing.ProductMetadata product, string content_type, string content_id)
    {
        Dictionary<string, string> purchaseEvent = new Dictionary<string, string>();

        string price = ((float)product.localizedPrice).ToString();

        purchaseEvent.Add("af_revenue", price);
        purchaseEvent.Add("af_content_type", "category_a");
        purchaseEvent.Add("af_content_id", "1234567");
        purchaseEvent.Add("af_currency", product.isoCurrencyCode);
    }
    #endregion
}
