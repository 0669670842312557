/*
 * Moves a hopper toward a chosen point by repeated hops under its own gravity force. Start adds a
 * ConstantForce and collects every GameObject named Beacon. Each Update then checks whether the
 * camera follows this hopper, tests grounding with a short downward raycast, rewrites the gravity
 * force toward Planet, and rates signal strength from the nearest beacon. SetTarget accepts a
 * point only within beacon reach and switches to Move, which arms an ascent timer. MovementManager
 * then pushes up for that time, steers while airborne, and on landing either hops again or goes
 * Idle.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BrilaRia
{
public class Hopper_Spring : MonoBehaviour
{
    #region Vehicle Variables
    protected enum State { Default, Idle, Move, Analysis, Base };
    protected State mVehicleState;
    protected ConstantForce mConstantForce;
    protected float mEnergy = 0;
    protected float mGravity = 1.622f;

    protected Vector3 mTarget = Vector3.zero;

    /// <summary>
    /// Seconds of upward thrust left in the current hop; -1 means no ascent is pending.
    /// </summary>
    private float mAscentTimer = -1;
    /// <summary>
    /// Local-up force used during the ascent, while mSteerForce is the largest horizontal force
    /// used while airborne.
    /// </summary>
    private float mAscendForce = 210f;
    private float mSteerForce = 15f;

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

    #region Debug
    void OnGUI()
    {
        if (this.Active)
        {
            GUILayout.Label(
                "grounded = " + this.mGrounded +
                " relative force" + this.mConstantForce.relativeForce +
                "\n State " + this.mVehicleState +
                " Communication: " + CommunicationStrength
                );
        }
    }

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
    }

    #region Movement
    private void MovementManager()
    {
        if (mAscentTimer >= 0)
        {
            GetComponent<Rigidbody>().isKinematic = false;
            mConstantForce.relativeForce = new Vector3(0, mAscendForce, 0);
            // Returning here skips steering until the timer drops below zero.
            mAscentTimer -= Time.deltaTime;
            return;
        }

        Vector3 xTarget = mTarget;
        // Flattened to the hopper's height, so direction and distance are horizontal only.
        xTarget.y = transform.position.y;
        Vector3 xDirection = (xTarget - transform.position).normalized;
        float xDistance = CalculateDistanceToTarget();

        if (mGrounded)
        {
            // Zeroing velocity and making the body kinematic holds it still; the ascent branch
            // makes it dynamic again.
            StopConstantForce(true);
            if (xDistance > 10)
            {
                // With more than 10 units still to go, this arms another hop of 5 * 1.622 = 8.11
                // seconds.
                mAscentTimer = 5 * mGravity;
            }
            else
            {
                ChangeVehicleState(State.Idle);
                mAscentTimer = -1;
            }
        }
        else
        {
            float xParabolParameter = 30.5f;

            // Steering fades near the target: at 15.25 units the factor is 0.5, giving 7.5 of
            // horizontal force, and at 30.5 units or more it is the full 15.
            float xDistanceFactor = Mathf.Clamp(xDistance / xParabolParameter, 0, 1);
            mConstantForce.relativeForce = new Vector3(0, 5, 0);
            // GravitationalForce ran earlier this frame; its y is kept here and its x and z are
            // replaced by steering.
            mConstantForce.force = new Vector3(xDirection.x * mSteerForce * xDistanceFactor, mConstantForce.force.y, xDirection.z * mSteerForce * xDistanceFactor);
        }
    }
    #endregion

    #region State Machine
    protected virtual void ChangeVehicleState(State pState)
    {
        // Arms the ascent only on entering Move, so retargeting mid-hop does not restart the
        // climb.
        if (pState != mVehicleState && pState == State.Move && mAscentTimer < 0)
        {
            mAscentTimer = 5 * mGravity;
        }
        mVehicleState = pState;
    }

    /// <summary>
    /// On point methods trigger the movements of the hopper
    /// It will first check if it has enough communication strength to accept the target the active hopper has
    /// </summary>
    /// <param name="pPoint"></param>
    public virtual void SetTarget(Vector3 pPoint)
    {
        // A strength of -1 or 1 means a beacon lies within 100 units; -2 rejects the target.
        if (CommunicationStrength >= -1 && mVehicleState != State.Analysis)
        {
            if (mVehicleState == State.Idle || mVehicleState == State.Move)
            {
                // Clears the upward push but keeps the body's current velocity.
                StopConstantForce(false);
                ClearTarget();
                ChangeVehicleState(State.Move);
                mTarget = pPoint;
            }
        }
    }
    #endregion

    #region Movement Methods
    protected void ClearTarget()
    {
        mTarget = Vector3.zero;
    }

    private void GravitationalForce()
    {
        Vector3 xDirection = Vector3.down;
        if (Planet != null)
        {
            xDirection = (Planet.transform.position - gameObject.transform.position).normalized;
        }

        // Multiplying by mass makes the pull a constant acceleration whatever the body's mass.
        GetComponent<ConstantForce>().force = xDirection * mGravity * GetComponent<Rigidbody>().mass;
    }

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
    #endregion

    #region Calculation Methods
    protected float SignedAngleToSteerAngle(float pSignedAngle)
    {
        float angle = pSignedAngle;
        if (angle < 0f)
        {
            // Maps a signed angle to 0–360: -90 becomes 270, and positive angles are unchanged.
            angle = 180f + (180f + angle);
        }
        return angle;
    }

    protected float SignedAngle(Vector3 a, Vector3 b)
    {
        float angle = Vector3.Angle(a, b);
        // The sign of the cross product's y makes b to the right of a positive when seen from
        // above: with a forward and b right, the result is +90. Parallel vectors get a sign of 1.
        return angle * Mathf.Sign(Vector3.Cross(a, b).y);
    }

    protected float CalculateDistanceToTarget()
    {
        // Writes the current height into mTarget itself, so the stored target loses its original
        // height.
        mTarget.y = transform.position.y;
        float lDistance = (mTarget - transform.position).magnitude;
        return lDistance;
    }
    #endregion

    #region Communication Strength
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

        // A nearest beacon under 85 units gives 1, 85 to 100 units gives -1, and 100 or more, or
        // no beacons at all, gives -2.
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

    bool BoxGrounded(BoxCollider pBoxCollider)
    {
        Ray lRay = new Ray(transform.position, Vector3.down);
        Debug.DrawRay(lRay.origin, lRay.direction, Color.red);
        // Grounded when something lies within 1 unit below the collider's transform; the debug ray
        // drawn above starts at the hopper's own position.
        return Physics.Raycast(pBoxCollider.transform.position, Vector3.down, 1.0f);
    }

    protected bool CheckIfVehicleIsGrounded()
    {
        WheelCollider[] wheelColliders = GetComponentsInChildren<WheelCollider>();

        // Check if its a box collider
        Hopper_Spring xHopperCollider = this;
        if (xHopperCollider != null)
        {
            // Grounding is taken from the first BoxCollider on this object or its children; if
            // there is none, indexing the empty array throws.
            BoxCollider[] boxColliders = GetComponentsInChildren<BoxCollider>();
            return BoxGrounded(boxColliders[0]);
        }
        else
        {
            int wheelsGrounded = 0;

            // If no wheel collider could be found return as grounded
            if (wheelColliders.Length < 1)
            {
                return true;
            }

            // See how many wheel colliders are grounded
            foreach (WheelCollider wheelCollider in wheelColliders)
            {
                if (wheelCollider.isGrounded)
                    wheelsGrounded++;
            }

            // If its only one wheel collider i.e. a basketball a ball
            if (wheelColliders.Length == 1)
            {
                if (wheelsGrounded == 0)
                    return false;
                else
                    return true;
            }
            // Check if more wheels are grounded than not
            else if (wheelsGrounded >= Mathf.CeilToInt(wheelColliders.Length / 2))
            {
                return true;
            }
        }
        return false;
    }
    #endregion
}
}
