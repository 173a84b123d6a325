using System;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Survival.Interface.Game.Pet
{
    /// <summary>
    /// The time left until a dead pet revives by itself; when the pet is alive again the pet list
    /// and the tame panel are refreshed.
    /// </summary>
    public class PanelPetResTimerPanel : MonoBehaviour
    {
        public PanelPet panelPet;
        public Text txtTime;
        [Inject] private PetTimerChecker _petTimerChecker;
        private NPCTemplate npc;

        public void Show(NPCTemplate npc)
        {
            this.npc = npc;
            gameObject.SetActive(true);
            UpdateTime();
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void DeleteTimer()
        {
            if (npc != null)
            {
                _petTimerChecker.DeleteTimer(npc.name);
            }
        }

        private void Update()
        {
            if (npc != null && !MyPlayer.instance.petCollection.isDie(npc.name))
            {
                Hide();
                panelPet.UpdateChild();
                return;
            }
            UpdateTime();
        }

        private void UpdateTime()
        {
            // Whole seconds, counted up: 299.4 s left shows 00:05:00.
            TimeSpan left = TimeSpan.FromSeconds(Math.Max(0, Math.Ceiling(_petTimerChecker.LeftTime(npc).TotalSeconds)));
            txtTime.text = string.Format("{0:00}:{1:00}:{2:00}", (int)left.TotalHours, left.Minutes, left.Seconds);
        }
    }
}
