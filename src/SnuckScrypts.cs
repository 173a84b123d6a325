/*
 * Plain singleton, not a MonoBehaviour, that wraps the external Android reward app. It checks
 * installation and launches the app through Android's PackageManager and Intents via Unity's Java
 * bridge. Its two coroutines call a local HTTP service to read and spend a bonus balance. Callers
 * must run these coroutines with StartCoroutine on a MonoBehaviour and receive the result through
 * a float callback, where -1 means failure. A network error also starts the app through
 * LaunchSnuckMinimized, and each reply is parsed into the shared MySnuckData field.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Networking;

public class SnuckScrypts
{ // class taken from SNUCK demo сlasses were changed slightly
  // to take into account the client's ID. 
  // I also put functions not in MonoBehaviour
  // as a static object

    const string REWARD_MINNER_PACKAGE_ID = "com.unicorn.rewardminer";
    const string REWARD_MINNER_ACTIVITY_ID = "com.unicorn.rewardminer.MainActivity";
    const string ACTION_READ_REWARD = "com.unicorn.rewardminer.READ_REWARD";

    private SnuckData MySnuckData;

    // Singleton
    private static SnuckScrypts _instance;
    /// <summary>
    /// Created with new on first access and reused afterwards.
    /// </summary>
    public static SnuckScrypts instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new SnuckScrypts();
            }
            return _instance;
        }
    }


    // ======================
    //
    //  Publuc methods
    //
    // ======================


    public bool IsAppInstalled()
    {
        // Asks PackageManager for the app's launch intent; a null intent and a Java exception both
        // give false.
        AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity");

        AndroidJavaObject pm = currentActivity.Call<AndroidJavaObject>("getPackageManager");
        AndroidJavaObject i = null;
        try
        {
            i = pm.Call<AndroidJavaObject>("getLaunchIntentForPackage", REWARD_MINNER_PACKAGE_ID);
        }
        catch (System.Exception ex)
        {
            Debug.Log(ex);
            return false;
        }

        return (i != null);
    }

    public bool LaunchSnuck()
    {   // если у клиента установлен SNUCK запускается приложение SNUCK
        AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity");

        AndroidJavaObject pm = currentActivity.Call<AndroidJavaObject>("getPackageManager");

        AndroidJavaObject i = null;
        try
        {
            i = pm.Call<AndroidJavaObject>("getLaunchIntentForPackage", REWARD_MINNER_PACKAGE_ID);
            currentActivity.Call("startActivity", i);
        }
        catch (System.Exception ex)
        {
            Debug.Log(ex);
            return false;
        }
        // True only when startActivity completed without an exception and the launch intent was
        // non-null.
        return (i != null);
    }

    public bool LaunchSnuckMinimized()
    {
        AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity");

        AndroidJavaObject pm = currentActivity.Call<AndroidJavaObject>("getPackageManager");
        AndroidJavaObject i = null;
        try
        {
            // Builds an explicit Intent with the reward-reading action aimed at the app's main
            // activity and starts it for a result with a fixed request code. It returns true
            // unless a Java call throws, because no installation check is made.
            i = new AndroidJavaObject("android.content.Intent");
            i.Call<AndroidJavaObject>("setAction", ACTION_READ_REWARD);
            i.Call<AndroidJavaObject>("setClassName", REWARD_MINNER_PACKAGE_ID, REWARD_MINNER_ACTIVITY_ID);
            currentActivity.Call("startActivityForResult", i, 61002);
        }
        catch (System.Exception ex)
        {
            Debug.Log(ex);
            return false;
        }
        return true;
    }

    //////////////////////////////////////////////////////    
    //
    //  WEB интерфейс -  считывание и списывание баланса 
    //
    /////////////////////////////////////////////////////    
    public IEnumerator CheckSnuckBalance(string guid, string bonus_id, string package_id, System.Action<float> callback)
    {   //проверка баланса guid - ID клиента
        // Parameters are concatenated without URL encoding, so they must not contain characters
        // such as & or spaces.
        string wwwrequest = "http://localhost:4526/api/balance?bonus_id=" + bonus_id + "&package_id=" + package_id + "&guid=" + guid;
        UnityWebRequest www = UnityWebRequest.Get(wwwrequest);
        yield return www.Send();
        // Only connection failures take this branch; a reply with an HTTP error status goes on to
        // JSON parsing.
        if (www.isNetworkError)
        {
            LaunchSnuckMinimized();
            callback(-1);        // если SNUCK не установлен или выключен
        }
        else
        {
            Debug.Log(www.downloadHandler.text);
            MySnuckData = JsonUtility.FromJson<SnuckData>(www.downloadHandler.text);
            // A non-empty error field yields -1; otherwise the callback gets the parsed balance,
            // so a reply with balance 25 and no error gives 25.
            callback(string.IsNullOrEmpty(MySnuckData.error) ? MySnuckData.balance : -1);
        }

    }

    public IEnumerator ConsumeSnuckBalance(string guid, string bonus_id, string package_id, float amount, System.Action<float> callback)
    {   // списывает amount единиц баланса возвращает amount>0 если успех или <0 если сбой
        string wwwrequest = "http://localhost:4526/api/consume?bonus_id=" + bonus_id + "&package_id=" + package_id + "&guid=" + guid + "&amount=" + amount;
        UnityWebRequest www = UnityWebRequest.Get(wwwrequest);
        yield return www.Send();
        if (www.isNetworkError)
        {
            LaunchSnuckMinimized();
            callback(-1);     // если SNUCK не установлен или выключен
        }
        else
        {
            Debug.Log(www.downloadHandler.text);
            MySnuckData = JsonUtility.FromJson<SnuckData>(www.downloadHandler.text);
            // Consuming takes two requests: the first reply must have no error and must carry a
            // key. Only the second request, which validates that key, returns the amount actually
            // consumed.
            if (!string.IsNullOrEmpty(MySnuckData.error))
            {
                Debug.Log(MySnuckData.error);
                callback(-1);
            }
            else if (!string.IsNullOrEmpty(MySnuckData.key))
            {
                Debug.Log("Consume  " + MySnuckData.consume);
                // аутенификация выполняется через отдельный лишенный данных канал https:
                wwwrequest = "https://central.getsnuck.com:6969/?type=request&cmd=consume_validate&key=" + MySnuckData.key;
                www = UnityWebRequest.Get(wwwrequest);
                yield return www.Send();
                float consume = 0;
                // The validation response body must be a bare number; anything unparsable becomes
                // -1, while a parsed 0 passes through as no reward.
                if (!float.TryParse(www.downloadHandler.text, out consume))
                {
                    consume = -1;
                }
                callback(consume);
            }
            else
            {
                callback(-1);
            }
        }
    }

    /// <summary>
    /// JsonUtility fills only fields whose names match JSON keys, so absent keys leave the strings
    /// null and the floats 0.
    /// </summary>
    [System.Serializable]
    public class SnuckData                  // Класс данных от SNUCK
    {
        public string error;
        public string key;                  //Аутентификационный ключ для отправки должен быть одноразовым                  
        public float balance;                 //баланс
        public float consume;                 //сумма списания
    }

}
