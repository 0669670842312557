// Stand-in for NGUI's UICamera: the UI event sender (hover, press, select, click, drag), its statics and the runner's pointer.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The component on the UI camera and the static event sender. UI objects get OnHover, OnPress,
/// OnSelect, OnClick and OnDrag* as messages; hoveredObject and selectedObject send theirs when set.
/// The runner's pointer: Click, Hover, Press, Drag (and Notify for a single message). Once a frame,
/// when the mouse has moved, the UI collider under it becomes hoveredObject.
/// </summary>
public class UICamera : MonoBehaviour
{
    public enum MouseButton
    {
        LeftMouse = 0,
        RightMouse = 1,
        MiddleMouse = 2,
    }

    /// <summary>One pointer (mouse or finger): where it is and what is under, pressed or dragged by it.</summary>
    public class MouseOrTouch
    {
        public Vector2 pos;
        public Vector2 delta;
        /// <summary>The UI object under the pointer.</summary>
        public GameObject current;
        public GameObject pressed;
        public GameObject dragged;
    }

    public delegate void BoolDelegate(GameObject go, bool state);

    /// <summary>Called for every press and release, with the object pressed.</summary>
    public static BoolDelegate onPress;

    /// <summary>The pointer of the event being sent, else null.</summary>
    public static MouseOrTouch currentTouch;

    /// <summary>The last hit found by Raycast.</summary>
    public static RaycastHit lastHit;

    /// <summary>The screen position of the last event (the mouse position, updated every frame).</summary>
    public static Vector2 lastEventPosition;

    static readonly List<UICamera> sList = new List<UICamera>();
    static GameObject sHovered;
    static GameObject sSelected;
    static Vector3 sLastMouse;
    static int sLastFrame = -1;

    /// <summary>The camera of the first active UICamera.</summary>
    public static Camera currentCamera
    {
        get
        {
            foreach (UICamera uiCamera in sList)
            {
                if (uiCamera != null && uiCamera.enabled && uiCamera.gameObject.activeInHierarchy)
                {
                    Camera cam = uiCamera.GetComponent<Camera>();
                    if (cam != null)
                    {
                        return cam;
                    }
                }
            }
            return null;
        }
    }

    /// <summary>
    /// The object under the pointer. Setting it sends OnHover(false) to the old one and
    /// OnHover(true) to the new one (even when it is the same object).
    /// </summary>
    public static GameObject hoveredObject
    {
        get { return sHovered; }
        set
        {
            GameObject old = sHovered;
            sHovered = value;
            if (old != null)
            {
                Notify(old, "OnHover", false);
            }
            if (value != null)
            {
                Notify(value, "OnHover", true);
            }
        }
    }

    /// <summary>
    /// The object with keyboard focus. Changing it sends OnSelect(false) to the old one and
    /// OnSelect(true) to the new one.
    /// </summary>
    public static GameObject selectedObject
    {
        get { return sSelected; }
        set
        {
            if (ReferenceEquals(sSelected, value))
            {
                return;
            }
            GameObject old = sSelected;
            sSelected = value;
            if (old != null)
            {
                Notify(old, "OnSelect", false);
            }
            if (value != null)
            {
                Notify(value, "OnSelect", true);
            }
        }
    }

    /// <summary>Sends funcName (with obj, when not null) to every component of an active object.</summary>
    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (go == null || !go.activeInHierarchy)
        {
            return;
        }
        if (obj == null)
        {
            go.SendMessage(funcName, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// True when events can reach the object: it is active, not scaled to nothing (in a closed menu)
    /// and its collider, if any, is enabled.
    /// </summary>
    public static bool CanReceive(GameObject go)
    {
        if (go == null || !go.activeInHierarchy || go.transform.lossyScale.x * go.transform.lossyScale.y == 0f)
        {
            return false;
        }
        Collider col = go.GetComponent<Collider>();
        return col == null || col.enabled;
    }

    // ---- The runner's pointer ----

    /// <summary>The pointer moves onto (true) or off (false) the object.</summary>
    public static void Hover(GameObject go, bool isOver)
    {
        if (isOver)
        {
            if (CanReceive(go))
            {
                hoveredObject = go;
            }
        }
        else if (sHovered == go)
        {
            hoveredObject = null;
        }
        else
        {
            Notify(go, "OnHover", false);
        }
    }

    /// <summary>
    /// A press (true) or release (false) on the object. A press selects it; both call onPress and
    /// send OnPress. Returns false when events cannot reach the object.
    /// </summary>
    public static bool Press(GameObject go, bool isPressed)
    {
        if (!CanReceive(go))
        {
            return false;
        }
        MouseOrTouch previous = currentTouch;
        currentTouch = new MouseOrTouch { pos = lastEventPosition, current = go, pressed = go };
        try
        {
            if (isPressed)
            {
                selectedObject = go;
            }
            if (onPress != null)
            {
                onPress(go, isPressed);
            }
            Notify(go, "OnPress", isPressed);
        }
        finally
        {
            currentTouch = previous;
        }
        return true;
    }

    /// <summary>A click: press, release, then OnClick. Returns false when events cannot reach the object.</summary>
    public static bool Click(GameObject go)
    {
        if (!Press(go, true))
        {
            return false;
        }
        Press(go, false);
        MouseOrTouch previous = currentTouch;
        currentTouch = new MouseOrTouch { pos = lastEventPosition, current = go, pressed = go };
        try
        {
            Notify(go, "OnClick", null);
        }
        finally
        {
            currentTouch = previous;
        }
        return true;
    }

    /// <summary>
    /// A drag of item onto surface: press, OnDragStart, OnDrag (by the distance from the item to the
    /// surface, in the item's parent space), OnDragOver to the surface, OnDragEnd (currentTouch.current
    /// is the surface, where UIDragDropItem drops), OnDrop to the surface, release. A surface that
    /// events cannot reach is not hit: the item is dropped on nothing.
    /// Returns false when events cannot reach the item.
    /// </summary>
    public static bool Drag(GameObject item, GameObject surface)
    {
        if (!Press(item, true))
        {
            return false;
        }
        MouseOrTouch previous = currentTouch;
        MouseOrTouch touch = new MouseOrTouch { pos = lastEventPosition, current = item, pressed = item, dragged = item };
        currentTouch = touch;
        try
        {
            Notify(item, "OnDragStart", null);
            if (surface != null)
            {
                Transform t = item.transform;
                Vector3 to = t.parent != null ? t.parent.InverseTransformPoint(surface.transform.position) : surface.transform.position;
                touch.delta = to - t.localPosition;
            }
            Notify(item, "OnDrag", touch.delta);
            touch.current = CanReceive(surface) ? surface : null;
            Notify(touch.current, "OnDragOver", item);
            Notify(item, "OnDragEnd", null);
            Notify(touch.current, "OnDrop", item);
        }
        finally
        {
            currentTouch = previous;
        }
        Press(item, false);
        return true;
    }

    // ---- Raycasts into the UI ----

    /// <summary>
    /// Looks for a UI collider (on this camera's layer) under a screen position; the hit is kept in
    /// lastHit. Among hits, the widget with the highest depth wins, then the nearest.
    /// </summary>
    public static bool Raycast(Vector3 inPos)
    {
        lastEventPosition = inPos;
        GameObject found = null;
        int bestDepth = int.MinValue;
        float bestDistance = float.MaxValue;
        foreach (UICamera uiCamera in sList)
        {
            if (uiCamera == null || !uiCamera.enabled || !uiCamera.gameObject.activeInHierarchy)
            {
                continue;
            }
            Camera cam = uiCamera.GetComponent<Camera>();
            if (cam == null)
            {
                continue;
            }
            foreach (RaycastHit hit in Physics.RaycastAll(cam.ScreenPointToRay(inPos)))
            {
                if (hit.collider == null || hit.collider.gameObject.layer != uiCamera.gameObject.layer)
                {
                    continue;
                }
                UIWidget widget = hit.collider.GetComponent<UIWidget>();
                int depth = widget != null ? widget.depth : int.MinValue + 1;
                if (depth > bestDepth || (depth == bestDepth && hit.distance < bestDistance))
                {
                    bestDepth = depth;
                    bestDistance = hit.distance;
                    found = hit.collider.gameObject;
                    lastHit = hit;
                }
            }
            if (found != null)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>Raycasts at the pointer's position and puts what it finds (or null) in touch.current.</summary>
    public static void Raycast(MouseOrTouch touch)
    {
        touch.current = Raycast(touch.pos) ? lastHit.collider.gameObject : null;
    }

    // ---- The component ----

    protected virtual void OnEnable()
    {
        if (!sList.Contains(this))
        {
            sList.Add(this);
        }
    }

    protected virtual void OnDisable()
    {
        sList.Remove(this);
    }

    /// <summary>Once a frame: follows the mouse; when it has moved, the object under it becomes hoveredObject.</summary>
    protected virtual void Update()
    {
        if (sLastFrame == Time.frameCount)
        {
            return;
        }
        sLastFrame = Time.frameCount;
        sList.RemoveAll(c => c == null);

        Vector3 mouse = Input.mousePosition;
        if (mouse == sLastMouse)
        {
            return;
        }
        sLastMouse = mouse;
        GameObject under = Raycast(mouse) ? lastHit.collider.gameObject : null;
        lastEventPosition = mouse;
        if (under != sHovered)
        {
            hoveredObject = under;
        }
    }
}
