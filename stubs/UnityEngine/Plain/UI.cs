// Stand-in for Unity's uGUI bits (UnityEngine.UI Text and Outline, CanvasGroup) and immediate-mode GUILayout: they hold what is set; nothing is drawn; the runner presses GUILayout buttons.
namespace UnityEngine
{
    /// <summary>Fades and locks a group of UI elements: holds alpha (kept within 0..1) and interactable.</summary>
    public class CanvasGroup : Behaviour
    {
        private float _alpha = 1f;

        public float alpha
        {
            get { return _alpha; }
            set { _alpha = Mathf.Clamp01(value); }
        }

        public bool interactable { get; set; } = true;
    }

    /// <summary>Immediate-mode layout, drawn from OnGUI. Nothing is drawn; a button is pressed when the runner names it.</summary>
    public static class GUILayout
    {
        /// <summary>The label of the button the runner presses while it is set, else null.</summary>
        public static string pressed;

        public static void Label(string text)
        {
        }

        public static bool Button(string text)
        {
            return text == pressed;
        }

        public static void BeginHorizontal(string style)
        {
        }

        public static void EndHorizontal()
        {
        }

        public static void EndVertical()
        {
        }

        public static void BeginArea(Rect screenRect)
        {
        }

        public static void EndArea()
        {
        }
    }
}

namespace UnityEngine.UI
{
    /// <summary>A uGUI text: holds its text and colour.</summary>
    public class Text : Behaviour
    {
        public string text { get; set; } = "";

        public Color color { get; set; } = Color.white;
    }

    /// <summary>A uGUI outline effect: holds its colour.</summary>
    public class Outline : Behaviour
    {
        public Color effectColor { get; set; } = Color.black;
    }
}
