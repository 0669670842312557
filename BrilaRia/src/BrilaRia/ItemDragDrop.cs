/*
 * Handles the release of a dragged inventory item on an NGUI surface. On release it looks for a
 * drop container and decides from the item's assignment whether to reparent the item there. For
 * the inventory sub-menu container it also checks the item's type, orbit state, location and last
 * action. It then either locks the item in as a compact assigned icon or sends it back to a grid.
 * The parent, grid and table references inherited from UIDragDropItem are refreshed last, so later
 * drags start from the new parent.
 */
using UnityEngine;

namespace BrilaRia
{
    public class ItemDragDrop : UIDragDropItem
    {
        /// <summary>
        /// Cloned drags never reparent: the clone is destroyed at the end. For a non-clone, both
        /// flags stay false unless a container is found and the item carries an
        /// InventoryItemController.
        /// </summary>
        public override void OnDragDropRelease(GameObject surface)
        {
            if (!this.cloneOnDrag)
            {

                bool flag_acceptable = false;
                bool flag_acceptable_absorb = false;

                // Resets the touch record so the finished drag no longer holds the pointer.
                mTouch = new UICamera.MouseOrTouch();

                // Restore the trigger
                if (mCollider != null)
                    mCollider.enabled = true;

                // Find the container under the touch event
                UIDragDropContainer container = (surface != null) ? NGUITools.FindInParents<UIDragDropContainer>(surface) : null;
                if (container != null)
                {
                    // Acceptable means the item's space object is unassigned, i.e. AssignedTo is
                    // null or empty. Without an InventoryItemController the flag stays false.
                    flag_acceptable = GetComponent<InventoryItemController>() ? GetComponent<InventoryItemController>().InternalSpaceObject.AssignedTo == null || GetComponent<InventoryItemController>().InternalSpaceObject.AssignedTo == string.Empty : false;
                    // Absorb means the item is already assigned to the object the inventory
                    // sub-menu is showing, matched by ObjectId. An item assigned anywhere else
                    // gets neither flag and falls to the snap-back branch.
                    flag_acceptable_absorb = GetComponent<InventoryItemController>() ? GetComponent<InventoryItemController>().InternalSpaceObject.AssignedTo != null && GetComponent<InventoryItemController>().InternalSpaceObject.AssignedTo.Equals(MenuController.InventorySubMenu.GetComponent<InventorySubMenuController>().SubMenuSpaceObject.ObjectId) : false;
                }

                // Either flag lets the item move into the container. The sub-menu branch below can
                // still move it out again.
                if (container != null && (flag_acceptable || flag_acceptable_absorb))
                {
                    // Container found -- parent this object to the container

                    if (mTrans == null)
                        mTrans = transform;

                    mTrans.parent = (container.reparentTarget != null) ? container.reparentTarget : container.transform;
                    // Zeroes local z so the reparented widget sits on the container's plane.
                    mTrans.localPosition = new Vector3(mTrans.localPosition.x, mTrans.localPosition.y, 0);

                    // If the container is the InventorySubMenu

                    if (container.name.Contains("InventorySubMenu"))
                    {

                        // Only a RocketShip inventory accepts Products. For any other inventory
                        // type the list stays empty, so every drop into the sub-menu is refused by
                        // the check below.
                        var acceptable = new System.Collections.Generic.List<System.Type>();

                        var type = MenuController.CurrentSpaceObject.InventoryType;
                        if (type == Enumerations.InventoryType.RocketShip) acceptable.Add(typeof(Product));

                        var sObj = GetComponent<InventoryItemController>().InternalSpaceObject;

                        // A refused item goes back to the parent it was dragged from, and the
                        // alert names the first reason that applies.
                        if (!acceptable.Contains(sObj.GetType()) || GetComponent<InventoryItemController>().InternalSpaceObject.InOrbit)
                        {

                            transform.parent = mParent;

                            if (!acceptable.Contains(sObj.GetType()))
                                ModalAlertMenuController.ShowAlert("You cannot put that there.", "Close");

                            else if (GetComponent<InventoryItemController>().InternalSpaceObject.InOrbit)
                                ModalAlertMenuController.ShowAlert("That object is already in orbit!", "Close");

                            else
                                ModalAlertMenuController.ShowAlert("You may not do that.", "Close");

                        }

                        else
                        {

                            // Reached only in the absorb case. The alert names the current owner,
                            // but the checks below still run. The owner's name comes from the last
                            // matching entry in SpaceObjectList, or stays "something" if none
                            // matches.
                            if (!flag_acceptable)
                            {
                                var message = "This {0} is assigned to {1}";
                                var SpaceObjectName = "something";
                                var objectId = GetComponent<InventoryItemController>().InternalSpaceObject.AssignedTo;
                                foreach (var item in IOController.SpaceObjectList)
                                    if (item.ObjectId == objectId)
                                        SpaceObjectName = item.Name;
                                ModalAlertMenuController.ShowAlert(string.Format(message, GetComponent<InventoryItemController>().InternalSpaceObject.Name, SpaceObjectName), "Close");
                            }

                            // Only the first two coordinates are compared. A mismatch returns the
                            // item to the inventory menu's grid, which is flagged to re-layout.
                            if (sObj.Coordinates[0] != MenuController.CurrentSpaceObject.Coordinates[0] || sObj.Coordinates[1] != MenuController.CurrentSpaceObject.Coordinates[1])
                            {
                                ModalAlertMenuController.ShowAlert(string.Format("{0} is not in the same location", sObj.Name), "Close");
                                var grid = MenuController.InventoryMenu.GetComponentInChildren<UIGrid>();
                                mTrans.parent = grid.transform;
                                grid.repositionNow = true;
                            }

                            else if (sObj.LastAction == Enumerations.Action.Mining)
                            {
                                ModalAlertMenuController.ShowAlert(string.Format("{0} is not ready yet", sObj.Name), "Close");
                                var grid = MenuController.InventoryMenu.GetComponentInChildren<UIGrid>();
                                mTrans.parent = grid.transform;
                                grid.repositionNow = true;
                            }

                            else
                            {
                                // Accepted: the item shrinks by tween, loses its
                                // click-to-open-submenu handler and its drag component, so it
                                // can't be dragged again. Unity defers Destroy, so the rest of
                                // this method still runs.
                                GetComponent<TweenWidth>().PlayForward();
                                GetComponent<TweenHeight>().PlayForward();
                                GetComponent<TweenScale>().PlayForward();
                                GetComponent<UIEventTrigger>().Remove("onClick", "OpenInventorySubMenu");
                                Destroy(GetComponent<ItemDragDrop>());
                                GetComponent<InventoryItemController>().ButtonsActive = false;

                                // Hides every child except the image, name, overlay and border,
                                // leaving a compact icon.
                                foreach (Transform child in transform)
                                {
                                    if (!child.name.Contains("Image") &&
                                        !child.name.Contains("ChemName") &&
                                        !child.name.Contains("Overlay") &&
                                        !child.name.Equals("ItemBorder"))
                                        child.gameObject.SetActive(false);
                                }

                                // When the sub-menu object's last action is not Mission, clicking
                                // the icon opens the yes/no popup, initialised with this item's
                                // controller.
                                if (!MenuController.InventorySubMenuController.SubMenuSpaceObject.LastAction.Equals(Enumerations.Action.Mission))
                                {
                                    GetComponent<UIEventTrigger>().Add("onClick", MenuController.Instance, "OpenPopUpMenu", MenuController.YesNoMenu);
                                    GetComponent<UIEventTrigger>().Add("onClick", MenuController.YesNoMenu.GetComponent<YesNoMenuController>(), "InitializeYesNoMenu", GetComponent<InventoryItemController>());
                                }

                                GetComponent<InventoryItemController>().AssignParent();

                            }

                        }

                    }

                }
                else
                {
                    // No container, or the item's assignment fits neither flag: snap back to the
                    // original parent. The buy menu gets to position the snapped item itself.
                    mTrans.parent = mParent;

                    if (MenuController.CurrentMenu.Equals(MenuController.BuyMenu))
                        MenuController.BuyMenu.GetComponent<BuyMenuController>().OnDropSnap(transform);
                }

                // A panel was added
                if (GetComponent<UIPanel>() != null)
                {
                    Debug.Log("Panel depth for " + GetComponent<UIPanel>().name + " before decrease: " + GetComponent<UIPanel>().depth);
                    // Lowers the panel depth by one and logs the value before and after.
                    --GetComponent<UIPanel>().depth;
                    Debug.Log("Panel depth for " + GetComponent<UIPanel>().name + " after decrease: " + GetComponent<UIPanel>().depth);
                }

                // Update the parent references
                mParent = mTrans.parent;
                // Grid and table are looked up from the new parent, so only the layout the item
                // landed in is refreshed below.
                mGrid = NGUITools.FindInParents<UIGrid>(mParent);
                mTable = NGUITools.FindInParents<UITable>(mParent);

                // Re-enable the drag scroll view script
                if (mDragScrollView != null)
                    mDragScrollView.enabled = true;

                // Notify the widgets that the parent has been changed and that they need to be updated
                NGUITools.MarkParentAsChanged(gameObject);

                // Re-arrange the table
                if (mTable != null)
                    mTable.repositionNow = true;

                // Re-position the grid
                if (mGrid != null)
                    mGrid.Reposition();


            }
            else
            {
                NGUITools.Destroy(gameObject);
            }
            

        }

    }
}
