/*
 * Test screen for SnuckScrypts. UI buttons call MyButtonPressed with an id: 0 shows whether the
 * app is installed, 1 fetches the balance, and 2 consumes the amount typed in MyInputField. 3
 * launches the app normally, or through LaunchSnuckMinimized when MyToggle is on, and any other id
 * does nothing. Coroutine results arrive in BalanceReceived and ConsumeDone, which print them to
 * MyText.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class TestButtons : MonoBehaviour
{
    //WEB
    public Text MyText;
    public Toggle MyToggle;
    public InputField MyInputField;

    //дата и guid могут отличатся
    private string _package_id = "com.tordarix.Jurassic.Survival.Island.ARK2";

    private string _guid = "YOUR_SNUCK_CLIENT_GUID";
    private string _bonus_id = "6";


    void BalanceReceived(float balance)
    {   // колбэк по проверке баланса
        MyText.text = "Balance: " + balance;
    }
    void ConsumeDone(float amount)
    {   // колбэк по окончанию списания
        MyText.text = "Consume available: " + amount;
    }

    //кнопки
    public void MyButtonPressed(int buttonid)
    {
        SnuckScrypts snckController = SnuckScrypts.instance;
        if (buttonid == 0)
        {
            MyText.text = "Snuck Installed: " + snckController.IsAppInstalled();
        }
        if (buttonid == 1)
        {
            StartCoroutine(snckController.CheckSnuckBalance(_guid, _bonus_id, _package_id, BalanceReceived));
        }
        if (buttonid == 2)
        {   // списание
            float consume = 0;
            // Unparsable input falls back to 0, which is still sent as the amount to consume.
            if (!float.TryParse(MyInputField.text, out consume))
            {
                consume = 0;
            }
            StartCoroutine(snckController.ConsumeSnuckBalance(_guid, _bonus_id, _package_id, consume, ConsumeDone));
        }
        if (buttonid == 3)
        {   // запуск снака
            if (MyToggle.isOn)
            {   // с опцией свернуть
                snckController.LaunchSnuckMinimized();
            }
            else
            {
                snckController.LaunchSnuck();
            }
        }
    }
}
