/*
 * Drives a two-mode input panel: a freehand scratchpad that paints pen or eraser strokes into a
 * texture, and a number pad whose button names and matching keyboard keys are forwarded as strings
 * through ButtonPressed. Start wires the NGUI triggers, picks the starting mode, builds and blanks
 * the texture and filters the numberpad buttons. Update then paints while the scratchpad is active
 * and polls keys while the number pad is active. The two switch methods show one panel and hide
 * the other, and DoClear acts on whichever is active; _LastPenPosition links consecutive frames of
 * one drag.
 */
using UnityEngine;
using UnityEngine.Events;
using System;

namespace BrilaRia
{
	public class Pads : MonoBehaviour
	{
        /// <summary>
        /// Concrete subclass so the string event can be serialized and wired up in the Unity
        /// inspector; a field typed as the generic UnityEvent&lt;string&gt; cannot be.
        /// </summary>
        [Serializable]
        public class StringEvent : UnityEvent<string>
        {
        }

        public Texture2D CursorTexture;
        public UIEventTrigger ClearButton;
        public UIEventTrigger DrawButton;
        public UIEventTrigger NumberButton;

        [Space]
        [Header("Scratchpad Settings")]
        public GameObject Scratchpad;
        /// <summary>
        /// Only its BoxCollider is used, switched on and off by PreventNumPadInput.
        /// </summary>
        public Transform NumPadBlocker;

        [Space]
        [Header("Numberpad Settings")]
        public GameObject Numberpad;
        /// <summary>
        /// UseCalculator, UseNegative and UseDecimal are read once in Start to show or hide
        /// buttons; changing them later does not update the pad.
        /// </summary>
        public bool UseCalculator = false;
        /// <summary>
        /// Receives numberpad button names, keyboard key names (prefixed with "s+" while shift is
        /// held) and "escape" from DoClear, so listeners must accept all these spellings.
        /// </summary>
        public StringEvent ButtonPressed;

        [Space]
        public bool StartOnScratchpad;
        /// <summary>
        /// When false, the toggle for the other mode stays hidden after every switch, so the user
        /// stays in the starting mode.
        /// </summary>
        public bool UserCanSwitch;

        private CustomCursor _CustomCursor;
        private Camera _UICamera;

        /// <summary>
        /// Sizes are in texture pixels; PenSize also sets the stamp spacing along a stroke, even
        /// while erasing.
        /// </summary>
        public float PenSize = 3f;
        public Color PenColor = Color.black;
        public float EraserSize = 8f;
        public Color EraserColor = Color.white;
        public Color BaseColor = Color.white;
        public bool UseNegative = true;
        public bool UseDecimal = true;
        /// <summary>
        /// Key names in the string form Input.GetKeyUp accepts, with the bracketed ones naming
        /// keypad keys; each released key is forwarded as written here.
        /// </summary>
        public string[] KeyboardKeys = new string[] { "1", "2", "3", "4", "5", "6", "7", "8", "9", "0", "[1]", "[2]", "[3]", "[4]", "[5]", "[6]", "[7]", "[8]", "[9]", "[0]", "backspace", "escape", "return", "enter", "tab", "left", "right" };

        /// <summary>
        /// Negative infinity means no stroke is in progress; the first frame of a drag only records
        /// a point, so drawing starts once there is a previous position to join.
        /// </summary>
        private Vector3 _LastPenPosition = Vector3.negativeInfinity;

        // Use this for initialization
	    void Start ()
	    {
            // Both lookups go through the MenuController singleton, so it must exist before this
            // Start runs.
            _UICamera = MenuController.Instance.GetComponentInChildren<UICamera>().GetComponent<Camera>();
            _CustomCursor = MenuController.Instance.GetComponent<CustomCursor>();

            Scratchpad.GetComponent<UIEventTrigger>().onHoverOver.Add(new EventDelegate(delegate () {
                ChangeCursor(true);
            }));
            Scratchpad.GetComponent<UIEventTrigger>().onHoverOut.Add(new EventDelegate(delegate () {
                ChangeCursor(false);
            }));

            // NGUI binds these handlers by method name, so the strings must stay in step with
            // DoClear and the two switch methods.
            ClearButton.onClick.Add(new EventDelegate(this, "DoClear"));

            DrawButton.onClick.Add(new EventDelegate(this, "SwitchToScratchpad"));
            NumberButton.onClick.Add(new EventDelegate(this, "SwitchToNumberpad"));

            if (StartOnScratchpad)
            {
                SwitchToScratchpad();
            }
            else
            {
                SwitchToNumberpad();
            }

            UIWidget scratchpadWidget = Scratchpad.GetComponent<UIWidget>();

            // The texture matches the widget's pixel size, so the pen coordinates computed in
            // Update map one to one onto texels.
            Texture2D scratchpadTexture = new Texture2D(scratchpadWidget.width, scratchpadWidget.height);
            scratchpadTexture.name = "Scratchpad";
            ClearTexture(scratchpadTexture);

            UIButton[] lButtons = Numberpad.GetComponentsInChildren<UIButton>();
            for (var i = 0; i < lButtons.Length; i++)
            {
                var lButton = lButtons[i];
                // string.Contains checks whether the button's name is a substring of the literal:
                // a button named "." matches here, "+", "*" or "/" the next branch and "-" the
                // third, while other buttons stay active.
                if (".".Contains(lButton.name))
                {
                    lButton.gameObject.SetActive(UseDecimal);
                }
                else if ("+*/".Contains(lButton.name))
                {
                    lButton.gameObject.SetActive(UseCalculator);
                }
                else if ("-".Contains(lButton.name))
                {
                    lButton.gameObject.SetActive(UseNegative);
                }
                // lButton is declared inside the loop body, so each lambda captures its own button
                // and reports that button's name.
                lButton.onClick.Add(new EventDelegate(() => ButtonPressed.Invoke(lButton.name)));
            }

            scratchpadWidget.GetComponent<UITexture>().mainTexture = scratchpadTexture;
        }

        // Update is called once per frame
        void Update ()
	    {
            if (Scratchpad.activeInHierarchy)
            {
                UITexture lScratchpadTexture = Scratchpad.GetComponent<UITexture>();
                Texture2D lScratchpad = (Texture2D)lScratchpadTexture.mainTexture;

                // this calculates the size of the scratchpad in world coordinates (as in the scale is accounted for)
                Vector3 lScratchpadSize = new Vector3(lScratchpadTexture.width * Scratchpad.transform.lossyScale.x,
                                                      lScratchpadTexture.height * Scratchpad.transform.lossyScale.y);

                // this constructs a bounding Rect (at the end, this equals <x, y, width, height>)
                // x, y == the top left corner of the Scratchpad
                // width, height == the size of the Scratchpad
                Rect lScratchpadRect = new Rect(Scratchpad.transform.position.x, Scratchpad.transform.position.y,
                                                lScratchpadSize.x, lScratchpadSize.y);

                // this gets the current mouse position in world coordinates
                Vector2 lCurrentMousePosition = _UICamera.ScreenToWorldPoint(Input.mousePosition);
                // A single touch replaces the mouse position; with any other touch count the mouse
                // position is used.
                if (Input.touchCount == 1)
                {
                    lCurrentMousePosition = _UICamera.ScreenToWorldPoint(Input.touches[0].position);
                }

                // this is the whole pen/eraser stuff
                if ((Input.GetMouseButton(0) || Input.GetMouseButton(1) || Input.touchCount == 1) && lScratchpadRect.Contains(lCurrentMousePosition))
                {
                    // set the mousePosition to be the coordinates in relation to the bounding rect
                    lCurrentMousePosition -= lScratchpadRect.position;

                    // then, turn the mousePosition into coordinates in relation to the scratchpad texture (because the scale changes things)
                    Vector2 lPenPosition = new Vector2(lCurrentMousePosition.x / Scratchpad.transform.lossyScale.x,
                                                       lCurrentMousePosition.y / Scratchpad.transform.lossyScale.y);
                    
                    // The offset divided by scale gives texel coordinates: at lossy scale 0.5, a
                    // pointer 40 units right of the rect's origin lands on texel column 80.
                    if (_LastPenPosition.Equals(Vector3.negativeInfinity))
                    {
                        _LastPenPosition = lPenPosition;
                    }
                    else
                    {
                        Color lPixelColor = BaseColor;
                        float lDeviceSize = 0;
                        // Left button or a single touch paints with the pen, right button alone
                        // erases, and the pen wins when both buttons are held.
                        if (Input.GetMouseButton(0) || Input.touchCount == 1)
                        {
                            lDeviceSize = PenSize;
                            lPixelColor = PenColor;
                        }
                        else if (Input.GetMouseButton(1))
                        {
                            lDeviceSize = EraserSize;
                            lPixelColor = EraserColor;
                        }

                        if (lDeviceSize > 0)
                        {
                            // Stamps are placed PenSize/2 apart along the segment from the last
                            // point: with PenSize 3 and a 15-texel move the step is 0.1, giving
                            // about ten stamps 1.5 texels apart. If the pointer has not moved, the
                            // step is infinite and only the stamp at i = 0 is drawn.
                            for (float i = 0; i < 1; i += (PenSize / 2) / Vector2.Distance(_LastPenPosition, lPenPosition))
                            {
                                Vector2 lLerpPoint = Vector2.Lerp(_LastPenPosition, lPenPosition, i);
                                // Despite the names, the outer variable walks texture rows and the
                                // inner one walks columns around the stamp centre.
                                for (float x = lLerpPoint.y - lDeviceSize / 2; x < lLerpPoint.y + lDeviceSize / 2; x++)
                                {
                                    for (float y = lLerpPoint.x - lDeviceSize / 2; y < lLerpPoint.x + lDeviceSize / 2; y++)
                                    {
                                        // The square reaches size/2 each way, so its farthest
                                        // corner is about 0.71 × size from the centre; this test
                                        // holds for every visited pixel, and each stamp is a
                                        // filled square.
                                        if ((new Vector2(y, x) - lLerpPoint).magnitude < lDeviceSize)
                                        {
                                            lScratchpad.SetPixel((int)y, (int)x, lPixelColor);
                                        }
                                    }
                                }
                            }
                        }

                        // A single Apply per frame uploads all of the frame's stamps together.
                        lScratchpad.Apply();
                        _LastPenPosition = lPenPosition;
                    }
                }
                else
                {
                    // Releasing the button or leaving the pad ends the stroke, so the next press
                    // starts fresh instead of joining the old point.
                    _LastPenPosition = Vector3.negativeInfinity;
                }
            }

            if (Numberpad.activeInHierarchy)
            {
                foreach (string keyboardKey in KeyboardKeys)
                {
                    // GetKeyUp fires once on release, so holding a key down does not repeat it.
                    if (Input.GetKeyUp(keyboardKey))
                    {
                        if (Input.GetKey("left shift") || Input.GetKey("right shift"))
                        {
                            ButtonPressed.Invoke("s+" + keyboardKey);
                        }
                        else
                        {
                            ButtonPressed.Invoke(keyboardKey);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills every texel with BaseColor and uploads the result; it serves both for the new
        /// texture in Start and for DoClear.
        /// </summary>
        void ClearTexture(Texture2D texture)
        {
            for (int x = 0; x < texture.height; x++)
            {
                for (int y = 0; y < texture.width; y++)
                {
                    texture.SetPixel(y, x, BaseColor);
                }
            }
            texture.Apply();
        }

        /// <summary>
        /// On hover the custom cursor's animation is paused and CursorTexture is shown with its
        /// hotspot at its centre (a 32×32 texture gives 16,16); on leaving, BrilaRiaCursor returns
        /// with its hotspot at the top-left.
        /// </summary>
        void ChangeCursor(bool hoverEnter)
        {
            _CustomCursor.OtherCursorInUse = hoverEnter;
            _CustomCursor.EnableCursorAnimation(!hoverEnter);
            if (!hoverEnter)
            {
                Cursor.SetCursor(_CustomCursor.BrilaRiaCursor, Vector2.zero, CursorMode.Auto);
            }
            else
            {
                Cursor.SetCursor(CursorTexture, new Vector2(CursorTexture.width / 2, CursorTexture.height / 2), CursorMode.Auto);
            }
        }

        public void PreventNumPadInput(bool preventInput) {
            NumPadBlocker.GetComponent<BoxCollider>().enabled = preventInput;
        }

        public void SwitchToNumberpad()
        {
            // The Clear button moves to where the toggle about to be hidden sits, and the opposite
            // toggle appears only when UserCanSwitch is set.
            ClearButton.transform.position = NumberButton.transform.position;
            NumberButton.gameObject.SetActive(false);
            Numberpad.SetActive(true);
            DrawButton.gameObject.SetActive(UserCanSwitch);
            Scratchpad.SetActive(false);
        }

        public void SwitchToScratchpad()
        {
            ClearButton.transform.position = DrawButton.transform.position;
            NumberButton.gameObject.SetActive(UserCanSwitch);
            Numberpad.SetActive(false);
            DrawButton.gameObject.SetActive(false);
            Scratchpad.SetActive(true);
        }

        /// <summary>
        /// On the number pad, clearing is reported as "escape", the same string the keyboard path
        /// sends for that key.
        /// </summary>
        public void DoClear()
        {
            if (Scratchpad.activeInHierarchy)
            {
                ClearTexture((Texture2D)Scratchpad.GetComponent<UITexture>().mainTexture);
            }
            else if (Numberpad.activeInHierarchy)
            {
                ButtonPressed.Invoke("escape");
            }
        }

        /// <summary>
        /// Only writes a log line; QuestionController calls it after each correct answer.
        /// </summary>
        public void SaveScratchPad()
        {
            Debug.Log("Called Pads.SaveScratchPad");
        }
    }
}
