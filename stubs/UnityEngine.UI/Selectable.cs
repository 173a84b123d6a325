// Stand-in for Unity UI's Selectable controls: Button, Toggle with ToggleGroup, Slider and InputField, firing their events on change.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Toggle : Selectable
    {
        [SerializeField] bool m_IsOn;
        public ToggleGroup group;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        // A group counts only while it and this toggle are active and enabled, as in Unity.
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value)
                    return;
                var g = group != null && group.live && live ? group : null;
                // When the group refuses to switch off its last toggle, this returns without
                // firing onValueChanged, unlike Unity, which keeps the toggle on and invokes
                // onValueChanged with true.
                if (!value && g != null && !g.allowSwitchOff && !g.AnyOtherOn(this))
                    return;
                m_IsOn = value;
                if (value && g != null)
                    foreach (var b in Engine.behaviours.ToArray())
                        if (b is Toggle t && t != this && t.group == g && t.live && t.m_IsOn)
                            t.isOn = false;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class ToggleGroup : MonoBehaviour
    {
        public bool allowSwitchOff;

        internal bool AnyOtherOn(Toggle toggle)
        {
            foreach (var b in Engine.behaviours)
                if (b is Toggle t && t != toggle && t.group == this && t.live && t.isOn)
                    return true;
            return false;
        }
    }

    public class Slider : Selectable
    {
        /// <summary>
        /// Changing minValue or maxValue does not re-clamp the current value here, unlike Unity,
        /// whose setters do.
        /// </summary>
        public float minValue, maxValue = 1f;
        [SerializeField] float m_Value;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        public float value
        {
            get { return m_Value; }
            set
            {
                value = Mathf.Clamp(value, minValue, maxValue);
                if (m_Value == value)
                    return;
                m_Value = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class InputField : Selectable
    {
        [SerializeField] string m_Text = "";
        public UnityEvent<string> onValueChanged = new UnityEvent<string>();
        public UnityEvent<string> onEndEdit = new UnityEvent<string>();

        public string text
        {
            get { return m_Text; }
            set
            {
                value = value ?? "";
                if (m_Text == value)
                    return;
                m_Text = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}
