// Stand-in for Space Graphics Toolkit's SgtRotate: spins the object once per Period about its up axis, or keeps it facing LookAtTarget.
using UnityEngine;

public class SgtRotate : MonoBehaviour
{
    /// <summary>Seconds per turn about the local up axis; 0 stands still.</summary>
    public float Period;
    /// <summary>When set, the object faces this instead of spinning.</summary>
    public Transform LookAtTarget;

    /// <summary>Sets the object's local rotation from Euler angles in degrees.</summary>
    public void SetInitialRotation(Vector3 eulerAngles)
    {
        transform.localRotation = Quaternion.Euler(eulerAngles);
    }

    protected virtual void Update()
    {
        if (LookAtTarget != null)
        {
            transform.LookAt(LookAtTarget);
        }
        else if (Period != 0)
        {
            transform.Rotate(0f, 360f / Period * Time.deltaTime, 0f);
        }
    }
}
