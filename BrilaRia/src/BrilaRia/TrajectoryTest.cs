/*
 * Solves the projectile equation for the launch angle that reaches a 2D target at a given speed,
 * with gravity fixed at 10. It uses tan θ = (v² ± √(v⁴ − g(g·x² + 2y·v²))) / (g·x) and returns NaN
 * when the target is out of reach.
 */
using UnityEngine;

namespace BrilaRia
{
	public class TrajectoryTest : MonoBehaviour
	{
		private static float mGravity = 10;

		public static float CalculateLaunchAngle(Vector2 pPosition, Vector2 pTarget, float pVelocity)
		{
			pTarget -= pPosition;
			float lSqrt = Mathf.Sqrt(Mathf.Pow(pVelocity, 4) - mGravity * (mGravity * Mathf.Pow(pTarget.x, 2) + 2 * pTarget.y * Mathf.Pow(pVelocity, 2)));
			Debug.Log(lSqrt);
			// A negative value under the root gives NaN, meaning no angle can reach the target at
			// this speed.
			if (!float.IsNaN(lSqrt))
			{
				float lAngleA1 = (Mathf.Pow(pVelocity, 2) + lSqrt) / (mGravity * pTarget.x);
				float lAngleA2 = (Mathf.Pow(pVelocity, 2) - lSqrt) / (mGravity * pTarget.x);
				lAngleA1 = -Mathf.Atan(lAngleA1);
				lAngleA2 = -Mathf.Atan(lAngleA2);
				lAngleA1 *= Mathf.Rad2Deg;
				lAngleA2 *= Mathf.Rad2Deg;
				Debug.Log("a1 " + lAngleA1 + "    a2" + lAngleA2);
				// Returns the negated angle of the "+" (higher) solution in degrees. For example,
				// v = 10 and a target at (10, 0) give a root of 0 and tan θ = 1, so the result is
				// −45.
				return lAngleA1;
			}
			else
			{
				return float.NaN;
			}
		}
	}
}
