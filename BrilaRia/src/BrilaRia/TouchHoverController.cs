using UnityEngine;

namespace BrilaRia
{
    [RequireComponent(typeof(Camera))]
    public class TouchHoverController : MonoBehaviour
    {
        public LayerMask RaycastLayerMask;

        private UIEventTrigger _LastHoveredOver;
        private int _LastFingerId = -1;


        // Use this for initialization
        void Start()
        {
            // Disables itself on devices without touch, so Update never runs there.
            if (!Input.touchSupported)
                enabled = false; //if we don't have touch, then no need to do this
        }

        // Update is called once per frame
        void Update()
        {
            if (Input.touchCount > 0)
            {
                //find the finger
                //bail if we don't have one.
                Touch detectedTouch = new Touch() { fingerId = -1 };

                foreach (Touch touch in Input.touches)
                {
                    // Locks onto the first finger seen and ignores others until that finger lifts.
                    if (_LastFingerId < 0)
                    {
                        _LastFingerId = touch.fingerId;
                    }
                    //just go with the first touch, but don't switch to a different one
                    if (_LastFingerId == touch.fingerId )
                    {
                        detectedTouch = touch;
                    }
                }
                // The tracked finger is gone while others remain; resetting lets a remaining or
                // new touch be picked up next frame.
                if (detectedTouch.fingerId < 0)
                {
                    //this is here so that if the current finger is the last finger down, then this code will work with a new touch
                    _LastFingerId = -1;
                    return; //all the touches we do have are ending, get out of here since we don't have a current one
                }

                Vector2 finger = detectedTouch.position;

                // Builds an NGUI touch record by hand only to raycast the UI at the finger
                // position.
                UICamera.MouseOrTouch touchUI = new UICamera.MouseOrTouch();
                touchUI.pos = finger;

                UICamera.Raycast(touchUI);

                if (touchUI.current)
                {
                    UIEventTrigger trigger = touchUI.current.GetComponent<UIEventTrigger>();
                    if (_LastHoveredOver)
                    {
                        // Setting hoveredObject again only when the trigger changes stops the
                        // hover event from firing every frame.
                        if (trigger && !_LastHoveredOver.Equals(trigger))
                        {
                            UICamera.selectedObject = null;
                            UICamera.hoveredObject = trigger.gameObject; //fire OnHover on this gameobject
                            _LastHoveredOver = trigger;
                        }
                    }
                    else
                    {
                        if (trigger)
                        {
                            UICamera.selectedObject = null;
                            UICamera.hoveredObject = trigger.gameObject;
                            _LastHoveredOver = trigger;
                        }
                    }
                    _LastFingerId = detectedTouch.fingerId;
                }
                else
                {
                    // The finger left the UI, so the hover is cleared once and the tracked finger
                    // is kept.
                    if (_LastHoveredOver)
                    {
                        UICamera.selectedObject = null;
                        UICamera.hoveredObject = null;
                    }
                    _LastHoveredOver = null;
                }
            }
            else
            {
                //clear all the hovers
                if (_LastHoveredOver)
                {
                    UICamera.selectedObject = null;
                    UICamera.hoveredObject = null;
                }
                _LastHoveredOver = null;
                _LastFingerId = -1;
            }
        }
    }
}
