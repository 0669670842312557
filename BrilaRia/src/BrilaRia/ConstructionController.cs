/*
 * Drives a construction vehicle while the main camera's CameraController targets it. On the first
 * targeted frame, Update seeds the direction flags from held arrow keys and derives speed and turn
 * rate through Move and Turn. After that, menu buttons call Move and Turn, and each key pressed
 * that frame goes to the ExtraInput hook. The vehicle rotates and advances only while its pitch
 * and roll stay within MovementLimitAngle, and its motion state is zeroed once the camera targets
 * something else.
 */
using System;
using UnityEngine;

namespace BrilaRia
{
  public class ConstructionController : MonoBehaviour
  {
    [Tooltip("Name of each special action vehicle can perform")]
    public string[] SpecialActions;

    protected Animator _Anim;

    protected bool _Moving;
    protected bool _Turning;

    [Tooltip("In km/h")]
    public float MoveSpeed = 20f;
    [Tooltip("Degrees per second")]
    public float TurnSpeed = 60f;
    [Tooltip("Degrees of rotation that prevent movement forward or turning")]
    public float MovementLimitAngle = 60f;

    protected float _Velocity;
    protected float _TurnRate;

    protected Transform _MyTrans;
    protected bool _Selected;

    protected GameObject _PassThroughGO;

    /// <summary>
    /// Left, right, up and down flags. When a button calls Move or Turn on both press and release,
    /// each call flips one flag, so the flag stays true while the button is held.
    /// </summary>
    protected bool[] _ButtonsPressed = new bool[4];

    protected virtual void Start()
    {
      // Dummy argument for the first-frame Move and Turn calls; its name is never read there
      // because _Selected is still false.
      _PassThroughGO = new GameObject();
      _PassThroughGO.transform.parent = transform;

      _Anim = GetComponent<Animator>();

      _MyTrans = transform;

      // Converted once, so MoveSpeed holds metres per second from here on: the default 20 km/h
      // becomes about 5.56 m/s.
      MoveSpeed *= 0.2777778f; //km/h -> m/s
    }

    protected void Update()
    {
      if(Camera.main.GetComponent<CameraController>().Target == _MyTrans)
      {
        if(_Selected)
        {
          // Keys pressed this frame go to the vehicle's own actions (dig, dump, scoop, forks).
          foreach(KeyCode lKey in Enum.GetValues(typeof(KeyCode)))
          {
            if(Input.GetKeyDown(lKey))
            {
              ExtraInput(lKey);
            }
          }

          // localEulerAngles run from 0 to 360, so a tilt either way lands near 0 or near 360.
          // With a limit of 60, movement happens only while pitch and roll are both above 300 or
          // below 60 degrees.
          if(transform.localEulerAngles.x > 360 - MovementLimitAngle || transform.localEulerAngles.x < MovementLimitAngle)
          {
            if(transform.localEulerAngles.z > 360 - MovementLimitAngle || transform.localEulerAngles.z < MovementLimitAngle)
            {
              _MyTrans.Rotate(new Vector3(0, _TurnRate * Time.deltaTime, 0));
              _MyTrans.position += _MyTrans.forward * (_Velocity * Time.deltaTime);
            }
          }
        }
        else
        {
          _ButtonsPressed[0] = Input.GetKey(KeyCode.LeftArrow);
          _ButtonsPressed[1] = Input.GetKey(KeyCode.RightArrow);
          _ButtonsPressed[2] = Input.GetKey(KeyCode.UpArrow);
          _ButtonsPressed[3] = Input.GetKey(KeyCode.DownArrow);

          Move(_PassThroughGO);
          Turn(_PassThroughGO);

          _Selected = true;
        }

        Animate();
      }
      else
      {
        _Velocity = 0;
        _TurnRate = 0;

        _Turning = false;
        _Moving = false;

        _Selected = false;
      }
    }

    protected virtual void Animate()
    {
      // Passes distance per frame rather than speed, e.g. 5.56 m/s at 60 fps gives about 0.093.
      _Anim.SetFloat("Move", _Velocity * Time.deltaTime);
      _Anim.SetFloat("Turn", _TurnRate * Time.deltaTime);
    }

    public virtual void Turn(GameObject button)
    {
      if(_Selected)
      {
        // Any button whose name lacks Left is treated as the right-turn button.
        if(button.name.Contains("Left"))
        {
          _ButtonsPressed[0] = !_ButtonsPressed[0];
        }
        else
        {
          _ButtonsPressed[1] = !_ButtonsPressed[1];
        }
      }

      // Opposite flags cancel: left alone gives -TurnSpeed, and both together give 0, leaving
      // _Turning false.
      _TurnRate = _ButtonsPressed[0] ? -TurnSpeed : 0;
      _TurnRate += _ButtonsPressed[1] ? TurnSpeed : 0;

      _Turning = !(_TurnRate == 0);
    }

    public virtual void Move(GameObject button)
    {
      if(_Selected)
      {
        if(button.name.Contains("Up"))
        {
          _ButtonsPressed[2] = !_ButtonsPressed[2];
        }
        else
        {
          _ButtonsPressed[3] = !_ButtonsPressed[3];
        }
      }

      _Velocity = _ButtonsPressed[2] ? MoveSpeed : 0;
      _Velocity += _ButtonsPressed[3] ? -MoveSpeed : 0;

      // True only when exactly one of up and down is set, matching a nonzero _Velocity.
      _Moving = !(_ButtonsPressed[2] == _ButtonsPressed[3]);
    }

    public virtual void ExtraInput(KeyCode key)
    {

    }
  }
}
