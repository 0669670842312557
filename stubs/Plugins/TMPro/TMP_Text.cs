// Stand-in for TextMesh Pro's text (TMPro.TMP_Text): LoadingMenuController imports TMPro but names none of its types; the text holds what is set.
using UnityEngine;

namespace TMPro
{
    public class TMP_Text : MonoBehaviour
    {
        public string text;
    }
}
