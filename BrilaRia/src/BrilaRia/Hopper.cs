using UnityEngine;
using System;
using System.Collections.Generic;

namespace BrilaRia
{
public class Hopper : MonoBehaviour
{
    #region Vehicle Variables
    protected enum State { Default, Idle, Move, Analysis, Base };
    protected State mVehicleState;
    protected ConstantForce mConstantForce;
    /// <summary>
    /// This is lunar surface gravity in m/s².
    /// </summary>
    protected float mGravity = 1.622f;

    protected float mEnergy = 0;

    protected Vector3 _Destination = Vector3.zero;

    protected bool mGrounded;

    public GameObject Planet;
    [HideInInspector]
    public bool Active = false;
    #endregion

    #region Communication
    private float mCommunicationBeaconReach = 100f;
    private List<Transform> mCommunicationBeacons = new List<Transform>();
    public int CommunicationStrength = 1;
    #endregion

    #region Parabolic Motion Variables
    public Material LineRendererMatial;
    DateTime mLastRefreshTime;
    Vector3[] mTrajectoryLine;
    float mVelocity = 50f;
    float mRadius = 1f;
    int mCounter = 0;
    #endregion



    void Start()
    {
        mConstantForce = gameObject.AddComponent<ConstantForce>();
        ChangeVehicleState(State.Idle);

        foreach (GameObject beacon in FindObjectsOfType<GameObject>())
        {
            if (beacon.name == "Beacon")
            {
                mCommunicationBeacons.Add(beacon.transform);
            }
        }
    }

    #region State Machine

    private void ChangeVehicleState(State pState)
    {
        mVehicleState = pState;
    }

    #endregion



    void Update()
    {
        // The hopper the camera follows is the active one.
        Active = Camera.main.GetComponent<CameraController>().Target == transform;
        mGrounded = CheckIfVehicleIsGrounded();

        GravitationalForce();

        CommunicationStrength = CheckCommunicationStrength();

        if (mVehicleState == State.Move)
        {
            MovementManager();
        }
        // The trajectory preview is rebuilt every frame only while this hopper is active, grounded
        // and not already jumping.
        if (Active && GetComponent<Hopper>() != null && mVehicleState != State.Move && mGrounded)
        {
            // Get line renderer component
            LineRenderer lLineRenderer = GetComponent<LineRenderer>() == null ? gameObject.AddComponent<LineRenderer>() : GetComponent<LineRenderer>();
            lLineRenderer.material = LineRendererMatial;
            lLineRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            lLineRenderer.receiveShadows = false;
			
            // Amount of points which will create a half ellipse
            lLineRenderer.positionCount = 65;

            // Create a ray based on the mouse position
            Ray lRay = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit lHit;
            // Only layer 8 is hit; if the ray misses, lHit.point is zero and the arc aims at the
            // world origin.
            LayerMask lLayerMask = 1 << 8;
            Physics.Raycast(lRay, out lHit, Mathf.Infinity, lLayerMask);

            // Get the target destination from were the raycast hit
            Vector3 lTargetDestination = lHit.point;

            // Calculate the distance between the hopper and its target destination
            float lDistance = Vector3.Distance(transform.position, lTargetDestination);

            float lCenter = lDistance / 2;
            // The radius is twice the half distance, so the arc's peak height equals the full jump
            // distance; for example a 20 m jump rises to 20 m.
            float lRadius = lCenter/ 0.5f;

            // Get half way rotation
            Quaternion lRotation = Quaternion.LookRotation(transform.position - lTargetDestination);
            // Get half way position
            Vector3 lCenterPosition = transform.position - lRotation * Vector3.forward * lCenter;

            // Amount of points counters per rotations
            float lSizeOfSegments = Mathf.PI / 64;

            mTrajectoryLine = new Vector3[65];
            mCounter = 0;

            // Calculate the arc points for the half ellipse
            for (int i = 0; i < 65; i++)
            {
                float lEdgeOfSegments = i * lSizeOfSegments;

                lLineRenderer.SetPosition(i, lCenterPosition +
                    lRotation * Quaternion.AngleAxis(90, Vector3.forward) * new Vector3(Mathf.Sin(lEdgeOfSegments) * lRadius, 0, Mathf.Cos(lEdgeOfSegments) * lCenter));

                mTrajectoryLine[i] = lCenterPosition +
                    lRotation * Quaternion.AngleAxis(90, Vector3.forward) * new Vector3(Mathf.Sin(lEdgeOfSegments) * lRadius, 0, Mathf.Cos(lEdgeOfSegments) * lCenter);
            }
        }
    }

    #region Gravitational Force
    private void GravitationalForce()
    {
        Vector3 lDirection = Vector3.down;
        if (Planet != null)
        {
            lDirection = (Planet.transform.position - gameObject.transform.position).normalized;
        }

        // Scaling by mass gives a constant acceleration; it is recomputed every frame
        // and overwrites any force set elsewhere.
        GetComponent<ConstantForce>().force = lDirection * mGravity * GetComponent<Rigidbody>().mass;
    }
    #endregion

    #region Communication Strength
    /// <summary>
    /// Check the distance to the nearest beacon in the level
    /// and return the communication strength based on it
    /// </summary>
    private int CheckCommunicationStrength()
    {
        float lMinimum = float.PositiveInfinity;

        // Calculate the range
        foreach (Transform beacon in mCommunicationBeacons)
        {
            float lkm = (beacon.position - transform.position).magnitude;
            if (lkm < lMinimum)
            {
                lMinimum = lkm;
            }
        }

        // Values: 1 when within 85% of the reach, -1 in the outer 15% band (85 to 100 units), and
        // -2 when out of range or when there are no beacons.
        if (lMinimum < mCommunicationBeaconReach)
        {
            if (lMinimum > mCommunicationBeaconReach * 0.85f)
            {
                return -1;
            }
            else
            {
                return 1;
            }
        }
        else
        {
            return -2;
        }
    }
    #endregion

    #region Grounding Methods

    protected bool CheckIfVehicleIsGrounded()
    {
        WheelCollider[] lWheelColliders = GetComponentsInChildren<WheelCollider>();

        // Check if its a box collider
        Hopper lHopperObject = this;
        // "this" is never null here, so the box-collider raycast always decides, and the
        // wheel-collider branch below never runs.
        if (lHopperObject != null)
        {
            BoxCollider[] lBoxColliders = GetComponentsInChildren<BoxCollider>();
            // This throws if the object has no BoxCollider in its children.
            return BoxGrounded(lBoxColliders[0]);
        }
        else
        {
            int lwheelsGrounded = 0;

            // If no wheel collider could be found return as grounded
            if (lWheelColliders.Length < 1)
            {
                return true;
            }

            // See how many wheel colliders are grounded
            foreach (WheelCollider lWheelCollider in lWheelColliders)
            {
                if (lWheelCollider.isGrounded)
                    lwheelsGrounded++;
            }

            // If its only one wheel collider i.e. a basketball a ball
            if (lWheelColliders.Length == 1)
            {
                if (lwheelsGrounded == 0)
                    return false;
                else
                    return true;
            }
            // Check if more wheels are grounded than not
            else if (lwheelsGrounded >= Mathf.CeilToInt(lWheelColliders.Length / 2))
            {
                return true;
            }
        }
        return false;
    }

    bool BoxGrounded(BoxCollider pBoxCollider)
    {
        Ray lRay = new Ray(transform.position, Vector3.down);
        Debug.DrawRay(lRay.origin, lRay.direction, Color.red);
        return Physics.Raycast(pBoxCollider.transform.position, Vector3.down, 1f);
    }

    #endregion

    #region Movement

    float CalculateDistanceToTarget()
    {
        // The destination's height is overwritten with the hopper's own, so only the horizontal
        // distance counts.
        _Destination.y = transform.position.y;
        float lDistance = (_Destination - transform.position).magnitude;
        return lDistance;
    }

    /// <summary>
    /// Resets the target position of the vehicle
    /// </summary>
    protected void ClearTarget()
    {
        _Destination = Vector3.zero;
    }

    /// <summary>
    /// Sets the force being applied to the vehicle to 0
    /// </summary>
    /// <param name="pResetRigidbody"></param>
    protected void StopConstantForce(bool pResetRigidbody)
    {
        mConstantForce.relativeForce = Vector3.zero;
        mConstantForce.torque = Vector3.zero;
        mConstantForce.relativeTorque = Vector3.zero;

        if (pResetRigidbody)
        {
            GetComponent<Rigidbody>().velocity = Vector3.zero;
            GetComponent<Rigidbody>().isKinematic = true;
        }
    }

    /// <summary>
    /// On point methods trigger the movements of the hopper
    /// It will first check if it has enough communication strength to accept the target the active hopper has
    /// </summary>
    /// <param name="pPoint"></param>
    public void SetTarget(Vector3 pPoint)
    {
        // Targets are refused only when there is no signal (-2) or while analysing; weak signal
        // (-1) is still accepted.
        if (CommunicationStrength >= -1 && mVehicleState != State.Analysis)
        {
            if (mVehicleState == State.Idle || mVehicleState == State.Move)
            {
                StopConstantForce(false);
                ClearTarget();
                ChangeVehicleState(State.Move);
                _Destination = pPoint;
            }
        }
        // This runs even when the target was refused, using whatever destination was already set.
        mRadius = CalculateDistanceToTarget() / 2;
    }

    /// <summary>
    /// Calculates parabolic motion velocity from ballistic velocity equation
    /// </summary>
    /// <param name="pTarget">trajectory target</param>
    /// <param name="pAngle">angle of velocity relative to target point</param>
    public Vector3 BallisticVel(Vector3 pTarget, float pAngle)
    {
        Vector3 lTarget = pTarget - transform.position;
        float lTargetY = lTarget.y;
        lTarget.y = 0;
        float lTargetDistance = lTarget.magnitude;
        float lAngleRadian = pAngle * Mathf.Deg2Rad;

        lTarget.y = lTargetDistance * Mathf.Tan(lAngleRadian);
        // The height difference is folded into an equivalent flat range before applying the range
        // formula v = √(d·g / sin 2θ).
        lTargetDistance += lTargetY / Mathf.Tan(lAngleRadian);
        float lVelocity = Mathf.Sqrt(lTargetDistance * Physics.gravity.magnitude / Mathf.Sin(2 * lAngleRadian));
        return lVelocity * lTarget.normalized;

    }

    protected void MovementManager()
    {
        // It moves forward one trajectory point every 100 ms and stops at the last point, the
        // far end of the arc.
        if (DateTime.Now - mLastRefreshTime >= new TimeSpan(0, 0, 0, 0, 100) && mCounter < mTrajectoryLine.Length - 1)
        {
            mLastRefreshTime = DateTime.Now;
            mCounter++;
        }

        // Lerping by deltaTime covers only a fraction of the remaining distance each frame, so the
        // hopper eases toward each point.
        transform.position = Vector3.Lerp(transform.position, mTrajectoryLine[mCounter], Time.deltaTime);

        if (mCounter >= mTrajectoryLine.Length - 1 && mGrounded)
        {
            ChangeVehicleState(State.Idle);
        }
    }

    #endregion

    void OnGUI()
    {
        if (this.Active)
        {
            GUILayout.Label(
                "Grounded: " + this.mGrounded + "\n" +
                "Force: " + mConstantForce.force + "\n" +
                "Relative force: " + mConstantForce.relativeForce + "\n" +
                "State: " + mVehicleState +
                "  Comm: " + CommunicationStrength
                );
        }
    }
}
}
