// Stand-in for NGUI's UIAnchor: a plain component here (the scripts only use one to host coroutines).
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
}
