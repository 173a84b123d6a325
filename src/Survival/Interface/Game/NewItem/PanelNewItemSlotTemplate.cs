/*
 * Shows a single notice. Each of the three Set methods picks the icon and either a count or the
 * delete mark, then Show places the notice and slides it to PanelNewItem.END_POS. The notice
 * deactivates itself when the slide ends, which frees it for PanelNewItem's pool and lowers the
 * shared showingItem count.
 */
using DG.Tweening;
using UnityEngine;

namespace Survival.Interface.Game.NewItem
{
    public class PanelNewItemSlotTemplate : SlotTemplate
    {
        const float DELAY_TIME = 0.2f;
        const float ONE_POS_SPEED = 0.35f;

        public PanelNewItem panelNewItem;
        public GameObject imgDelete;

        RectTransform _rect;

        public void SetUpdateCount(PlayerItemsTemplate item, int delta)
        {
            if (item == null || item.itemInfo == null)
            {
                return;
            }
            SetSprite(item.itemInfo.GetIcon());
            SetCount(delta);
            imgDelete.SetActive(false);

            Show();
        }

        public void SetDelete(PlayerItemsTemplate item)
        {
            if (item == null || item.itemInfo == null)
            {
                return;
            }
            SetSprite(item.itemInfo.GetIcon());
            SetCount(false);
            imgDelete.SetActive(true);

            Show();
        }

        public void SetCurrency(Currency currency, int delta)
        {
            SetSprite(MyLoad.GetIcon(currency));
            // The currency delta is shown with its sign flipped.
            SetCount(-delta);
            imgDelete.SetActive(false);

            Show();
        }

        public override void Show()
        {
            panelNewItem.showingItem++;
            // After this, the notice is child 0, so GetChild(1) below is the sibling that was
            // first before it.
            transform.SetAsFirstSibling();
            gameObject.SetActive(true);
            // With more than two children, the notice starts one CELL_HEIGHT below that sibling.
            // Otherwise it starts at END_POS minus 2 × CELL_HEIGHT × showingItem; for example,
            // with showingItem 1 that is -28 - 60 = -88.
            if (panelNewItem.transform.childCount > 2)
            {
                float y = panelNewItem.transform.GetChild(1).GetComponent<RectTransform>().anchoredPosition.y;
                _rect.anchoredPosition = new Vector2(30f, y - PanelNewItem.CELL_HEIGHT);
            }
            else
                _rect.anchoredPosition = new Vector2(30f, PanelNewItem.END_POS - PanelNewItem.CELL_HEIGHT * panelNewItem.showingItem * 2);

            var sequence = DOTween.Sequence();
            sequence.AppendInterval(DELAY_TIME);
            // After a 0.2 s wait it slides to END_POS, taking 0.35 s per sibling other than
            // itself; with 3 children the slide lasts 0.7 s.
            sequence.Append(_rect.DOAnchorPosY(PanelNewItem.END_POS, (transform.parent.childCount - 1) * ONE_POS_SPEED)).OnComplete(() =>
            {
                gameObject.SetActive(false);
                panelNewItem.showingItem--;
            });
        }

        void Awake()
        {
            // Show uses _rect, so it must be cached before the first notice appears.
            _rect = GetComponent<RectTransform>();
        }

        void HideInvoke()
        {
        }

        public override void Hide()
        {
        }
    }
}
