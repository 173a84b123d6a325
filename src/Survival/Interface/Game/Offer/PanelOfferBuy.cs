using UnityEngine;

namespace Survival.Interface.Game.Offer
{
    /// <summary>
    /// The window of the selected offer; it closes once that offer is bought.
    /// </summary>
    public class PanelOfferBuy : MonoBehaviour
    {
        public static PanelOfferBuy Instance;

        public GameObject panel;

        void Awake()
        {
            Instance = this;
        }

        public void UpdateBuyOffer()
        {
            OfferChecker.Instance.SelectedOffer.Value = null;
            panel.SetActive(false);
        }
    }
}
