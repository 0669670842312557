/*
 * Maps the base controller's velocity and turn rate onto two animator floats, one for each track
 * of a dozer, and turns the D key into a toggle that fires a "Dig" animator trigger.
 */
using UnityEngine;
using BrilaRia;

namespace BrilaRia
{
    public class DozerController : ConstructionController
    {
        #region Private Fields

        private float _ConvertedVelocity, _ConvertedTurnRate;
        private bool _IsDigging;

        #endregion

        #region Unity Built-In Methods

        /// <summary>
        /// Start and Update only forward to ConstructionController.
        /// </summary>
        private void Start()
        {
            base.Start();
        }

        private void Update()
        {
            base.Update();
        }

        #endregion

        #region Private Methods

        protected override void Animate()
        {
            _ConvertedVelocity = Mathf.Clamp(_Velocity, -1f, 1f);
            // Abs(v)/Sign(v) has absolute value |v|, so the factor reduces to |v|/4. At v = 1 and
            // turn 1 the turn becomes 0.25, giving a left track of 0.75 and a right track of 1. At
            // v = 0 the turn is applied in full, giving -1 and 1 for a spin in place.
            _ConvertedTurnRate = _ConvertedVelocity == 0
                ? Mathf.Clamp(_TurnRate, -1f, 1f)
                : Mathf.Clamp(_TurnRate, -1f, 1f) * (1f - (4f - Mathf.Abs(Mathf.Abs(_ConvertedVelocity)/Mathf.Sign(_ConvertedVelocity))) / 4f);

            _Anim.SetFloat("MoveLeft", Mathf.Clamp(_ConvertedVelocity - _ConvertedTurnRate, -1f, 1f));
            _Anim.SetFloat("MoveRight", Mathf.Clamp(_ConvertedVelocity + _ConvertedTurnRate, -1f, 1f));
        }

        #endregion

        #region Button Specific Methods

        public override void Move(GameObject button)
        {
            base.Move(button);
        }

        public override void Turn(GameObject button)
        {
            base.Turn(button);
        }

        public override void ExtraInput(KeyCode key)
        {
            if (key == KeyCode.D)
            {
                Dig();
            }
        }

        public void Dig()
        {
            // Every call fires the "Dig" trigger and flips _IsDigging.
            if (_IsDigging)
            {
                _Anim.SetTrigger("Dig");
            }
            else
            {
                _Anim.SetTrigger("Dig");
            }
            _IsDigging = !_IsDigging;
        }

        #endregion
    }
}
