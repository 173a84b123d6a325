using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game
{
    /// <summary>
    /// Base of the item slots: an icon, a count or a durability bar, an equipped mark and the
    /// toggle that selects the slot (its onValueChanged calls the slot's BtnClick).
    /// </summary>
    public class SlotTemplate : MonoBehaviour
    {
        public Image imgIcon;
        public Toggle _thisToogle;
        public Text textCount;
        public Slider sliderDurability;
        public GameObject imgEqiped;

        public void SetSprite(Sprite sprite)
        {
            imgIcon.sprite = sprite;
            imgIcon.enabled = true;
        }

        /// <summary>
        /// A count replaces the durability bar.
        /// </summary>
        public void SetCount(int count)
        {
            textCount.text = count.ToString();
            textCount.gameObject.SetActive(true);
            sliderDurability.gameObject.SetActive(false);
        }

        public void SetCount(bool value)
        {
            textCount.gameObject.SetActive(value);
        }

        /// <summary>
        /// The bar shows current of max (0 when max is 0) and replaces the count.
        /// </summary>
        public void SetDurability(int current, int max)
        {
            sliderDurability.value = max > 0 ? (float)current / max : 0f;
            sliderDurability.gameObject.SetActive(true);
            textCount.gameObject.SetActive(false);
        }

        public void SetIsEqiped(bool value)
        {
            imgEqiped.SetActive(value);
        }

        public void SetToogleInteractable(bool value)
        {
            _thisToogle.interactable = value;
        }

        public void SetToogleIsOn(bool value)
        {
            _thisToogle.isOn = value;
        }

        public virtual void Show()
        {
            gameObject.SetActive(true);
        }

        public virtual void Hide()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Empties the slot: no icon, count, bar or equipped mark.
        /// </summary>
        public virtual void HideIcon()
        {
            imgIcon.sprite = null;
            imgIcon.enabled = false;
            SetCount(false);
            sliderDurability.gameObject.SetActive(false);
            SetIsEqiped(false);
        }
    }
}
