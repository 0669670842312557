// Stand-in for Odin's SerializedMonoBehaviour: a MonoBehaviour whose extra serialization (dictionaries...) the inspector would fill.
using UnityEngine;

namespace Sirenix.OdinInspector
{
    public class SerializedMonoBehaviour : MonoBehaviour
    {
    }
}
