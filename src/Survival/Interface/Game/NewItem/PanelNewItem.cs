/*
 * Pops up short notices for item count changes, item deletions and currency changes by listening
 * to the three events while enabled. Each event takes a free slot from a pool of template copies
 * and fills it. The slot's Show adds itself to showingItem and subtracts itself when its animation
 * ends. At most MAX_ITEM notices show at once and further events are dropped, though a balance
 * change still plays the purchase sound.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Survival.Interface.Game.NewItem
{
    public class PanelNewItem : MonoBehaviour
    {
        /// <summary>
        /// Cap on notices shown at once; each listener checks showingItem against it before taking
        /// a slot.
        /// </summary>
        const byte MAX_ITEM = 3;

        public GameObject template;

        /// <summary>
        /// Layout values read by PanelNewItemSlotTemplate: END_POS is the Y where each notice's
        /// slide ends, and CELL_HEIGHT is the step between notices.
        /// </summary>
        public const float END_POS = -28f;
        public const float CELL_HEIGHT = 30f;
        public const float CELL_WIDTH = 60f;

        public byte showingItem = 0;

        private List<PanelNewItemSlotTemplate> pullList = new List<PanelNewItemSlotTemplate>();

        private void OnEnable()
        {
            Events.instance.AddListener<EventUpdateBalance>(UpdateBalanceListener);
            Events.instance.AddListener<EventItemUpdateCount>(ActionItemUpdateCount);
            Events.instance.AddListener<EventItemDelete>(ActionItemDelete);
        }

        private void OnDisable()
        {
            Events.instance.RemoveListener<EventUpdateBalance>(UpdateBalanceListener);
            Events.instance.RemoveListener<EventItemUpdateCount>(ActionItemUpdateCount);
            Events.instance.RemoveListener<EventItemDelete>(ActionItemDelete);
        }

        private void ActionItemUpdateCount(EventItemUpdateCount arg)
        {
            if (showingItem >= MAX_ITEM)
                return;
            var panelNewItemSlotTemplate = GetTemplate();
            panelNewItemSlotTemplate.SetUpdateCount(arg.item, arg.delta);
        }

        private void ActionItemDelete(EventItemDelete arg)
        {
            if (showingItem >= MAX_ITEM)
                return;

            var panelNewItemSlotTemplate = GetTemplate();
            panelNewItemSlotTemplate.SetDelete(arg.item);
        }

        private void UpdateBalanceListener(EventUpdateBalance arg)
        {
            PlayerSound.BuyItem();

            if (showingItem >= MAX_ITEM)
                return;
            var panelNewItemSlotTemplate = GetTemplate();
            panelNewItemSlotTemplate.SetCurrency(arg.currency, arg.delta);
        }

        PanelNewItemSlotTemplate GetTemplate()
        {
            // An inactive pooled slot is free to reuse. Otherwise a new copy of template is made
            // with the same parent and scale and added to the pool.
            foreach (var item in pullList)
            {
                if (!item.gameObject.activeSelf)
                    return item;
            }
            var newGmeObj = Instantiate(template.gameObject);
            newGmeObj.transform.SetParent(template.transform.parent);
            newGmeObj.transform.localScale = template.transform.localScale;
            var component = newGmeObj.GetComponent<PanelNewItemSlotTemplate>();
            pullList.Add(component);
            return component;
        }
    }
}
