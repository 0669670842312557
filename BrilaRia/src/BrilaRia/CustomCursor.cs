/*
 * Sets a fixed cursor and, while a mouse button is held, plays a looping cursor animation. Update
 * starts the AnimateCursor coroutine when a button goes down and stops it once no button is held
 * or OtherCursorInUse is set, restoring the fixed cursor. With no animation frames, the component
 * disables itself in Start, so Update never runs.
 */
using System.Collections;
using UnityEngine;

namespace BrilaRia
{
    public class CustomCursor : MonoBehaviour
    {
        [Tooltip("Locked framerate for cursor animation")]
        public int FPS = 30;
        public Texture2D[] CursorAnimation;
        public Texture2D BrilaRiaCursor;

        [HideInInspector]
        public bool OtherCursorInUse;
        
        private IEnumerator _AnimatingCursor;
        private bool _AbleToAnimateCursor;

        private void Start()
        {
            Cursor.SetCursor(BrilaRiaCursor, Vector2.zero, CursorMode.Auto);
            _AbleToAnimateCursor = CursorAnimation.Length > 0;

            if (!_AbleToAnimateCursor)
            {
                this.enabled = false;
            }
        }

        private void Update()
        {
            // A new animation starts only when none is running and no other cursor is in use.
            if (!OtherCursorInUse && _AnimatingCursor == null)
            {
                if (Input.GetMouseButtonDown((int) UICamera.MouseButton.LeftMouse) 
                    || Input.GetMouseButtonDown((int)UICamera.MouseButton.RightMouse) 
                    || Input.GetMouseButtonDown((int)UICamera.MouseButton.MiddleMouse))
                {
                    _AnimatingCursor = AnimateCursor();
                    StartCoroutine(_AnimatingCursor);
                }
            }
            else if(_AnimatingCursor != null && (OtherCursorInUse || !Input.GetMouseButton((int)UICamera.MouseButton.LeftMouse) 
                && !Input.GetMouseButton((int)UICamera.MouseButton.RightMouse) 
                && !Input.GetMouseButton((int)UICamera.MouseButton.MiddleMouse)))
            {
                StopCoroutine(_AnimatingCursor);
                _AnimatingCursor = null;
                Cursor.SetCursor(BrilaRiaCursor, Vector2.zero, CursorMode.Auto);
            }
        }

        /// <summary>
        /// Disabling stops any running animation and restores the fixed cursor before Update is
        /// turned off.
        /// </summary>
        public void EnableCursorAnimation(bool enableCursor)
        {
            if (enableCursor)
            {
                this.enabled = true;
            }
            else
            {
                if (_AnimatingCursor != null)
                {
                    StopCoroutine(_AnimatingCursor);
                    Cursor.SetCursor(BrilaRiaCursor, Vector2.zero, CursorMode.Auto);
                }
                this.enabled = false;
            }
        }

        private IEnumerator AnimateCursor()
        {
            var lAnimationIndex = 0;
            while (true)
            {
                Cursor.SetCursor(CursorAnimation[lAnimationIndex], Vector2.zero, CursorMode.Auto);
                // The modulo wraps the frame index: with 4 frames the order is 0, 1, 2, 3, 0, and
                // so on.
                lAnimationIndex = (lAnimationIndex + 1) % (CursorAnimation.Length);
                // The cast makes this float division; at 30 FPS each frame lasts about 0.033
                // seconds.
                yield return new WaitForSeconds((float) 1/FPS);
            }
        }
    }
}
