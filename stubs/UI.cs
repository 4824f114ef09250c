// Stands in for the Unity engine: the UI components and TextMesh Pro texts that the game's menus and HUD use.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = Color.white;
        public Sprite sprite;
    }

    public class Slider : Behaviour
    {
        public float minValue = 0, maxValue = 1;
        float current;
        public float value { get => current; set => current = Mathf.Clamp(value, minValue, maxValue); }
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
        public int value;

        public void ClearOptions() => options.Clear();
        public void AddOptions(List<string> newOptions) => options.AddRange(newOptions.Select(o => new OptionData { text = o }));
        public void RefreshShownValue() { } //Shown by the host's screen
    }
}
