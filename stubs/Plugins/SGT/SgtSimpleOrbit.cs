// Stand-in for Space Graphics Toolkit's SgtSimpleOrbit: holds the orbit settings and, while enabled, places the object on that orbit round Center.
using UnityEngine;

/// <summary>
/// Each Update puts the object on an ellipse round Center (the world origin without one):
/// semi-axis Radius along the tilted x axis, Radius * (1 - Oblateness) along the tilted z axis,
/// tilted by Inclination degrees about the x axis (or the z axis), at the angle StartingAngle
/// (radians) plus one full turn per Period seconds of enabled time. This is the same curve the
/// game draws as the orbit line (SolarSystemMenuController.RedrawOrbitLines).
/// </summary>
public class SgtSimpleOrbit : MonoBehaviour
{
    /// <summary>The axis the orbit plane is tilted about.</summary>
    public enum InclinePlaneEnum
    {
        X,
        Z
    }

    public Transform Center;
    public float Radius;
    public float Oblateness;
    /// <summary>Tilt of the orbit plane in degrees.</summary>
    public float Inclination;
    public InclinePlaneEnum InclinePlane;
    /// <summary>Seconds per turn, 10 unless set, so an orbit the game leaves unset goes round; 0 keeps the object at StartingAngle.</summary>
    public float Period = 10f;
    /// <summary>Angle on the orbit at the start, in radians.</summary>
    public float StartingAngle;
    public bool IsMoon;
    /// <summary>Whether the orbit line is drawn (nothing is drawn here); once set, the orbit holds its line's LineRenderer.</summary>
    public bool OrbitalLine
    {
        get { return _OrbitalLine; }
        set
        {
            _OrbitalLine = value;
            if (value && GetComponent<LineRenderer>() == null)
            {
                gameObject.AddComponent<LineRenderer>();
            }
        }
    }

    public Material OrbitalLineMaterial;

    private bool _OrbitalLine;
    private float _ElapsedTime;

    protected virtual void Update()
    {
        _ElapsedTime += Time.deltaTime;

        float lAngle = StartingAngle;
        if (Period != 0)
        {
            lAngle += 2f * Mathf.PI * _ElapsedTime / Period;
        }

        Quaternion lTilt = InclinePlane == InclinePlaneEnum.X
            ? Quaternion.AngleAxis(Inclination, Vector3.right)
            : Quaternion.AngleAxis(Inclination, Vector3.forward);
        Vector3 lCenter = Center == null ? Vector3.zero : Center.position;

        transform.position = lCenter
            + (lTilt * Vector3.right) * (Radius * Mathf.Sin(lAngle))
            + (lTilt * Vector3.forward) * (Radius * (1f - Oblateness) * Mathf.Cos(lAngle));
    }
}
