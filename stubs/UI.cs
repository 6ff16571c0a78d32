// Stand-in for Unity's UI and events (UnityEngine.UI, UnityEngine.Events) and for TextMeshPro
// (TMPro): buttons, slider, toggle, texts and dropdown holding their values, and UnityEvent lists.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        public void Invoke()
        {
            foreach (var call in listeners.ToArray())
            {
                call();
            }
        }
    }

    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            listeners.Add(call);
        }

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        /// <summary>Sets a control's value and, when it changes, invokes the event, as Unity's controls do.</summary>
        internal void Change(ref T0 current, T0 value)
        {
            if (!EqualityComparer<T0>.Default.Equals(current, value))
            {
                current = value;
                Invoke(value);
            }
        }

        public void Invoke(T0 arg0)
        {
            foreach (var call in listeners.ToArray())
            {
                call(arg0);
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Slider : MonoBehaviour
    {
        private float current;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        public float value
        {
            get => current;
            // The value is not clamped here, unlike Unity's Slider, which keeps it between
            // minValue and maxValue (0 and 1 by default).
            set => onValueChanged.Change(ref current, value);
        }
    }

    public class Toggle : MonoBehaviour
    {
        private bool current;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        public bool isOn
        {
            get => current;
            set => onValueChanged.Change(ref current, value);
        }
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.MonoBehaviour
    {
        public string text = "";
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TMP_Dropdown : UnityEngine.MonoBehaviour
    {
        /// <summary>
        /// This is a plain field with no onValueChanged event, unlike TMP_Dropdown, whose value
        /// setter raises that event when the value changes.
        /// </summary>
        public int value;
    }
}
