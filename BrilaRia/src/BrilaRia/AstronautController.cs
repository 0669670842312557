/*
 * Moves an astronaut's parent Rigidbody, either toward a point set by SetTarget or by keyboard and
 * on-screen buttons. Update steers toward the target, checks grounding with a linecast and sets
 * animator flags. FixedUpdate applies turning, thrust and a speed cap, but only while the main
 * camera's CameraController targets this parent. Any manual input switches off target mode until
 * SetTarget is called again.
 */
using UnityEngine;


namespace BrilaRia
{
    public class AstronautController : MonoBehaviour
    {
        private bool _IsMoving;
        private Vector3 _Target = Vector3.zero;
        private Animator _Animator;
        private Rigidbody _Rigidbody;
        private float _Velocity;
        private bool _Auto;
        private bool _IsGrounded;

        public bool ForwardButton;
        public bool LeftButton;
        public bool RightButton;

        public float JumpForce = 350f;
        public float Speed = 5f;
        public float RotationSpeed = 1f;

        void Start()
        {
            _Animator = GetComponent<Animator>();
            _Rigidbody = transform.parent.GetComponent<Rigidbody>();
            _IsMoving = false;
            _Auto = true;
        }

        void Update()
        {
            if (_IsMoving && _Auto)
            {
                Quaternion targetRotation = Quaternion.LookRotation(_Target - transform.parent.position);
                targetRotation = Quaternion.Euler(new Vector3(0, targetRotation.eulerAngles.y, 0));
                transform.parent.rotation = Quaternion.Slerp(transform.parent.rotation, targetRotation, RotationSpeed * 1.5f * Time.deltaTime);

                _Velocity = 1;

                // Target mode ends within 3 units of the target, after which _Velocity is cleared
                // below.
                if (Vector3.Distance(transform.position, _Target) < 3)
                    _IsMoving = false;
            }

            if (!_IsMoving || (!_Auto && Input.GetAxis("Vertical") == 0 && !ForwardButton))
                _Velocity = 0;

            _Animator.SetBool("landed", false);

            RaycastHit hit;
            // Grounding is a linecast between the parent's children named Offset1 and Offset2, so
            // this throws if either child is missing.
            Vector3 offset1 = transform.parent.Find("Offset1").position;
            Vector3 offset2 = transform.parent.Find("Offset2").position;

            if (Physics.Linecast(offset1, offset2, out hit))
            {
                _Animator.SetBool("landed", true);
                _IsGrounded = true;
            }
            else
            {
                _IsGrounded = false;
            }

            if (_Velocity > .2f || _Velocity < -0.2f)
                _Animator.SetBool("jump", true);
            else
                _Animator.SetBool("jump", false);

            Debug.DrawLine(offset1, offset2, Color.red);
        }

        void FixedUpdate()
        {
            if (Camera.main.GetComponent<CameraController>().Target != transform.parent)
                return;

            transform.parent.Rotate(0, (Input.GetAxis("Horizontal") + (RightButton ? 1 : 0) - (LeftButton ? 1 : 0)) * RotationSpeed, 0);

            // !CheckVerticle() is true while a turn button is held, so forward input, the turning
            // axis or either button takes manual control; for example, Speed 5 gives a _Velocity
            // of 5/3.
            if (Input.GetAxis("Vertical") > 0 || !CheckVerticle() || Input.GetAxis("Horizontal") != 0 || ForwardButton)
            {
                _Auto = false;
                _IsMoving = true;
                _Velocity = Speed / 3;
            }

            // Thrust needs forward input, grounding and a speed under Speed; with Speed 5 the
            // force is about 1.67 × 5 = 8.3 along this object's forward.
            if (_Rigidbody.velocity.magnitude < Speed)
            {
                if (Input.GetAxis("Vertical") > 0 || ForwardButton)
                {
                    if (_IsGrounded)
                        _Rigidbody.AddForce(transform.forward * _Velocity * Speed);
                }
            }


            if (_Rigidbody.velocity.magnitude > Speed)
            {
                // Above the cap, this brakes by the excess: moving at 7 with Speed 5 gives a force
                // of 2 against forward.
                float breaking = _Rigidbody.velocity.magnitude - Speed;
                _Rigidbody.AddForce(-transform.forward * breaking);
            }
        }

        private bool CheckVerticle()
        {
            return !LeftButton && !RightButton;
        }

        public void SetTarget(Vector3 point)
        {
            _Target = point;
            _IsMoving = true;
            _Auto = true;
        }

        public void Jump()
        {
            // There is no grounding check here: the jump adds JumpForce both up and forward on the
            // parent.
            _Rigidbody.AddForce(transform.parent.up * JumpForce);
            _Rigidbody.AddForce(transform.parent.forward * JumpForce);
        }
    }
}
