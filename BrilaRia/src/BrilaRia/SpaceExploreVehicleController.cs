/*
 * Turns ten externally set boolean flags into move, turn and strafe commands for every AxleInfo of
 * this vehicle, only while the main camera's CameraController targets this vehicle. Flags 0 and 6
 * raise the move counter, 1 and 5 lower it, 2 and 8 lower the turn counter, 3 and 7 raise it, 4
 * turns strafing on and 9 turns it off. The counters are never reset here, so each frame a flag
 * stays true adds to them again. Axles receive the current values only on frames where at least
 * one flag was set.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BrilaRia
{
	public class SpaceExploreVehicleController : MonoBehaviour
	{		
		public List<AxleInfo> Axles = new List<AxleInfo>();

		[HideInInspector]
		public bool[] Inputs = new bool[10];
		
		private int _MoveDirection;
		private int _TurnDirection;
		private bool _Strafe;
		private bool _Changed;

		private Transform _MyTrans;

		void Start()
		{
			// Axles assigned in the Inspector are kept, and child AxleInfo components are
			// collected only when the list is empty.
			if (Axles.Count == 0)
			{
				foreach (AxleInfo lAxle in GetComponentsInChildren<AxleInfo>())
				{
					Axles.Add(lAxle);
				}
			}

			_MyTrans = transform;
		}

		void Update()
		{
			if(Camera.main.GetComponent<CameraController>().Target == _MyTrans)
			{
				_Changed = false;
				
				if (Inputs[0])
				{
					_MoveDirection += 1;
					_Changed = true;
				}
				if (Inputs[1])
				{
					_MoveDirection -= 1;
					_Changed = true;
				}
				if (Inputs[2])
				{
					_TurnDirection -= 1;
					_Changed = true;
				}
				if (Inputs[3])
				{
					_TurnDirection += 1;
					_Changed = true;
				}
				
				if (Inputs[4])
				{
					_Strafe = true;
					_Changed = true;
				}
				

				if (Inputs[5])
				{
					_MoveDirection -= 1;
					_Changed = true;
				}
				
				if (Inputs[6])
				{
					_MoveDirection += 1;
					_Changed = true;
				}
				
				if (Inputs[7])
				{
					_TurnDirection += 1;
					_Changed = true;
				}
				
				if (Inputs[8])
				{
					_TurnDirection -= 1;
					_Changed = true;
				}
				
				if (Inputs[9])
				{
					_Strafe = false;
					_Changed = true;
				}

			

				// only handle the changed input
				if (_Changed)
				{
					foreach (AxleInfo lAxle in Axles)
						lAxle.Input(_MoveDirection, _TurnDirection, _Strafe);
						
				}
			}
		}
	}
}
