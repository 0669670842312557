/*
 * Steers and animates a forklift. Each Animate call swings the steering axle about Y between
 * -_WheelRotationAngle and +_WheelRotationAngle from the clamped turn rate, and spins the wheels
 * by the clamped velocity. Turn and Move toggle button state, and a turn made while standing also
 * sets a forward velocity. F toggles the ForkHeight animator value.
 */
using UnityEngine;

namespace BrilaRia
{
public class ForkliftController : ConstructionController 
{
    public Transform SteeringAxle;
    public Transform DriveAxle;

    Quaternion _StartRotation;
    Quaternion _EndRotation;

    public float WheelRotationSpeed;
    public bool RearWheelSteering;
    [SerializeField]
    float _WheelRotationAngle = 10;

    float _ConvertedVelocity;
    float _ConvertedRotation;


    // Use this for initialization
    void Start () 
    {
        base.Start();
	}
	
	// Update is called once per frame
	void Update () 
    {
        base.Update();
	}

    private void RaiseForks()
    {
        // Keeps ForkHeight within 0 to 4 in steps of one.
        if(_Anim.GetInteger("ForkHeight") < 4)
        {
            _Anim.SetInteger("ForkHeight", _Anim.GetInteger("ForkHeight") + 1);
        }
    }

    public void LowerForks()
    {
        if(_Anim.GetInteger("ForkHeight") > 0)
        {
            _Anim.SetInteger("ForkHeight", _Anim.GetInteger("ForkHeight") - 1);
        }
    }

    protected override void Animate()
    {
        // Keeps the axle's current X and Z angles so only the Y steering angle is blended.
        _EndRotation = 
            Quaternion.Euler(SteeringAxle.localRotation.eulerAngles.x, 
                             _WheelRotationAngle, 
                             SteeringAxle.localRotation.eulerAngles.z);

        _StartRotation = 
            Quaternion.Euler(SteeringAxle.localRotation.eulerAngles.x, 
                             -_WheelRotationAngle, 
                             SteeringAxle.localRotation.eulerAngles.z);

        _ConvertedVelocity = Mathf.Clamp(_Velocity, -0.5f, 0.5f);
        _ConvertedRotation = Mathf.Clamp(_TurnRate, -0.5f, 0.5f);

        // Steering is inverted when exactly one of rear-wheel steering and reversing holds;
        // Mathf.Sign(0) is 1, so standing still counts as forward.
        if (RearWheelSteering != 
            Mathf.Sign(_Velocity) < 0)
        {
            // The blend factor t = turn + 0.5 maps -0.5 to 0, 0 to 0.5 (straight ahead) and 0.5 to
            // 1, so a full turn reaches the end angle.
            SteeringAxle.localRotation =
                Quaternion.Slerp(_EndRotation, _StartRotation,
                                _ConvertedRotation + .5f);
        }
        else
        {
            SteeringAxle.localRotation =
                Quaternion.Slerp(_StartRotation, _EndRotation,
                                _ConvertedRotation + 0.5f);
        }

        // Velocity clamped to ±0.5 and doubled gives a factor in [-1, 1] on WheelRotationSpeed
        // degrees per second.
        SteeringAxle.GetChild(0).Rotate
            (Vector3.right * WheelRotationSpeed * 
             Time.deltaTime * (_ConvertedVelocity * 2));
        DriveAxle.Rotate
            (Vector3.right * WheelRotationSpeed * 
             Time.deltaTime * (_ConvertedVelocity * 2));
    }

    public override void Move(GameObject button)
    {
        base.Move(button);
        // Turning without a move command still drives forward at MoveSpeed.
        if (!_Moving && _Turning)
        {
            _Velocity = MoveSpeed;
        }
    }

    public override void Turn(GameObject button)
    {
        if (_Selected && button.name.Contains("Left"))
        {
            _ButtonsPressed[0] = !_ButtonsPressed[0];
        }
        else if (_Selected)
        {
            _ButtonsPressed[1] = !_ButtonsPressed[1];
        }

        // Holding both turn buttons gives -TurnSpeed + TurnSpeed = 0, so the vehicle does not
        // turn.
        _TurnRate = _ButtonsPressed[0] ? -TurnSpeed : 0;

        _TurnRate += _ButtonsPressed[1] ? TurnSpeed : 0;

        _Turning = _TurnRate == 0 ? false : true;
        if (!_Moving)
        {
            // When not commanded to move, turning alone sets MoveSpeed, and releasing both turn
            // buttons stops the vehicle.
            _Velocity = _Turning ? MoveSpeed : 0;
        }
    }

    /// <summary>
    /// Raises / Lowers Forks
    /// </summary>
    public void MoveForks()
    {
        // Toggles between heights 0 and 1; any non-zero height, such as 3, drops straight to 0.
        if (_Anim.GetInteger("ForkHeight") == 0)
        {
            _Anim.SetInteger("ForkHeight", 1);
        }
        else
        {
            _Anim.SetInteger("ForkHeight", 0);
        }
    }

    public override void ExtraInput(KeyCode key)
    {
        switch(key)
        {
            case KeyCode.F:
                {
                    MoveForks();
                    break;
                }
        }
    }
}
}
