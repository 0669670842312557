/*
 * Applies the same ground-following wheel placement and spin as WheelPosition. It finds its
 * WheelCollider by name: a descendant of its grandparent called "Collider_" plus this object's
 * name.
 */
using UnityEngine;

namespace BrilaRia
{
	public class WheelPositionOld : MonoBehaviour
	{
		private WheelCollider mWheelCol;

		private float mWheelRotation;
		// Use this for initialization
		void Start()
		{
			//Find corresponding WheelCollider by name
			Transform[] lTransforms = this.transform.parent.parent.GetComponentsInChildren<Transform>();
			string lName = "Collider_" + this.gameObject.name;
			foreach (Transform lT in lTransforms)
			{
				if (lT.name == lName)
				{
					mWheelCol = lT.GetComponent<WheelCollider>();
					mWheelRotation = 0;
					break;
				}
			}
			// With no matching collider the component removes itself immediately, so Update never
			// runs without a collider.
			if (mWheelCol == null)
			{
				Debug.LogError("Corresponding Wheel Collider not found " + lName);
				DestroyImmediate(this);
			}
		}

		// Update is called once per frame
		void Update()
		{
			AdjustWheelPositions();
		}

		private void AdjustWheelPositions()
		{
			Vector3 lNormVec = this.transform.position;
			Ray lRay = new Ray(mWheelCol.transform.position, -mWheelCol.transform.up);
			RaycastHit lHit;
			LayerMask lLayer = 1 << 8;

			if (Physics.Raycast(lRay, out lHit, mWheelCol.radius + mWheelCol.suspensionDistance, lLayer))
			{

				// The wheel centre sits one radius above the ground contact point.
				lNormVec = lHit.point + mWheelCol.transform.up * mWheelCol.radius;
			}
			else
			{
				lNormVec = mWheelCol.transform.position - mWheelCol.transform.up * mWheelCol.suspensionDistance;
			}

			this.transform.position = lNormVec;
			// Spin angle accumulates from rpm, as degrees per second rpm × 6, wrapped to the range
			// 0 to 360.
			mWheelRotation = Mathf.Repeat(mWheelRotation + Time.deltaTime * mWheelCol.rpm * 360.0f / 60.0f, 360.0f);
			this.transform.localRotation = Quaternion.Euler(mWheelRotation, mWheelCol.steerAngle, 90.0f);
		}
	}
}
