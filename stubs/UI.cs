// Stands in for the Unity engine: the UI components and TextMesh Pro texts that the game's menus and HUD use.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public class UnityEvent<T0>
    {
        System.Action<T0> listeners;
        public void AddListener(System.Action<T0> call) => listeners += call;
        public void Invoke(T0 arg) => listeners?.Invoke(arg);
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = Color.white;
        public Sprite sprite;
    }

    public class Slider : Behaviour
    {
        /// <summary>
        /// Changing these limits does not re-clamp the current value, unlike Unity.
        /// </summary>
        public float minValue = 0, maxValue = 1;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();
        float current;
        public float value
        {
            get => current;
            set
            {
                float clamped = Mathf.Clamp(value, minValue, maxValue);
                if (clamped != current) { current = clamped; onValueChanged.Invoke(current); }
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public enum InputButton { Left, Right, Middle }
        public InputButton button;
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }
}

namespace TMPro
{
    public class TMP_Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
        public float fontSize = 36;
        public void SetText(string sourceText) { text = sourceText; }
    }

    public class TextMeshProUGUI : TMP_Text { }
    public class TextMeshPro : TMP_Text { }

    public class TMP_Dropdown : Behaviour
    {
        public class OptionData
        {
            public string text;
        }

        public List<OptionData> options = new List<OptionData>();
        public UnityEvent<int> onValueChanged = new UnityEvent<int>();
        int current;
        /// <summary>
        /// Any index is kept, even one outside the options, where TextMesh Pro's dropdown clamps it
        /// to the option range.
        /// </summary>
        public int value { get => current; set { if (value != current) { current = value; onValueChanged.Invoke(value); } } }

        public void ClearOptions() => options.Clear();
        public void AddOptions(List<string> newOptions) => options.AddRange(newOptions.Select(o => new OptionData { text = o }));
        public void RefreshShownValue() { } //Shown by the host's screen
    }
}
