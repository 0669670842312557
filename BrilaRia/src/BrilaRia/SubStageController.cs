/*
 * Animates a separated rocket stage falling back to its launch planet. Separate records the
 * planet, measures the distance to its surface and starts the fall; Update then moves the stage
 * toward the planet center with growing speed, shrinks it by distance covered and deactivates it
 * near the planet. An optional flip coroutine sets _FalconRotating, which holds the fall until the
 * flip ends.
 */
using UnityEngine;

using System.Collections;

namespace BrilaRia {
	/// <summary>
	/// Sub stage controller.
	/// </summary>
	public class SubStageController : MonoBehaviour {
		public float StartAltitude;
		public float EndAltitude;
		public float StageNumber;
		[HideInInspector]//Seems that we don't need it inspectable 
		float _FallSpeed;
		Transform _LaunchPlanet;
		bool _IsFalling;

		Vector3 _StageRotationAxis;
		bool _FalconRotating;
		float _StartingFallDistance;
		float _CurrentDistanceTraveledPercentage;
		float _ScalePercentage = 0.05f;
		float _CurrentScale;
		Vector3 _OriginalScale;
		Vector3 _CenterOfMass = Vector3.zero;

		void Start () {
			_ScalePercentage = Mathf.Clamp (_ScalePercentage, 0f, 1f);
		}

		void Update () {
			if (_IsFalling) {
				FallToEarth ();
			}
		}

		void FallToEarth(){
			if(!_FalconRotating){
				// Speed grows by 0.098 units per second every second while no flip runs.
				_FallSpeed += Time.deltaTime * (9.8f/100);
				float FallDistance = _FallSpeed * Time.deltaTime;

				transform.position += (_LaunchPlanet.position - transform.position).normalized * FallDistance;
				// Within 10 units of the planet center the object is deactivated, which also stops
				// its Update calls.
				gameObject.SetActive(Vector3.Distance(transform.position, _LaunchPlanet.position) <= 10f ? false : true);

				// Progress is the share of the initial surface distance covered: 2 units of a
				// 200-unit fall add 0.01.
				_CurrentDistanceTraveledPercentage += FallDistance / _StartingFallDistance;
				_CurrentDistanceTraveledPercentage = Mathf.Clamp(_CurrentDistanceTraveledPercentage, 0f, 1f);
				// At half the distance with the default 0.05, scale is 0.525 of the original.
				transform.localScale = _OriginalScale * Mathf.Lerp(1f, _ScalePercentage, _CurrentDistanceTraveledPercentage);
			}
		}

		public void Separate(Transform launchPlanet, bool isFalcon1 = false, float initialVelocity = 150f, float initialAcceleration = 5f){ 
			_IsFalling = true;
			_LaunchPlanet = launchPlanet;
			// The planet needs an SGT_Planet component. With the planet at the origin,
			// SurfaceRadius 10 and x scale 5, the surface lies 50 out, so a stage at 250 gets 200.
			_StartingFallDistance = Vector3.Distance(transform.position ,  (transform.position - _LaunchPlanet.position).normalized *  _LaunchPlanet.GetComponent<SGT_Planet>().SurfaceRadius * _LaunchPlanet.localScale.x  + _LaunchPlanet.position);
			_OriginalScale = transform.localScale;

			if(isFalcon1){
				StartCoroutine(FlipFalcon(initialVelocity, initialAcceleration));
			}
		}

		IEnumerator FlipFalcon(float initialVelocity = 150f, float initialAcceleration = 9f, float flipTime = 6f, float totalDegreesOfRotation = 180f){
			float lElapsedTime = 0;
			float currentVelocity = initialVelocity;
			int lColliderCount = 0;

			Vector3 lInitialTransformDirection = transform.up.normalized;
			_FalconRotating = true;

			// Center of mass is the average offset of non-trigger collider bounds centers from the
			// stage position.
			foreach(Collider collider in GetComponentsInChildren<Collider>()){
				if(!collider.isTrigger){ _CenterOfMass += collider.bounds.center - transform.position; ++lColliderCount; }
			}
			if(lColliderCount > 0) _CenterOfMass /= lColliderCount;

			yield return null;

			_StageRotationAxis = Vector3.Cross(_LaunchPlanet.position - (_CenterOfMass + transform.position), transform.up * 20f).normalized;
			// The angle lies in 0 to 180, so with defaults flip time runs from 3 s at 0 degrees to
			// 9 s at 180; rotation stays at 30 degrees per second, so a 3 s flip turns 90 degrees.
			float lAdjustedflipTime = Mathf.Clamp(Mathf.Abs(Vector3.Angle(_LaunchPlanet.position -( _CenterOfMass + transform.position ), transform.up * 20f ) + 90f), 0f, 270f) / totalDegreesOfRotation * flipTime;
			Debug.Log ("Flip time is: " + lAdjustedflipTime +" Angle: " +   Mathf.Clamp(Vector3.Angle(_LaunchPlanet.position -( _CenterOfMass + transform.position ), transform.up * 20f ) - 90f, 0f, 90f));

			while(lElapsedTime < lAdjustedflipTime){
				currentVelocity = Mathf.Clamp(currentVelocity - (initialAcceleration * Time.deltaTime), 0f, 150f);
				transform.position += lInitialTransformDirection * (currentVelocity/ 100f) * Time.deltaTime;
				transform.RotateAround (_CenterOfMass + transform.position, _StageRotationAxis, (-totalDegreesOfRotation / flipTime) * Time.deltaTime);
				lElapsedTime += Time.deltaTime;
				yield return null;
			}
			_FalconRotating = false;
		}
	}


}
