using UnityEngine;

namespace BrilaRia
{
	public class RoadRollerController : ConstructionController
	{
		#region Inspector visible variables

		/// <summary>
		/// The steering axle transform.
		/// </summary>
		public Transform SteeringAxle;

		/// <summary>
		/// Degrees rotated per second.
		/// </summary>
		public float WheelRotationSpeed;

		/// <summary>
		/// If true the rear wheels will move to the right and the front wheels to the left while turning.
		/// </summary>
		public bool RearWheelSteering;

		/// <summary>
		/// The actual angle the front wheels can turn.
		/// </summary>
		[SerializeField]
		private float _WheelRotationAngle = 10.0f;

		#endregion
		
		#region Private variables

		/// <summary>
		/// The converted velocity -1 = drive backward, 1 = drive forward.
		/// </summary>
		private float _ConvertedVelocity;

		/// <summary>
		/// The converted rotation -1 = turn left, 1 = turn right.
		/// </summary>
		private float _ConvertedRotation;

		/// <summary>
		/// The max rotation of the steering axle in a negative angle.
		/// </summary>
		private Quaternion _StartRotation;

		/// <summary>
		/// The max rotation of the steering axle in a positive angle.
		/// </summary>
		private Quaternion _EndRotation;

		#endregion

		#region Monobehaviour

		private void Start()
		{
			base.Start();
		}

		private void Update()
		{
			base.Update();
		}

		#endregion

		#region Protected

		/// <summary>
		/// Animates the wheels and the steering axle of the vehicle
		/// </summary>
		protected override void Animate()
		{
			// Clamping to ±0.5 keeps the Slerp factor below (_ConvertedRotation + 0.5) within
			// 0..1: -0.5 gives 0 (full end of one side), 0 gives 0.5 (straight), 0.5 gives 1.
			_ConvertedVelocity = Mathf.Clamp(_Velocity, -0.5f, 0.5f);
			_ConvertedRotation = Mathf.Clamp(_TurnRate, -0.5f, 0.5f);

			_Anim.SetFloat("Move", _ConvertedVelocity);
			_Anim.SetFloat("Turn", _ConvertedRotation);

			// Rotate steering axle
			_EndRotation = Quaternion.Euler(SteeringAxle.localRotation.eulerAngles.x, _WheelRotationAngle, SteeringAxle.localRotation.eulerAngles.z);
			_StartRotation = Quaternion.Euler(SteeringAxle.localRotation.eulerAngles.x, -_WheelRotationAngle, SteeringAxle.localRotation.eulerAngles.z);

			// The != works as an exclusive or. Reversing swaps the slerp ends so the axle turns
			// the other way, and RearWheelSteering swaps them once more.
			if (RearWheelSteering != Mathf.Sign(_Velocity) < 0)
				SteeringAxle.localRotation = Quaternion.Slerp(_EndRotation, _StartRotation, _ConvertedRotation + 0.5f);
			else
				SteeringAxle.localRotation = Quaternion.Slerp(_StartRotation, _EndRotation, _ConvertedRotation + 0.5f);

			// Rotate wheels
			SteeringAxle.GetChild(0).Rotate(Vector3.right * WheelRotationSpeed * Time.deltaTime * (_ConvertedVelocity * 2.0f));
		}

		// The road roller gets a wrong input for turning. pLeftButton is always true. So we check for the name.
		public override void Turn(GameObject button)
		{
			if (_Selected)
			{
				if (button.name.Contains("Left"))
					_ButtonsPressed[0] = !_ButtonsPressed[0];
				else
					_ButtonsPressed[1] = !_ButtonsPressed[1];
			}

			// With both buttons held, the two terms cancel and the turn rate is zero.
			_TurnRate = (_ButtonsPressed[0]) ? -TurnSpeed : 0.0f;
			_TurnRate += (_ButtonsPressed[1]) ? TurnSpeed : 0.0f;

			_Turning = (_TurnRate == 0) ? false : true;
			// A stopped roller that is turning gets MoveSpeed so the turn shows as motion;
			// releasing the turn while stopped zeroes the velocity again.
			if (!_Moving)
				_Velocity = (_Turning) ? MoveSpeed : 0.0f;
		}

		public override void Move(GameObject button)
		{
			base.Move(button);

			// The base move handling may leave velocity at zero; while a turn is still held, the
			// roller keeps moving.
			if (!_Moving && _Turning)
				_Velocity = MoveSpeed;
		}

		#endregion
	}
}
