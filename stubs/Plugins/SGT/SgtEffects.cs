// Stand-in for Space Graphics Toolkit's starfields and prominence (SgtEllipticalStarfield, SgtNebulaStarfield, SgtProminence): plain settings that hold what is set.
using UnityEngine;

public class SgtEllipticalStarfield : MonoBehaviour
{
    public float Radius;
    public float Brightness = 1f;
}

public class SgtNebulaStarfield : MonoBehaviour
{
    public float Brightness = 1f;
}

public class SgtProminence : MonoBehaviour
{
    public int PlaneCount;
}
