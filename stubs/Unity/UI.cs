// Stand-in for the Unity engine: the UI components (UnityEngine.UI) and the namespaces that the game
// scripts only import (UnityEngine.SceneManagement, DOTween's DG.Tweening). This is not the real
// engine: nothing is drawn, the components only keep the state the scripts set and read.
using UnityEngine;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        string current = "";

        /// <summary>As in Unity, a null text is kept as an empty one.</summary>
        public string text { get => current; set => current = value ?? ""; }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1f;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable { }

    public class InputField : Selectable
    {
        public string text { get; set; } = "";
    }

    public class Slider : Selectable
    {
        float current;

        public float minValue { get; set; }
        public float maxValue { get; set; } = 1f;
        public float value { get => current; set => current = Mathf.Clamp(value, minValue, maxValue); }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>The scripts only import this namespace; nothing of SceneManager is called.</summary>
    public static class SceneManager { }
}

namespace DG.Tweening
{
    /// <summary>The scripts only import DOTween's namespace; this placeholder keeps it defined.</summary>
    internal static class DOTweenPlaceholder { }
}
