// Stand-in for Space Graphics Toolkit's bodies (SGT_Planet, SGT_GasGiant, SGT_Star, SGT_Ring, SGT_AsteroidRing): plain settings that hold what is set.
using UnityEngine;

public class SGT_Planet : MonoBehaviour
{
    public float SurfaceRadius;
    public float AtmosphereHeight;
    public SGT_SurfaceTexture SurfaceTextureDay = new SGT_SurfaceTexture();
    public SGT_SurfaceTexture SurfaceTextureNormal = new SGT_SurfaceTexture();
}

public class SGT_GasGiant : MonoBehaviour
{
    public float AtmosphereRadius;
}

public class SGT_Star : MonoBehaviour
{
    /// <summary>The camera the star is drawn for.</summary>
    public Camera StarObserver;
    public SGT_SurfaceTexture SurfaceTexture = new SGT_SurfaceTexture();
}

public class SGT_Ring : MonoBehaviour
{
    public float RingRadius;
}

public class SGT_AsteroidRing : MonoBehaviour
{
    /// <summary>How asteroids spread across the ring's width.</summary>
    public enum Distribution
    {
        Bates2
    }

    public float RingRadius;
    public float RingWidth;
    public float RingHeight;
    public Distribution RingDistribution;
    public int RingAsteroidCount;
    public float AsteroidRadiusMin;
    public float AsteroidRadiusMax;
    /// <summary>Degrees per second at the inner and outer edge.</summary>
    public float OrbitRateInner;
    public float OrbitRateOuter;
}
