/*
 * Shows the load panel; hiding it also calls HideSlot on every slot, which clears each slot's
 * loaded save data.
 */
using UnityEngine;

namespace Survival.Interface.Menu
{
    public class PanelLoad : MonoBehaviour
    {
        public PanelMenuSlot[] slots;

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
            foreach (var currentSlot in slots)
            {
                currentSlot.HideSlot();
            }
        }
    }
}
