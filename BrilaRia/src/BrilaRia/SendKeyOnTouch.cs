/*
 * Turns touches and left mouse clicks on a UI button into InputPress and InputRelease calls for
 * Key on an InputController. Each frame it rebuilds the button's screen rectangle from its widget
 * size, scale and projected position. _BeingTouched tracks whether this button holds the key, so
 * each press gets exactly one release.
 */
using UnityEngine;

namespace BrilaRia {
	[RequireComponent(typeof(UIButton))]
	public class SendKeyOnTouch : MonoBehaviour {
		public string Key = "";

		public InputController InputController;

		Camera _MyCamera;

		bool _BeingTouched = false;

		void Start () {
			// Without an assigned controller, it searches the parent, grandparent and
			// great-grandparent, in that order.
			if(InputController == null)
				InputController = transform.parent.GetComponent<InputController>();
			if(InputController == null)
				InputController = transform.parent.parent.GetComponent<InputController>();
			if(InputController == null)
				InputController = transform.parent.parent.parent.GetComponent<InputController>();

			// The first camera carrying a UICamera is used to project the button onto the screen.
			foreach(Camera cam in Camera.allCameras) {
				if(cam.GetComponent<UICamera>()) {
					_MyCamera = cam;
					break;
				}
			}
		}
		
		void Update () 
		{
			UIWidget widget = GetComponent<UISprite>();
			if(!widget)
				widget = GetComponent<UIWidget>();
			if(!widget)
				Debug.LogError("No UIWidget or UISprite attached.");

			// The rectangle is centred on the projected position. A 100x40 widget at scale 1
			// centred at (300, 200) covers x 250 to 350 and y 180 to 220.
			Vector2 size = new Vector2(widget.localSize.x * transform.localScale.x, widget.localSize.y * transform.localScale.y);
			Vector2 pos = _MyCamera.WorldToScreenPoint(transform.position);
			pos.x -= size.x / 2f;
			pos.y -= size.y / 2f;

			Rect buttonRect = new Rect(pos, size);

            if (Input.touchSupported)
            {
                bool isBeingTouched = false;
                foreach (Touch touch in Input.touches)
                {
                    if (buttonRect.Contains(touch.position))
                    {

                        if (!_BeingTouched)
                        {
                            InputController.InputPress(Key);
                            _BeingTouched = true;
                        }
                        isBeingTouched = true;
                        break;
                    }

                }

                // The key is released once no touch lies inside the rectangle.
                if (!isBeingTouched && _BeingTouched)
                {
                    InputController.InputRelease(Key);
                    _BeingTouched = false;
                }
            }

            if (buttonRect.Contains(Input.mousePosition))
            {
                if (Input.GetMouseButtonDown(0))
                {
                    InputController.InputPress(Key);
                    _BeingTouched = true;
                }
                else if (Input.GetMouseButtonUp(0))
                {
                    InputController.InputRelease(Key);
                    _BeingTouched = false;
                }
            }

            else if (InputController.GetInput(Key) && _BeingTouched)
			{
				InputController.InputRelease(Key);
				_BeingTouched = false;
			}
		}
	}
}
