/*
 * Shop window that turns the external reward app's balance into in-game gold. Each time it is
 * enabled, it checks whether the app is installed. If it is not, only the download button shows.
 * If it is, the panel shows the get-gold button and starts a SnuckScrypts coroutine to fetch the
 * balance, which BalanceReceived stores in _balance. GetGold then either asks to consume that
 * whole balance or launches the app when there is nothing to spend. ConsumeDone grants the
 * consumed amount as gold and refreshes the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelShopSnuck : MonoBehaviour
{   // окно магазина из демо SNUCK
    public Image imgCoin;
    public Text textCount;
    public GameObject BtnDownloadSnuck;
    public GameObject BtnGetGold;
    private int _balance = 0;
    private string _package_id = "com.tordarix.Jurassic.Survival.Island.ARK2";
    private string _guid = "YOUR_SNUCK_CLIENT_GUID";
    private string _bonus_id = "6";

    void OnEnable()
    {
        UpdatePanel();
    }
    private void UpdatePanel()
    {
        if (!SnuckScrypts.instance.IsAppInstalled())
        {
            NeedDownloadSnuck();
        }
        else
        {
            CheckGold();
        }
    }
    private void NeedDownloadSnuck()
    {   //SKUCK не установлен 
        BtnGetGold.SetActive(false);
        BtnDownloadSnuck.SetActive(true);
        textCount.text = "SNUCK";
    }
    private void CheckGold()
    {   // SNUCK установлен, проверка монет
        BtnGetGold.SetActive(true);
        BtnDownloadSnuck.SetActive(false);
        // Shows the previously stored _balance until the asynchronous check replies.
        textCount.text = Localization.GetText("#SkuckBalance") + " " + _balance;
        StartCoroutine(SnuckScrypts.instance.CheckSnuckBalance(_guid, _bonus_id, _package_id, BalanceReceived));
    }
    private void BalanceReceived(float balance)
    {   // balance = -1 проверка неудачна, если > -1 то просто в награду
        // A failed check gives -1, so _balance becomes -1, and GetGold then launches the app
        // instead of consuming.
        _balance = (int)balance;
        textCount.text = Localization.GetText("#SkuckBalance") + " " + _balance;
    }

    public void GetGold()
    {
        if (_balance > 0)
        {
            StartCoroutine(SnuckScrypts.instance.ConsumeSnuckBalance(_guid, _bonus_id, _package_id, _balance, ConsumeDone));
        }
        else
        {   // запускаем SNUCK
            SnuckScrypts.instance.LaunchSnuck();
        }
    }
    void ConsumeDone(float amount)
    {   // amount = -1 попытка списания неудачна, если > -1 то вознагрждение получено
        // amount = 0 вознаграждения нет, попробуйте позже
        if (amount <= 0)
        {
            UpdatePanel();
            return;
        }
        ShopTemplateActionsMoney[] mAction = new ShopTemplateActionsMoney[1];
        mAction[0] = new ShopTemplateActionsMoney("GOLD", Currency.GOLD, (int)amount, false);
        Survival.Interface.Game.Offer.RewardPanel.Instance.Show(null, mAction, null, Currency.GOLD, new Survival.Incendent.ActionEntityWhereFromShop());
        MyAnalytics.AddCurrency(mAction, "SNUCK");
        UpdatePanel();
    }

}
