/*
 * Drives a wheeled rover across a surface that has its own gravity, and runs a timed ground
 * analysis that can add collected compounds to an inventory. Each frame Update pulls the body
 * toward Planet and decides whether the vehicle is grounded. In the Move state it then steers and
 * pushes toward _Target; in the Analysis state it advances a progress value and updates the
 * element menu labels. SetTarget, StopVehicle, StartAnalysis and the OnGUI buttons switch
 * mVehicleState, and they share the one ConstantForce and Rigidbody. Start must run first, because
 * it finds the Rigidbody, adds the ConstantForce and allocates the inventory.
 */
using Sirenix.OdinInspector;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BrilaRia
{
    public class Rover : MonoBehaviour
    {
        #region Public enums

        public enum VehicleState
        {
            Idle,
            Move,
            Analysis,
            Base
        }

        #endregion

        #region private variables

        /// <summary>
        /// SetTarget only acts in Idle or Move, so both Analysis and Base block new targets.
        /// </summary>
        private VehicleState mVehicleState = VehicleState.Idle;
        private Rigidbody mRigidbody;
        private ConstantForce mConstantForce;
        /// <summary>
        /// Filled in Start: a wheel counts as steering when its name contains "Steer", while every
        /// wheel goes into the full list used for the grounded test.
        /// </summary>
        private List<WheelCollider> mWheelColliderSteer = new List<WheelCollider>();
        private List<WheelCollider> mWheelColliderAll = new List<WheelCollider>();
        private Vector3 _Target = Vector3.zero;
        /// <summary>
        /// The y part of relativeForce while driving, which presses the rover along its own down
        /// axis on top of the world gravity force.
        /// </summary>
        private float mLocalGravity = -40;
        /// <summary>
        /// Scaled by the rover's mass each frame in GravitationalForce.
        /// </summary>
        private float mGravity = 1.622f;
        private bool mGrounded = true;
        /// <summary>
        /// Percentage of completion of the analysis.
        /// </summary>
        private float mAnalysisPercent;
        /// <summary>
        /// Mass per compound, indexed by casting the index to Compound, in the same kg units as
        /// mInventorySpaceMax.
        /// </summary>
        private float[] mInventory;
        /// <summary>
        /// Space in percentages which compound is inside the target, must be 100.
        /// </summary>
        private float[] mCompounds;
        /// <summary>
        /// The finished analysis, "compound;percent%|" per compound.
        /// </summary>
        private string mAnalysisText;
        private float mEnergy;
        #endregion


        #region public variables

        /// <summary>
        /// Velocity of the rover.
        /// </summary>
        public float Velocity = 200;
        /// <summary>
        /// Maximum steering angle of the wheels.
        /// </summary>
        public float MaxSteerAngle = 45;
        /// <summary>
        /// Arrival radius: MovementManager stops once the target is closer than this.
        /// </summary>
        public float Size = 1.5f;
        public bool Active = true;
        [HideInInspector]
        public GameObject Planet;
		/// <summary>
		/// Seconds for the analysis to run from 0 to 1, so 2.0 adds 0.5 progress per second.
		/// </summary>
		private float mAnalysisTimeMax = 2.0f;
		private float mInventorySpaceMax = 100.0f;

        /// <summary>
        /// Frequency of the compounds for output.
        /// </summary>
        private float[] mCompoundFrequency = new float[] { .8f, .2f, 0 };
        public int CommunicationStrength = 1;

        /// <summary>
        /// Must be assigned before ReturnToBase is called.
        /// </summary>
        public Transform ActiveBase;

        #endregion

        #region properties
        public bool Grounded
        {
            get {
                return this.mGrounded;
            }
        }
        #endregion
        #region Public functions

        /// <summary>
        /// The force is cleared without resetting the body, so the rover keeps its momentum, and
        /// making it dynamic lets the new forces act.
        /// </summary>
        public void SetTarget(Vector3 pPoint)
        {
            if (mVehicleState != VehicleState.Analysis)
            {
                if (mVehicleState == VehicleState.Idle || mVehicleState == VehicleState.Move)
                {
                    StopConstantForce(false);
                    ChangeVehicleState(VehicleState.Move);

                    _Target = pPoint;
                    mRigidbody.isKinematic = false;
                }
            }
        }

        /// <summary>
        /// Goes through SetTarget, so it is ignored during analysis and leaves the state as Move,
        /// not Base.
        /// </summary>
        public void ReturnToBase()
        {
            SetTarget(ActiveBase.position);
        }

        /// <summary>
        /// Sets Idle from any state, Analysis included, and freezes the body with zero velocity.
        /// </summary>
        public void StopVehicle()
        {
            ChangeVehicleState(VehicleState.Idle);
            StopConstantForce(true);

            _Target = Vector3.zero;
        }

        public void ChangeVehicleState(VehicleState pState)
        {
            mVehicleState = pState;
        }

        /// <summary>
        /// The bracket colour tags are markup for the UI labels; this needs Start to have run,
        /// since it reads mConstantForce.
        /// </summary>
        public string DebugInformation()
        {
            string lText = string.Empty;
            lText = "[00FF00]Grounded[-]: " + this.mGrounded + "\n";
            lText += "[00FF00]Relative Force[-]: " + this.mConstantForce.relativeForce + "\n";
            lText += "[00FF00]Force[-]: " + this.mConstantForce.force + "\n";
            lText += "[00FF00]State[-]: " + mVehicleState + "\n[00FF00]Communication Strength[-]: " + this.CheckCommunicationStrength();
            return lText;
        }
        #endregion

        #region MonoBehaviour
        // Use this for initialization
        void Start()
        {
            ChangeVehicleState(VehicleState.Idle);
            mRigidbody = GetComponentInChildren<Rigidbody>();
            mConstantForce = this.gameObject.AddComponent<ConstantForce>();

            WheelCollider[] lColls = GetComponentsInChildren<WheelCollider>();

            foreach (WheelCollider lCol in lColls)
            {
                mWheelColliderAll.Add(lCol);

                if (lCol.name.Contains("Steer"))
                {
                    mWheelColliderSteer.Add(lCol);
                }
            }

            // A rover whose name contains "Collector" gets its centre of mass moved 1.5 below and
            // 1.5 behind its origin.
            if (this.name.Contains("Collector"))
            {
                mRigidbody.centerOfMass = new Vector3(0, -1.5f, -1.5f);
            }

            mInventory = new float[Enum.GetValues(typeof(Compound)).Length];
        }

        // Update is called once per frame
        void Update()
        {
            // Gravity is applied in every state, because StopConstantForce never clears the world
            // force it sets.
            GravitationalForce();
            mGrounded = CheckIfVehicleIsGrounded();

            if (mVehicleState == VehicleState.Move)
            {
                MovementManager();
            }

            // An airborne dynamic body loses its drive force, so analysis only advances while
            // grounded or kinematic.
            if (!mRigidbody.isKinematic && !mGrounded)
            {
                StopConstantForce(false);
            }
            else
            {
                if (mVehicleState == VehicleState.Analysis)
                {
                    TargetAnalysis();
                    if (mAnalysisPercent < 1.0f)
                    {
                        // The grid is cleared only while the title does not yet say "Analyzing",
                        // which is the first frame of a new analysis.
                        if (!MenuController.ElementMenu.transform.Find("AnalysisPopUp/AnalysisResultsTitle").GetComponent<UILabel>().text.Contains("Analyzing"))
                        {
                            MenuController.ElementMenu.GetComponent<ElementMenuController>().ClearGrid();
                        }
                        // Shows the raw fraction, e.g. "Analyzing: 0.5" one second in.
                        MenuController.ElementMenu.transform.Find("AnalysisPopUp/AnalysisResultsTitle").GetComponent<UILabel>().text = "Analyzing: " + mAnalysisPercent;
                    }

                    // Once complete, the text is rebuilt and shown every frame until StopAnalysis
                    // leaves the state; {40.3, 12.1, 47.6} becomes
                    // "name;40.3%|name;12.1%|name;47.6%" after the trailing bar is trimmed.
                    if (mAnalysisPercent >= 1.0f)
                    {
                        MenuController.ElementMenu.transform.Find("AnalysisPopUp/AnalysisResultsTitle").GetComponent<UILabel>().text = "Analysis";
                        mAnalysisText = string.Empty;
                        for (int i = 0; i < mCompounds.Length; i++)
                        {
                            mAnalysisText += ((Compound)i) + ";" + mCompounds[i] + "%|";
                        }
						MenuController.ElementMenu.GetComponent<ElementMenuController>().DisplayAnalysis(mAnalysisText.TrimEnd('|'), true);
                    }
                }
            }
        }
        #endregion
        #region private functions
        private void MovementManager()
        {
            // lAngle is unsigned (0 to 180); the sign of the cross product's y makes lAngle2
            // positive when the target lies to the rover's right.
            float lAngle = Vector3.Angle(this.transform.forward, _Target - this.transform.position);
            float lAngle2 = lAngle * Mathf.Sign(Vector3.Cross(this.transform.forward, _Target - this.transform.position).y);
            // A target more than 90 degrees off drives the rover in reverse.
            int lDirection = (lAngle2 > -90 && lAngle2 < 90) ? 1 : -1;
            if (lAngle2 > MaxSteerAngle)
            {
                lAngle2 = MaxSteerAngle;
            }
            if (lAngle2 < -MaxSteerAngle)
            {
                lAngle2 = -MaxSteerAngle;
            }
            // Yaw torque is half the clamped angle: a target 60 degrees right with MaxSteerAngle
            // 45 gives 22.5.
            mConstantForce.relativeTorque = new Vector3(0, lAngle2 / 2, 0);
            foreach (WheelCollider lCol in mWheelColliderSteer)
            {
                // Wheels are only steered when the target is more than one unit to the side and
                // not within a degree of square abeam; otherwise they keep their previous angle.
                if (Mathf.Abs(Vector3.Cross(this.transform.forward, _Target - this.transform.position).y) > 1)
                {
                    if (lAngle > 91 || lAngle < 89)
                    {
                        // When reversing the angle is negated, so a target 120 degrees right gives
                        // a steer angle of -45.
                        lCol.steerAngle = (lDirection == 1) ? lAngle2 : -lAngle2;
                    }
                }
            }
            float lDist = Vector3.Distance(_Target, this.transform.position);
            // Full force from 7.5 units away or more, then linear: at 3 units the factor is 0.4,
            // giving 80 with Velocity 200.
            float lVelocity = Mathf.Clamp(lDist / 7.5f, 0, 1);
            mConstantForce.relativeForce = new Vector3(0, mLocalGravity, lVelocity * this.Velocity * lDirection);
            if (lDist < this.Size)
            {
                ChangeVehicleState(VehicleState.Idle);
                StopConstantForce(true);
                _Target = Vector3.zero;
            }

        }

        private void GravitationalForce()
        {
            Vector3 lGravity = Vector3.down;
            if (Planet != null)
            {
                // Points from the rover to the planet's centre; without a Planet, world down is
                // used.
                lGravity = (Planet.transform.position - this.gameObject.transform.position).normalized;
            }
            // Scaling by mass gives a constant acceleration of 1.622 along lGravity.
            this.GetComponent<ConstantForce>().force = lGravity * mGravity * mRigidbody.mass;

        }

        private void StopConstantForce(bool pResetRigidbody)
        {
            // The world force holding gravity is left untouched; only the drive force and the
            // turning torques are cleared.
            mConstantForce.relativeForce = Vector3.zero;
            mConstantForce.torque = Vector3.zero;
            mConstantForce.relativeTorque = Vector3.zero;

            if (pResetRigidbody && !mRigidbody.isKinematic)
            {
                // Velocity is zeroed before the body turns kinematic, so it starts from rest when
                // it is made dynamic again.
                mRigidbody.velocity = Vector3.zero;
                mRigidbody.isKinematic = true;
            }
        }

        /// <summary>
        /// Returns the communication strength.
        /// </summary>
        /// <returns>The communication strength.</returns>
        private int CheckCommunicationStrength()
        {
            // Returns the constant 1 whatever the field holds.
            return 1;
        }

        private bool CheckIfVehicleIsGrounded()
        {
            int lColliderIsGrounded = 0;
            for (int i = 0; i < mWheelColliderAll.Count; i++)
            {
                if (mWheelColliderAll[i].isGrounded)
                {
                    lColliderIsGrounded++;
                }
            }
            // No wheels counts as grounded, and a single wheel decides alone.
            if (mWheelColliderAll.Count < 1)
            {
                return true;
            }
            else if (mWheelColliderAll.Count == 1)
            {
                if (lColliderIsGrounded == 0)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else if (lColliderIsGrounded >= Mathf.CeilToInt(mWheelColliderAll.Count / 2))
            {
                return true;
            }
            else
            {
                return false;
            }

        }

        /// <summary>
        /// Both buttons call StopAnalysis, which leaves Analysis, so the panel disappears on the
        /// next frame.
        /// </summary>
        private void OnGUI()
        {
            if (mVehicleState == VehicleState.Analysis && mAnalysisPercent >= 1.0f)
            {
                GUILayout.Label(mAnalysisText);
                GUILayout.BeginHorizontal("box");
                if (GUILayout.Button("Collect"))
                {
                    StopAnalysis(true);
                }
                if (GUILayout.Button("Don't collect"))
                {
                    StopAnalysis(false);
                }
                GUILayout.EndHorizontal();
            }
        }
        #endregion


        #region Analysis
        public void StartAnalysis()
        {
            // Called from Idle, Move or Base alike, it stops the rover and ends any movement.
            if (mVehicleState != VehicleState.Analysis)
            {
                ChangeVehicleState(VehicleState.Analysis);
                StopConstantForce(true);
                mAnalysisPercent = 0f;
                int lLength = Enum.GetValues(typeof(Compound)).Length;
                mCompounds = new float[lLength];
                float lTmp = 0;
                //Calculation of the felt distribution
                for (int i = 0; i < lLength; i++)
                {
                    // Each share is a random fraction of its frequency as a percentage with one
                    // decimal: 0.5 × 0.8 gives 40.0 and 0.605 × 0.2 gives 12.1, and the last
                    // compound then takes 100 - 52.1 = 47.9.
                    mCompounds[i] = Mathf.RoundToInt(UnityEngine.Random.Range(0.0f, 1.0f) * mCompoundFrequency[i] * 1000) / 10.0f;
                    if (i == lLength - 1)
                    {
                        mCompounds[i] = 100.0f - lTmp;
                    }
                    lTmp += mCompounds[i];
                }

                Ray lRay = new Ray(transform.position, -transform.up);
                RaycastHit lHit;
                float lMaxDistance = float.PositiveInfinity;
				// A bitmask that selects layer 8 only.
				LayerMask lMask = 1 << 8;
				if (Physics.Raycast(lRay, out lHit, lMaxDistance, lMask))
				{
					// The texture coordinate is only filled in for mesh colliders, and the hit
					// object's root must carry a SurfaceBlender.
					Vector2 lTmpUV = lHit.textureCoord;
					Debug.Log("coords " + lTmpUV);
					SurfaceBlender lSurfaceBlender = lHit.transform.root.GetComponent<SurfaceBlender>();
					Debug.Log(lSurfaceBlender);
					lSurfaceBlender.SectionAnalysis(lTmpUV);
				}
            }
        }

        private void TargetAnalysis()
        {
            // Progress goes up by deltaTime / 2 each frame and is capped at 1; the body is kept
            // kinematic throughout.
            if (mAnalysisPercent <= 1.0f)
            {
                mRigidbody.isKinematic = true;
                mAnalysisPercent += Time.deltaTime / mAnalysisTimeMax;
            }
            if (mAnalysisPercent >= 1.0f)
            {
                mAnalysisPercent = 1.0f;
            }

        }

        private void StopAnalysis(bool pCollect)
        {
            // Making the body dynamic first lets StopConstantForce(true) zero its velocity before
            // it freezes it again.
            mRigidbody.isKinematic = false;
            if (pCollect)
            {
                float lInventorySpace = CalculateInventorySpace();
                // A random 0 to 50 kg, capped by the space left, is split by the analysis
                // percentages: 40.3% of 30 kg is 1209 / 100 = 12.09 kg.
                float lAmountCollection = Mathf.Clamp(UnityEngine.Random.Range(0f, mInventorySpaceMax / 2), 0, lInventorySpace);
                for (int i = 0; i < mInventory.Length; i++)
                {
                    mInventory[i] += Mathf.RoundToInt(mCompounds[i] * lAmountCollection) / 100.0f;
                }
            }
            ChangeVehicleState(VehicleState.Idle);
            StopConstantForce(true);
            _Target = Vector3.zero;
        }

        /// <summary>
        /// Calculates inventory space in mass.
        /// </summary>
        /// <returns>The inventory space in kg.</returns>
        private float CalculateInventorySpace()
        {
            float lTmp = 0;
            foreach (float item in mInventory)
            {
                lTmp += item;
            }
            // Returns the space left in kg: 100 minus the summed compound masses.
            return (mInventorySpaceMax - lTmp);
        }

        /// <summary>
        /// Deposits the collected Compounds.
        /// </summary>
        private void DepositInventory()
        {

            // Depositing only empties the inventory.
            ClearInventory();
        }

        public void ClearInventory()
        {
            // A fresh zeroed array sized to the Compound count replaces the old one.
            mInventory = new float[Enum.GetValues(typeof(Compound)).Length];
        }

        /// <summary>
        /// Returns the inventory as a string.
        /// </summary>
        /// <returns>The contents.</returns>
        public string InventoryContents()
        {
            string lText = string.Empty;
            for (int i = 0; i < mInventory.Length; i++)
            {
                // One line per compound, such as "[00FF00]name[-]: 12.09 kg".
                lText += "[00FF00]" + ((Compound)i) + "[-]: " + mInventory[i] + " kg\n";
            }

            return lText;
        }

        #endregion
    }
}
