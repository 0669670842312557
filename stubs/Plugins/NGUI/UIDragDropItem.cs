// Stand-in for NGUI's UIDragDropItem and UIDragDropContainer: drag an item and drop it under a container (or back).
using UnityEngine;

/// <summary>
/// An item dragged by UICamera's drag events, or by hand: StartDragging, OnDragDropMove,
/// OnDragDropRelease(surface). On release it goes under the UIDragDropContainer found on the surface
/// or its parents (its reparentTarget, else the container itself), or back under its old parent.
/// </summary>
public class UIDragDropItem : MonoBehaviour
{
    public enum Restriction
    {
        None,
        Horizontal,
        Vertical,
    }

    /// <summary>Horizontal or Vertical: moves only along that axis.</summary>
    public Restriction restriction = Restriction.None;
    /// <summary>A copy is dragged (and removed on release) instead of the item.</summary>
    public bool cloneOnDrag;

    protected Transform mTrans;
    protected Transform mParent;
    protected Collider mCollider;
    protected UIDragScrollView mDragScrollView;
    protected UIGrid mGrid;
    protected UITable mTable;
    protected UICamera.MouseOrTouch mTouch;
    protected bool mDragging;

    UIDragDropItem mDragged;
    UIDragDropItem mOriginal;

    /// <summary>Whether the item is being dragged.</summary>
    public bool isDragging
    {
        get { return mDragging; }
    }

    protected virtual void Awake()
    {
        mTrans = transform;
        mCollider = GetComponent<Collider>();
        mDragScrollView = GetComponent<UIDragScrollView>();
    }

    protected virtual void Start()
    {
        mParent = mTrans.parent;
        mGrid = NGUITools.FindInParents<UIGrid>(mParent);
        mTable = NGUITools.FindInParents<UITable>(mParent);
    }

    /// <summary>
    /// Starts a drag and returns the item being dragged: this one, or with cloneOnDrag a copy made
    /// beside it. Null when the item is disabled.
    /// </summary>
    public UIDragDropItem StartDragging()
    {
        if (!enabled)
        {
            return null;
        }
        if (mDragged != null)
        {
            return mDragged;
        }
        if (cloneOnDrag && mOriginal == null)
        {
            GameObject copy = Instantiate(gameObject, mTrans.parent);
            copy.transform.localPosition = mTrans.localPosition;
            copy.transform.localRotation = mTrans.localRotation;
            copy.transform.localScale = mTrans.localScale;
            UIDragDropItem item = (UIDragDropItem)copy.GetComponent(GetType());
            item.mOriginal = this;
            item.mTrans = copy.transform;
            mDragged = item;
            item.mDragged = item;
            item.OnDragDropStart();
            return item;
        }
        mDragged = this;
        OnDragDropStart();
        return this;
    }

    /// <summary>The drag begins: the collider and drag-scrolling are off, and the parent is remembered.</summary>
    protected virtual void OnDragDropStart()
    {
        if (mTrans == null)
        {
            mTrans = transform;
        }
        mDragging = true;
        mTouch = UICamera.currentTouch ?? new UICamera.MouseOrTouch();
        if (mCollider != null)
        {
            mCollider.enabled = false;
        }
        if (mDragScrollView != null)
        {
            mDragScrollView.enabled = false;
        }
        mParent = mTrans.parent;
        mGrid = NGUITools.FindInParents<UIGrid>(mParent);
        mTable = NGUITools.FindInParents<UITable>(mParent);
    }

    /// <summary>Moves the dragged item by delta (local units), along one axis when restricted.</summary>
    public virtual void OnDragDropMove(Vector2 delta)
    {
        if (restriction == Restriction.Horizontal)
        {
            delta.y = 0f;
        }
        else if (restriction == Restriction.Vertical)
        {
            delta.x = 0f;
        }
        mTrans.localPosition += new Vector3(delta.x, delta.y, 0f);
    }

    /// <summary>
    /// The drop on surface (may be null). The item goes under the container found on the surface or
    /// its parents (container.reparentTarget, else the container), at z 0, or back under its old
    /// parent; its grid or table is laid out again. A dragged copy is removed instead. Then OnDragDropEnd.
    /// </summary>
    public virtual void OnDragDropRelease(GameObject surface)
    {
        if (!cloneOnDrag)
        {
            if (mTrans == null)
            {
                mTrans = transform;
            }
            mTouch = null;
            if (mCollider != null)
            {
                mCollider.enabled = true;
            }

            UIDragDropContainer container = surface != null ? NGUITools.FindInParents<UIDragDropContainer>(surface) : null;
            if (container != null)
            {
                mTrans.parent = container.reparentTarget != null ? container.reparentTarget : container.transform;
                Vector3 p = mTrans.localPosition;
                mTrans.localPosition = new Vector3(p.x, p.y, 0f);
            }
            else
            {
                mTrans.parent = mParent;
            }

            mParent = mTrans.parent;
            mGrid = NGUITools.FindInParents<UIGrid>(mParent);
            mTable = NGUITools.FindInParents<UITable>(mParent);
            if (mDragScrollView != null)
            {
                mDragScrollView.enabled = true;
            }
            NGUITools.MarkParentAsChanged(gameObject);
            if (mTable != null)
            {
                mTable.repositionNow = true;
            }
            if (mGrid != null)
            {
                mGrid.Reposition();
            }
        }
        else
        {
            NGUITools.Destroy(gameObject);
        }
        OnDragDropEnd();
    }

    /// <summary>The drag is over.</summary>
    protected virtual void OnDragDropEnd()
    {
        mDragging = false;
        mDragged = null;
        if (mOriginal != null)
        {
            mOriginal.mDragged = null;
        }
    }

    // UICamera's drag events.

    public void OnDragStart()
    {
        StartDragging();
    }

    public void OnDrag(Vector2 delta)
    {
        if (mDragged != null)
        {
            mDragged.OnDragDropMove(delta);
        }
    }

    /// <summary>Drops the dragged item on what is under the pointer (UICamera.currentTouch.current).</summary>
    public void OnDragEnd()
    {
        UIDragDropItem item = mDragged;
        if (item == null)
        {
            return;
        }
        GameObject surface = UICamera.currentTouch != null ? UICamera.currentTouch.current : null;
        item.OnDragDropRelease(surface);
        // A release that does not end the drag itself (an override) is ended here.
        if (item.mDragging)
        {
            item.OnDragDropEnd();
        }
        mDragged = null;
    }
}

public class UIDragDropContainer : MonoBehaviour
{
    /// <summary>Where dropped items go (this object when null).</summary>
    public Transform reparentTarget;
}
