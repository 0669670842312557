// Stand-in for NGUI's UIButtonOffset: switched on and off by the scripts; nothing moves here.
using UnityEngine;

public class UIButtonOffset : MonoBehaviour
{
}
