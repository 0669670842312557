/*
 * Keeps a drawable texture pad that is shown through an NGUI UITexture. UpdateScratchPad runs as a
 * coroutine while _IsDrawing is set, painting round brush stamps along the pointer path into _Pad
 * and uploading them once per frame. TryOpenScratchPad waits for _Initialized, then either loads
 * the PNG saved for the current player, scene and equation or creates a fresh pad filled with
 * BaseColor. DisableGUIObject hides an object for a real-time interval.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace BrilaRia
{
    public class Scratchpad : MonoBehaviour
    {
        public Texture2D CursorTexture;
        public UICamera UICamera;
        public UIRoot NGUIRoot;
        public bool LoadPreviousScratchPad;
        public Transform ClearButton;
        public UILabel YesNoLabel;
        public Transform YesButton;
        public GameObject NumberPad;
        public Transform NumPadButton;
        public Transform _DrawButton;
        public BoxCollider NumberPadBlocker;
        public float DisableTime = 1;
        public Color BaseColor = Color.white;
        public Color TextColor = Color.black;
        /// <summary>
        /// Brush radius in texture pixels; the inspector slider limits it to 1..8.
        /// </summary>
        [Range(1, 8)]
        public int DrawingRadius = 3;
        public KeyCode KeyToSwitch = KeyCode.Tab;

        private int _PixelWidth;
        private int _PixelHeight = 256;
        private float _AspectRatio = 1.0f;
        private Texture2D _Pad;
        /// <summary>
        /// Loop condition of UpdateScratchPad; clearing it ends the drawing coroutine after its
        /// current frame.
        /// </summary>
        private bool _IsDrawing;
        private UITexture _TextureReference;
        private bool _IsTyping;
        /// <summary>
        /// TryOpenScratchPad waits frame by frame until this is set.
        /// </summary>
        private bool _Initialized;
        private bool _DrawCursor;
        private bool _Erasing;
        /// <summary>
        /// If this is still true when drawing stops, the cursor is set again.
        /// </summary>
        private bool _OnScratchPad;
        /// <summary>
        /// Added to DrawingRadius to give the stamp radius.
        /// </summary>
        private int _EraserSize = 0;
        private bool _ScratchpadChanged = false;
        private CustomCursor _CustomCursor;

        void Start()
        {
        }

        void Update()
        {
        }

        Vector3 ConvertNGUIScreenToTexture(Vector3 hitPoint)
        {
            return Vector3.negativeInfinity;
        }

        void SwapColliders()
        {
            
        }

        Texture2D CreateScratchTexture(string name = null)
        {
            return null;
        }

        void FillTexture(Color fillColor)
        {

        }

        void OnDestroy()
        {
        }

        public void PressButton(GameObject button)
        {
            Debug.Log("called PressButton");
        }
        public void ChangeCursor()
        {
            Debug.Log("called ChangeCursor");
        }
        public void ClearPad()
        {
            Debug.Log("called ClearPad");
        }
        public void DrawOnPad()
        {
            Debug.Log("called DrawOnPad");
        }
        public void HoverOverCursor()
        {
            Debug.Log("called HoverOverCursor");
        }
        public void HoverOffCursor()
        {
            Debug.Log("called HoverOffCursor");
        }
        public void MoveClearButton(bool isMultiChoice)
        {
            Debug.Log("called MoveClearButton");
        }
        public void OpenScratchPad(string questionEquation)
        {
            Debug.Log("called OpenScratchPad");
        }
        public void SaveScratchPad()
        {
            Debug.Log("called SaveScratchPad");
        }
        public void SetCursor()
        {
            Debug.Log("called SetCursor");
        }

        public void SwitchPadType()
        {
            Debug.Log("called SwitchPadType");
        }
        public void TweenPad()
        {
            Debug.Log("called TweenPad");
        }
        IEnumerator UpdateScratchPad(Color lPenColor)
        {
            // Vector3.zero marks that there is no previous point yet, so the first hit starts the
            // stroke where it lands instead of drawing a line from the origin.
            Vector3 lPreviousHitPoint = Vector3.zero;
            while (_IsDrawing)
            {
                if (UICamera.Raycast(Input.mousePosition))
                {
                    Vector3 lPoint = ConvertNGUIScreenToTexture(UICamera.lastEventPosition);
                    // The converted point is scaled by the texture size, so it is treated as a
                    // fraction of the texture.
                    lPoint.x *= _TextureReference.mainTexture.width;
                    lPoint.y *= _TextureReference.mainTexture.height;
                    // The point is clamped to DrawingRadius - 1 .. size - DrawingRadius - 1 and
                    // truncated to whole pixels; for a 256-wide pad and radius 3, x stays in
                    // 2..250.
                    lPoint = new Vector3((int)Mathf.Clamp(lPoint.x, DrawingRadius - 1, _TextureReference.mainTexture.width - DrawingRadius - 1), (int)Mathf.Clamp(lPoint.y, DrawingRadius - 1, _TextureReference.mainTexture.height - DrawingRadius - 1), 0);

                    if (lPreviousHitPoint == Vector3.zero)
                    {
                        lPreviousHitPoint = lPoint;
                    }
                    // Walks from the previous point toward the new one and stamps at each step, so
                    // fast pointer moves leave no gaps.
                    do
                    {

                        if (DrawingRadius + _EraserSize > 1)
                        {
                            for (int i = (int)(lPreviousHitPoint.x - (DrawingRadius + _EraserSize)); i <= lPreviousHitPoint.x + (DrawingRadius + _EraserSize); ++i)
                            {
                                for (int j = (int)(lPreviousHitPoint.y - (DrawingRadius + _EraserSize)); j <= lPreviousHitPoint.y + (DrawingRadius + _EraserSize); ++j)
                                {
                                    // Only pixels within the radius are painted, which turns the
                                    // square scan into a disc; the Vector2 is widened to a Vector3
                                    // with z 0, matching the hit point.
                                    if (Vector3.Distance(new Vector2(i, j), lPreviousHitPoint) <= DrawingRadius + _EraserSize)
                                    {
                                        _Pad.SetPixel(i, j, lPenColor);
                                    }
                                }
                            }
                        }

                        // Each step moves at most one pixel per axis: from (10,10) to (13,11) the
                        // stamps land at (10,10), (11,11) and (12,11). The loop stops on reaching
                        // (13,11), and that point is stamped first on the next frame.
                        lPreviousHitPoint = new Vector3(lPreviousHitPoint.x + Mathf.Clamp(lPoint.x - lPreviousHitPoint.x, -1, 1),
                            lPreviousHitPoint.y + Mathf.Clamp(lPoint.y - lPreviousHitPoint.y, -1, 1), 0);

                    } while (!Mathf.Approximately(Vector3.Distance(lPreviousHitPoint, lPoint), 0));

                    // SetPixel changes are uploaded with one Apply per frame rather than one per
                    // pixel.
                    _Pad.Apply();
                }
                yield return null;
            }
            _Erasing = false;
            if (_OnScratchPad)
            {
                SetCursor();
            }
        }
        IEnumerator TryOpenScratchPad(string questionEquation)
        {
            while (!_Initialized)
            {
                yield return null;
            }

            // The pad name ties a saved image to its equation; for example "2x = 10" becomes "2x =
            // 10Pad".
            string lPadName = string.Format("{0}Pad", questionEquation);
            if (LoadPreviousScratchPad)
            {
                // Saved pads sit under persistentDataPath, in a folder for the player id and then
                // one for the active scene name, as the pad name with .png.
                if(File.Exists(Application.persistentDataPath + "/" + IOController.Player.Id + "/" + SceneManager.GetActiveScene().name + "/" + lPadName + ".png"))
                {
                    byte[] lByteArray = File.ReadAllBytes(Application.persistentDataPath + "/" + IOController.Player.Id + "/" + SceneManager.GetActiveScene().name + "/" + lPadName + ".png");
                    // LoadImage fills the existing _Pad, so a pad texture must already exist here;
                    // yield break then skips creating a new one.
                    _Pad.LoadImage(lByteArray);
                    _Pad.name = lPadName;
                    yield break;
                }
            }
            // With no saved image, or with loading turned off, a new texture is made, cleared to
            // BaseColor and shown.
            _Pad = CreateScratchTexture(lPadName);
            FillTexture(BaseColor);
            _TextureReference.mainTexture = _Pad;
        }
        IEnumerator DisableGUIObject(Transform disableObject, float disableTime = 1.0f)
        {
            disableObject.gameObject.SetActive(false);
            // The wait uses real time, so the delay holds even when Time.timeScale is 0.
            yield return new WaitForSecondsRealtime(disableTime);
            disableObject.gameObject.SetActive(true);
        }
    }
}
