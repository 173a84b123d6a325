using UnityEngine;

namespace Survival.Interface.RewardedChest
{
    /// <summary>
    /// A parachute chest drops some time into each game; the player opens it by watching the
    /// "Parachute" rewarded video and gets its gold.
    /// </summary>
    public class RewardedVideoChecker : MonoBehaviour
    {
        public static RewardedVideoChecker Instance;

        public GameObject chest;
        public float chestDelay = 300f;
        public int chestGold = 100;

        void Awake()
        {
            Instance = this;
        }

        public void StartChestTimer()
        {
            chest.SetActive(false);
            CancelInvoke("DropChest");
            Invoke("DropChest", chestDelay);
        }

        void DropChest()
        {
            chest.SetActive(true);
        }

        public void VideoHasShown()
        {
            Balance.Add(Currency.GOLD, chestGold);
            StartChestTimer();
        }
    }
}
