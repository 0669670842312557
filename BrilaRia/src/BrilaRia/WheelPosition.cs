/*
 * Places and spins a visual wheel to match the WheelCollider found on this object or one of its
 * parents. Each frame it casts down along the collider's up axis onto layer 8, within the radius
 * plus the suspension travel. On a hit it sets the wheel centre one radius above the hit point,
 * and without one it sets it at full suspension extension.
 */
using UnityEngine;

namespace BrilaRia
{
	public class WheelPosition : MonoBehaviour
	{
		private WheelCollider _WheelCollider;

		private float mWheelRotation;

		void Start()
		{
			_WheelCollider = GetComponentInParent<WheelCollider>();
		}
		void Update()
		{
			Vector3 lNormVec = this.transform.position;
			Ray lRay = new Ray(_WheelCollider.transform.position, -_WheelCollider.transform.up);
			RaycastHit lHit;
			LayerMask lLayer = 1 << 8;

			if (Physics.Raycast(lRay, out lHit, _WheelCollider.radius + _WheelCollider.suspensionDistance, lLayer))
			{
				lNormVec = lHit.point + _WheelCollider.transform.up * _WheelCollider.radius;
			}
			else
			{
				lNormVec = _WheelCollider.transform.position - _WheelCollider.transform.up * _WheelCollider.suspensionDistance;
			}

			this.transform.position = lNormVec;
			// rpm × 360 / 60 gives degrees per second. For example, 60 rpm turns 360 degrees per
			// second, and Repeat keeps the total in the range 0 to 360.
			mWheelRotation = Mathf.Repeat(mWheelRotation + Time.deltaTime * _WheelCollider.rpm * 360.0f / 60.0f, 360.0f);
			this.transform.localRotation = Quaternion.Euler(mWheelRotation, _WheelCollider.steerAngle, 90.0f);
		}
	}
}
