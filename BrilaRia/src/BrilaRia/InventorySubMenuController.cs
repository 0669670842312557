/*
 * Drives the inventory sub-menu for one selected space object. PopulateInventorySubMenu fills in
 * the logo, image and information text. It then rebuilds the action buttons from the object's
 * Actions and moves the inventory items assigned to that object from the main inventory grid into
 * the sub-menu grid. Items dropped on the sub-menu pass through ValidateDroppedItems, which either
 * rejects them with an alert or shrinks them and parents them. ResetPreviousAssignees undoes that
 * when the grid is refilled. Next and Previous step through IOController.SpaceObjectList with
 * wraparound and repopulate the menu, and a sale goes through a yes/no popup before
 * SellInventoryItem runs.
 */
using System;
using System.Collections;
using System.Timers;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


namespace BrilaRia
{
    /// <summary>
    /// Holds the state of the panel for the object currently shown; SubMenuSpaceObject,
    /// ActionButtons and _ActionButtonSpaceObjects are all replaced together each time the menu is
    /// populated.
    /// </summary>
    public class InventorySubMenuController : MonoBehaviour
    {
        /// <summary>
        /// Set by SetInventorySubMenuButtons, so it changes on every PopulateInventorySubMenu call;
        /// ToggleButtonStatus and ValidateDroppedItems read it afterwards.
        /// </summary>
        [HideInInspector]
        public SpaceObject SubMenuSpaceObject;

        public GameObject InventoryActionButtonPrefab;
        public UISprite InventorySubMenuImage;
        public UISprite InventorySubMenuLogo;
        public UIEventTrigger InventorySubMenuCloseButton;
        public UIScrollView InventorySubMenuInformationPanel;
        public UIDragDropContainer InventorySubMenuContainer;
        public Transform InventorySubMenuGrid;
        public UILabel TotalCreditsLabel;
        public UILabel SellMenuAmountLabel;
        public UISlider SellMenuAmountBar;
        public UIEventTrigger InventorySubMeunSellButton;
        public UIEventTrigger InventorySubMenuSplitButton;
        /// <summary>
        /// Transforms of the action buttons made for the current object; cleared and refilled by
        /// SetInventorySubMenuButtons and walked by ToggleButtonStatus.
        /// </summary>
        public List<Transform> ActionButtons = new List<Transform>();

        /// <summary>
        /// Filled only for Launch, Mission and Transport buttons; CallForPerformAction looks up the
        /// clicked button's action here to find which inventory item to act on.
        /// </summary>
        private Dictionary<Enumerations.Action, SpaceObject> _ActionButtonSpaceObjects = new Dictionary<Enumerations.Action, SpaceObject>();

        /// <summary>
        /// Non-null only while the drop container is switched off for a mission;
        /// PopulateInventorySubMenu uses that as its signal to restore it.
        /// </summary>
        private Transform _ReparentTargetHolder;
        /// <summary>
        /// Each child's activeSelf as recorded by DisableChildren; it stays null until
        /// DisableChildren has run once.
        /// </summary>
        private Dictionary<Transform, bool> _WasActive;

        // Start is called before the first frame update
        void Start()
        {
            // Buttons are wired by method name; the close button passes this panel's game object
            // to MenuController.CloseSubMenu.
            InventorySubMeunSellButton.Add("onClick", this, "ConfirmSale", null);
            InventorySubMenuCloseButton.Add("onClick", MenuController.Instance, "CloseSubMenu", gameObject);
            InventorySubMenuSplitButton.Add("onClick", this, "ConfirmSplit", null);

            // Once the slide tween ends, the sprite and child panels are marked dirty so NGUI
            // redraws them at their final position.
            GetComponent<TweenPosition>().onFinished.Add(new EventDelegate(delegate ()
            {
                GetComponent<UISprite>().SetDirty();
                foreach (UIPanel lPanel in GetComponentsInChildren<UIPanel>())
                {
                    lPanel.SetDirty();
                }
                NGUITools.MarkParentAsChanged(gameObject);
            }));
        }

        /// <summary>
        /// Replaces the old action buttons with one button per non-None action of spaceObject and
        /// records spaceObject as SubMenuSpaceObject. If the last action is still cooling down, it
        /// then hides the buttons.
        /// </summary>
        private void SetInventorySubMenuButtons(SpaceObject spaceObject)
        {
            ActionButtons.Clear();

            // The old buttons are collected first, because destroying children while enumerating
            // the transform would change the list being walked; DestroyImmediate removes them now
            // rather than at frame end.
            List<GameObject> lObjsToDelete = new List<GameObject>();
            foreach (Transform lTransform in this.transform)
            {
                if (lTransform.name.Contains("SubMenuActionButton"))
                {
                    lObjsToDelete.Add(lTransform.gameObject);
                }
            }

            foreach (GameObject lGameObject in lObjsToDelete)
            {
                DestroyImmediate(lGameObject);
            }

            _ActionButtonSpaceObjects.Clear();

            SubMenuSpaceObject = spaceObject;

            // x counts the buttons placed so far and y is the current row.
            int x = 0;
            int y = 0;

            foreach (KeyValuePair<Enumerations.Action, double> kvp in spaceObject.Actions)
            {
                if (kvp.Key == Enumerations.Action.None)
                {
                    continue;
                }

                GameObject lGameObject = NGUITools.AddChild(gameObject, InventoryActionButtonPrefab);
                lGameObject.name = "SubMenuActionButton-" + kvp.Key;
                ActionButtons.Add(lGameObject.transform);
                // Three columns 106 apart starting at 79.4, with rows 33 down from -148; e.g. the
                // third button (x=2, y=0) sits at (291.4, -148) and the fourth (x=3, y=1) at
                // (79.4, -181).
                lGameObject.transform.localPosition = new Vector3(79.4f + (106 * (x % 3)), -148 - (33 * y));
                // The label holds the enum name, which CallForPerformAction parses back with
                // Enum.Parse, so this text must stay a valid Action name while that handler is
                // attached.
                lGameObject.GetComponentInChildren<UILabel>().text = kvp.Key.ToString();

                x += 1;

                // After every third button the next one starts a new row.
                if (x > 0 && x % 3 == 0)
                {
                    y += 1;
                }

                // Only Launch, Mission and Transport get event handlers; buttons for any other
                // action are created with no handlers wired here.
                switch (kvp.Key)
                {
                    case Enumerations.Action.Launch:
                    case Enumerations.Action.Mission:
                        UIEventTrigger lEventTrigger = lGameObject.GetComponent<UIEventTrigger>();
                        // Passes the trigger and object to InventoryMenuController.CreateEvent
                        // before any handler of this class is added.
                        MenuController.InventoryMenuController.CreateEvent(lEventTrigger, spaceObject);
                        GameObject lTimer = new GameObject();
                        lTimer.name = "InvSubMenuCallForAction";

                        //If it is a mission, just let the inventorypopup handle it.
                        if (!kvp.Key.Equals(Enumerations.Action.Mission))
                        {
                            // The button itself is passed as the argument so CallForPerformAction
                            // can read its label.
                            lGameObject.GetComponent<UIEventTrigger>().Add("onClick", this, "CallForPerformAction", lGameObject);
                        }

                        lTimer.transform.parent = lGameObject.transform;
                        _ActionButtonSpaceObjects.Add(kvp.Key, spaceObject);
                        break;

                    // Transport is wired the same way as Launch.
                    case Enumerations.Action.Transport:
                        UIEventTrigger lTransportEventTrigger = lGameObject.GetComponent<UIEventTrigger>();
                        MenuController.InventoryMenuController.CreateEvent(lTransportEventTrigger, spaceObject);
                        GameObject lTransportTimer = new GameObject();
                        lTransportTimer.name = "InvSubMenuCallForAction";

                        if (!kvp.Key.Equals(Enumerations.Action.Mission))
                        {
                            lGameObject.GetComponent<UIEventTrigger>().Add("onClick", this, "CallForPerformAction", lGameObject);
                        }

                        lTransportTimer.transform.parent = lGameObject.transform;
                        _ActionButtonSpaceObjects.Add(kvp.Key, spaceObject);

                        break;

                    default:
                        break;
                }
            }

            // Remaining cooldown = time for LastAction minus seconds since LastActionTime; e.g. 60
            // s with the action started 20 s ago leaves 40 > 0, so the buttons are hidden. If
            // LastAction has no entry, TryGetValue yields 0 and the buttons stay as they are.
            Double lTimeForAction;
            spaceObject.Actions.TryGetValue(spaceObject.LastAction, out lTimeForAction);

            if ((lTimeForAction - DateTime.Now.Subtract(spaceObject.LastActionTime).TotalSeconds) > 0)
            {
                ToggleButtonStatus(false, spaceObject.LastAction.ToString());
            }
        }

        /// <summary>
        /// Sends back to the inventory grid whatever the sub-menu grid held, then moves the
        /// inventory items whose AssignedTo equals spaceObject's ObjectId into the sub-menu's drop
        /// container. It depends on SubMenuSpaceObject already being set by
        /// SetInventorySubMenuButtons.
        /// </summary>
        private void SetInventorySubMenuAssignees(SpaceObject spaceObject)
        {
            // PopulateInventorySubMenu hid this drop area just before, so it is shown again here.
            transform.Find("InventorySubMenuDrop").gameObject.SetActive(true);

            // For a mission, the drop container is switched off and its reparentTarget is kept, so
            // that PopulateInventorySubMenu can switch the container on again next time.
            if (SubMenuSpaceObject.LastAction.Equals(Enumerations.Action.Mission))
            {
                _ReparentTargetHolder = InventorySubMenuContainer.reparentTarget;
                InventorySubMenuContainer.gameObject.SetActive(false);
            }

            Transform lInventoryMenuGrid = MenuController.InventoryMenuController.InventoryMenuGrid.transform;

            // The children are copied into an array first, because ResetPreviousAssignees
            // reparents each one and would otherwise alter InventorySubMenuGrid's child list
            // during enumeration.
            Transform[] lChildren = new Transform[InventorySubMenuGrid.childCount];
            for (int i = 0; i < lChildren.Length; i++)
            {
                lChildren[i] = InventorySubMenuGrid.GetChild(i);
            }

            foreach (Transform lTransform in lChildren)
            {
                ResetPreviousAssignees(lTransform);
            }

            List<Transform> lTransforms = new List<Transform>();

            // The matches are collected before any are moved, since the next loop reparents them
            // out of the grid being enumerated; every child is assumed to have an
            // InventoryItemController.
            foreach (Transform lTransform in lInventoryMenuGrid)
            {
                if (lTransform.GetComponent<InventoryItemController>().InternalSpaceObject.AssignedTo == spaceObject.ObjectId)
                {
                    lTransforms.Add(lTransform);
                }
            }

            foreach (Transform lTransform in lTransforms)
            {
                if (lTransform.GetComponent<UIDragDropItem>())
                {
                    //Need to throw the transforms inside of their actual drop object...Otherwise the grid doesn't respond.
                    lTransform.GetComponent<UIDragDropItem>().OnDragDropRelease(transform.Find("InventorySubMenuDrop/InventorySubMenuContainer").gameObject);
                }

                // Dragging the moved item now scrolls the sub-menu's scroll view instead of the
                // inventory one.
                lTransform.GetComponent<UIDragScrollView>().scrollView = InventorySubMenuGrid.GetComponentInParent<UIScrollView>();
            }

            // Repositions the inventory grid to close the gaps left by the items that were moved
            // out.
            MenuController.InventoryMenu.GetComponent<InventoryMenuController>().RepositionGrid(0.2f);
        }

        /// <summary>
        /// Turns the clicked button's label back into an Action, takes the space object recorded
        /// for it, and calls SaveSetActionTimeAndBar on the first inventory item holding that
        /// object. If the action has no entry, the object is null, no item matches, and nothing
        /// happens; a label that is not an Action name makes Enum.Parse throw.
        /// </summary>
        public void CallForPerformAction(GameObject actionButton)
        {
            SpaceObject lSpaceObject;
            foreach (InventoryItemController lInventoryItemController in MenuController.InventoryMenu.GetComponentsInChildren<InventoryItemController>())
            {
                string lAction = actionButton.GetComponentInChildren<UILabel>().text;
                Enumerations.Action lEnumAction = (Enumerations.Action)Enum.Parse(typeof(Enumerations.Action), lAction);
                _ActionButtonSpaceObjects.TryGetValue(lEnumAction, out lSpaceObject);

                if (lInventoryItemController.InternalSpaceObject.Equals(lSpaceObject))
                {
                    lInventoryItemController.SaveSetActionTimeAndBar(lEnumAction);
                    break;
                }
            }
        }

        public void ConfirmSplit()
        {

        }

        /// <summary>
        /// Reverses what ValidateDroppedItems did to an item and puts it back under the inventory
        /// grid with its normal click, drag and child visibility.
        /// </summary>
        public void ResetPreviousAssignees(Transform previousAssignee)
        {
            // Plays back the width and height tweens that ValidateDroppedItems played forward;
            // scale is reset directly instead of through its tween.
            previousAssignee.GetComponent<TweenWidth>().PlayReverse();
            previousAssignee.GetComponent<TweenHeight>().PlayReverse();
            previousAssignee.localScale = Vector3.one;

            // Clicking the item opens the sub-menu again.
            previousAssignee.GetComponent<UIEventTrigger>().Add("onClick", previousAssignee.GetComponent<InventoryItemController>(), "OpenInventorySubMenu", null);
            // Adds a fresh UIDragDropItem component, restricted to horizontal dragging.
            previousAssignee.gameObject.AddComponent<UIDragDropItem>().restriction = UIDragDropItem.Restriction.Horizontal;
            previousAssignee.GetComponent<InventoryItemController>().ButtonsActive = true;

            foreach (Transform lChild in previousAssignee)
            {
                // Progress bar children are left in whatever state they are in; every other child
                // is shown again.
                if (!lChild.name.Contains("ProgressBar"))
                {
                    lChild.gameObject.SetActive(true);
                }
            }

            // Removes the popup handlers that ValidateDroppedItems adds for non-mission
            // assignments.
            previousAssignee.GetComponent<UIEventTrigger>().Remove("onClick", "OpenPopUpMenu");
            previousAssignee.GetComponent<UIEventTrigger>().Remove("onClick", "InitializeYesNoMenu");

            Destroy(previousAssignee.GetComponent<SpringPosition>()); //Loses effect once parenting is transferred.
            previousAssignee.parent = MenuController.InventoryMenuController.InventoryMenuGrid.transform;
            // This must come after the reparent, because the scroll view is looked up from the new
            // parent.
            previousAssignee.GetComponent<UIDragScrollView>().scrollView = NGUITools.FindInParents<UIScrollView>(previousAssignee);

            // Tells NGUI the parent changed, so widgets find their new panel.
            NGUITools.MarkParentAsChanged(previousAssignee.gameObject);
        }

        /// <summary>
        /// Moves MenuController.CurrentSpaceObject one step through SpaceObjectList with wraparound
        /// and repopulates the menu. With Count 3, next from index 2 gives 0 and previous from 0
        /// gives 2. If the current object is not found (-1), next gives 0 and previous gives
        /// Count-1. With one object or none, nothing happens.
        /// </summary>
        private void ChangeInventoryItem(bool moveToNext = false)
        {
            if (IOController.SpaceObjectList.Count > 1)
            {
                int lCurrentObject = IOController.SpaceObjectList.FindIndex(x => x.ObjectId == MenuController.CurrentSpaceObject.ObjectId);
                
                if (moveToNext)
                {
                    if (lCurrentObject < IOController.SpaceObjectList.Count - 1)
                    {
                        lCurrentObject += 1;
                    }
                    else
                    {
                        lCurrentObject = 0;
                    }
                }
                else
                {
                    if (lCurrentObject > 0)
                    {
                        lCurrentObject -= 1;
                    }
                    else
                    {
                        lCurrentObject = IOController.SpaceObjectList.Count - 1;
                    }
                }

                MenuController.CurrentSpaceObject = IOController.SpaceObjectList[lCurrentObject];

                PopulateInventorySubMenu(IOController.SpaceObjectList[lCurrentObject]);
            }
        }

        public void Collect()
        {
        }

        /// <summary>
        /// Opens the yes/no popup and sets it up for a sale; the sale itself is carried out by
        /// SellInventoryItem.
        /// </summary>
        public void ConfirmSale()
        {
            MenuController.Instance.OpenPopUpMenu(MenuController.YesNoMenu);
            MenuController.YesNoMenu.GetComponent<YesNoMenuController>().InitSaleYesNoMenu();
        }

        public void NextInventoryItem()
        {
            ChangeInventoryItem(true);
        }

        public void PreviousInventoryItem()
        {
            ChangeInventoryItem(false);
        }

        /// <summary>
        /// Adds the cost of MenuController.CurrentSpaceObject (not SubMenuSpaceObject) to the
        /// credits, destroys that object from the inventory, then closes the popup.
        /// </summary>
        public void SellInventoryItem()
        {
            MenuController.MainMenu.GetComponent<MainMenuController>().UpdateCredits(MenuController.CurrentSpaceObject.Cost);
            MenuController.InventoryMenu.GetComponent<InventoryMenuController>().DestroyCurrentSpaceObject();
            MenuController.Instance.CloseCurrentPopUpMenu();
        }

        public void SplitMineral()
        {
        }

        /// <summary>
        /// Fills the whole panel for spaceObject. Steps: close any popup, restore the container,
        /// sell panel, logo and image, info text, hide the drop area, reset the scroll, then
        /// buttons and assignees. Buttons must come before assignees, since
        /// SetInventorySubMenuAssignees reads SubMenuSpaceObject, which SetInventorySubMenuButtons
        /// sets.
        /// </summary>
        public void PopulateInventorySubMenu(SpaceObject spaceObject)
        {
            MenuController.Instance.CloseCurrentPopUpMenu();

            // This switches on the drop container that was disabled for a mission and restores the
            // saved reparentTarget, so drops work again for the new item.
            if (_ReparentTargetHolder != null)
            {
                InventorySubMenuContainer.gameObject.SetActive(true);
                InventorySubMenuContainer.GetComponent<UIDragDropContainer>().reparentTarget = _ReparentTargetHolder;
                _ReparentTargetHolder = null;
            }

            // The sell panel is shown only for Product objects.
            if (spaceObject.InventoryType == Enumerations.InventoryType.Product)
            {
                transform.Find("SellMenuPanel").gameObject.SetActive(true);
                UpdateSellPopUpMenu();
            }
            else
            {
                transform.Find("SellMenuPanel").gameObject.SetActive(false);
            }

            //Left
            InventorySubMenuLogo.spriteName = spaceObject.Logo + "InventoryLogo";
            // A sprite 256 wide is shown as an 86x86 square, and any other width as 344x86; if the
            // atlas has no sprite of that name, the size is left unchanged.
            if (InventorySubMenuLogo.GetAtlasSprite() != null)
            {
                int lWidth = InventorySubMenuLogo.GetAtlasSprite().width == 256 ? 86 : 344;
                InventorySubMenuLogo.SetDimensions(lWidth, 86);
            }
                

            // The image sprite name is the object type followed by "Image".
            InventorySubMenuImage.spriteName = spaceObject.SpaceObjectType + "Image";

            //Right
            string lText = "Name: " + spaceObject.Name + "\nLevel: " + 1 + "\n";

            lText += "Type: " + spaceObject.InventoryType + "\n";
            
            lText += "Cost: " + TruncMethods.TruncLargeNum(spaceObject.Cost) + "\n";
                     
            
            // Minerals get no mass line; every other type does.
            if (spaceObject.InventoryType == Enumerations.InventoryType.Mineral)
            {
            }
            else
            {
                lText += "Mass: " + TruncMethods.TruncMeasurement(spaceObject.Mass, " kg") + "\n";
            }
            // Width is shown under the label "Depth".
            lText += ("\nDimensions\n");
            lText += ("Height: " + spaceObject.Height + "m\n");
            lText += ("Length: " + spaceObject.Length + "m\n");
            lText += ("Depth: " + spaceObject.Width + "m\n");
            lText += ("Orbit: " + spaceObject.CenterOfGravity);

            // Latitude and longitude are listed only when both coordinates are nonzero and the
            // object is not in orbit; e.g. latitude 0 with a nonzero longitude shows neither.
            if (spaceObject.Coordinates[0] != 0 && spaceObject.Coordinates[1] != 0 && !spaceObject.InOrbit)
            {
                lText += ("\nLatitude: " + TruncMethods.NumberToLatitude(spaceObject.Coordinates[0]) + "\n");
                lText += ("Longitude: " + TruncMethods.NumberToLongitude(spaceObject.Coordinates[1]) + "\n");
            }

            transform.Find("InventorySubMenuInformationPanel/InventorySubMenuInformation").GetComponent<UILabel>().text = lText;

            // Hidden here and shown again by SetInventorySubMenuAssignees once the grid has been
            // rebuilt.
            transform.Find("InventorySubMenuDrop").gameObject.SetActive(false);

            // Scrolls the information text back to the top for the new object.
            InventorySubMenuInformationPanel.ResetPosition();

            SetInventorySubMenuButtons(spaceObject);
            SetInventorySubMenuAssignees(spaceObject);

            // Rebuilds draw calls after items have been moved into the grid's panel.
            InventorySubMenuGrid.GetComponentInParent<UIPanel>().RebuildAllDrawCalls();
        }

        /// <summary>
        /// Shows or hides the action buttons. The test reads (Sell and not Deliver) or
        /// turnONButtons. With turnONButtons true, every button is shown. With false and action
        /// "Launch", only Sell buttons stay. With false and an action containing "Deliver", all are
        /// hidden. Nothing changes while a PlayTweenGroups on this object is tweening.
        /// </summary>
        public void ToggleButtonStatus(bool turnONButtons, string currentAction)
        {
            if((GetComponent<PlayTweenGroups>() && GetComponent<PlayTweenGroups>().Tweening))
            {
                return;
            }

            if (ActionButtons.Count != 0)
            {
                foreach (Transform lTransform in ActionButtons)
                {
                    if (lTransform.name.Contains("Sell") && !currentAction.Contains("Deliver") || turnONButtons)
                    {
                        lTransform.gameObject.SetActive(true);
                    }
                    else
                    {
                        lTransform.gameObject.SetActive(false);
                    }
                }

                // During a transport cooldown, the Transport button is brought back as a Cancel
                // button, but only if the robot's CurrentCity is not "Unknown".
                if(currentAction.Equals("Transport") && !turnONButtons)
                {
                    Transform lTransportTransform = ActionButtons.Find(trans => trans.name.EndsWith("Transport"));
                    if (lTransportTransform && (SubMenuSpaceObject as Robot).CurrentCity != "Unknown")
                    {
                        lTransportTransform.gameObject.SetActive(true);
                        lTransportTransform.GetComponentInChildren<UILabel>().text = "Cancel";
                        // Clearing onClick drops the earlier handlers, including
                        // CallForPerformAction, so the button only asks for cancel confirmation
                        // until SetInventorySubMenuButtons rebuilds it.
                        lTransportTransform.GetComponent<UIEventTrigger>().onClick.Clear();
                        lTransportTransform.GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(delegate () //Our InventorySubMenu's Transport button.
                        {
                            // On confirmation, finds the marker under Inventory that lists this
                            // object, renames it after the robot's TargetCity and calls
                            // CancelTransport on its SpaceObjectComponent. If no marker matches,
                            // the component is taken from Inventory itself.
                            MenuController.YesNoMenuController.InitYesNoMenuText("Are you sure you would like to cancel the transport?", new EventDelegate(delegate ()
                            {
                                Transform lChosenTransform = MenuController.Instance.Inventory;
                                foreach (SpaceObjectMarker lSpaceObjectMarker in MenuController.Instance.Inventory.GetComponentsInChildren<SpaceObjectMarker>())
                                {
                                    if(lSpaceObjectMarker.ObjectsAtThisLocation.Find(x => x.ObjectId.Equals(SubMenuSpaceObject.ObjectId)) != null)
                                    {
                                        lChosenTransform = lSpaceObjectMarker.transform; //Find the inventory item's marker...
                                        lChosenTransform.name = "SOMarker Transport to " + (SubMenuSpaceObject as Robot).TargetCity;
                                        break;
                                    }
                                }
                                SpaceObjectComponent lSpaceObjectComponent = lChosenTransform.GetComponent<SpaceObjectComponent>();
                                lSpaceObjectComponent.CancelTransport();
                            }));
                            MenuController.Instance.OpenPopUpMenu(MenuController.YesNoMenu);
                        }));

                    }
                }
            }
        }

        public void UpdateSellPopUpMenu()
        {
        }

        #region UI Events
        /// <summary>
        /// Records each direct child's activeSelf before switching it off, so EnableChildren can
        /// restore the exact previous state; it must run before EnableChildren, whose dictionary is
        /// null until then.
        /// </summary>
        public void DisableChildren()
        {
            _WasActive = new Dictionary<Transform, bool>();
            Debug.Log("Disabled!");
            foreach (Transform lChild in transform)
            {
                _WasActive[lChild] = lChild.gameObject.activeSelf;
                lChild.gameObject.SetActive(false);
            }
        }

        public void EnableChildren()
        {
            Debug.Log("Enabled!");
            foreach (Transform lChild in _WasActive.Keys)
            {
                // Children destroyed since DisableChildren (for example rebuilt action buttons)
                // compare false under Unity's null check and are skipped.
                if (lChild)
                {
                    lChild.gameObject.SetActive(_WasActive[lChild]);
                }
            }
        }
        #endregion

        /// <summary>
        /// Decides whether a dropped item may join the current object and, if so, applies the
        /// assigned look and parenting. Consumed makes a second call for the same drop return at
        /// once. Rejections set Passed false and return, in this order: no space object, wrong
        /// type, in orbit, different coordinates, not ready. Only a RocketShip accepts anything,
        /// and only objects whose exact type is Product, since GetType ignores subclasses.
        /// </summary>
        public void ValidateDroppedItems(GameObject item, ValidatedDragDropContainer.Validate validate)
        {
            if (validate.Consumed)
            {
                return;
            }

            validate.Consumed = true;

            //Import the spaceobject if it exists.
            SpaceObject lItemSpaceObject = null;
            if(item.GetComponent<InventoryItemController>())
            {
                lItemSpaceObject = item.GetComponent<InventoryItemController>().InternalSpaceObject;
            }

            if (lItemSpaceObject == null)
            {
                validate.Passed = false;
                return;
            }

            List<Type> lDropValidations = new List<Type>();

            switch (MenuController.CurrentSpaceObject.InventoryType)
            {
                case Enumerations.InventoryType.RocketShip:
                    lDropValidations.Add(typeof(Product));
                    break;
                default:
                    break;
            }


            if (!lDropValidations.Contains(lItemSpaceObject.GetType()))
            {
                ModalAlertMenuController.ShowAlert("You cannot put that there!", "Close");
                validate.Passed = false;
                return;
            }

            //Don't allow if in orbit with shuttle/rocket.
            if (lItemSpaceObject.InOrbit)
            {
                ModalAlertMenuController.ShowAlert("That object is in orbit", "Close");

                validate.Passed = false;
                return;
            }

            //Check whether it is assigned to a probe.
            if (lItemSpaceObject.AssignedTo != null && !string.IsNullOrEmpty(lItemSpaceObject.AssignedTo.Trim()))
            {
                string lAssignedTo = "something";
                string lAssignedID = item.GetComponent<InventoryItemController>().InternalSpaceObject.AssignedTo;
                foreach(SpaceObject lSpaceObject in IOController.SpaceObjectList)
                {
                    if(lSpaceObject.ObjectId == lAssignedID)
                    {
                        lAssignedTo = lSpaceObject.Name;
                    }
                }

                ModalAlertMenuController.ShowAlert(string.Format("{0} is assigned to {1}", item.GetComponent<InventoryItemController>().InternalSpaceObject.Name, lAssignedTo), "Close");
            }

            //Has to be in the same location to drop there.
            if (lItemSpaceObject.Coordinates[0] != MenuController.CurrentSpaceObject.Coordinates[0] ||
                lItemSpaceObject.Coordinates[1] != MenuController.CurrentSpaceObject.Coordinates[1])
            {
                ModalAlertMenuController.ShowAlert(string.Format("{0} is not in the same location", lItemSpaceObject.Name), "Close");

                validate.Passed = false;
                return;
            }

            if (lItemSpaceObject.LastAction == Enumerations.Action.None)
            {
                ModalAlertMenuController.ShowAlert(string.Format("{0} is not ready yet", lItemSpaceObject.Name), "Close");
                validate.Passed = false;
                return;
            }

            // when using this validator instead of the reparent container, we need to reparent here, ourselves.When using 
            // the regular UIDragDropContainer, specify a valid reparentTarget and this is taken care of for you.
            item.GetComponent<TweenWidth>().PlayForward();
            // The width, height and scale tweens shrink the item; ResetPreviousAssignees later
            // plays width and height in reverse.
            item.GetComponent<TweenHeight>().PlayForward();
            item.GetComponent<TweenScale>().PlayForward();

            // Once assigned, clicking no longer opens the sub-menu, dragging is limited to
            // vertical, and every child except image, ChemName, Overlay and ItemBorder is hidden.
            item.GetComponent<UIEventTrigger>().Remove("onClick", "OpenInventorySubMenu");
            item.GetComponent<ValidatedDragDropItem>().restriction = UIDragDropItem.Restriction.Vertical;
            item.GetComponent<InventoryItemController>().ButtonsActive = false;

            foreach (Transform lChild in item.transform)
            {
                if (!lChild.name.Contains("Image") && !lChild.name.Contains("ChemName") && !lChild.name.Contains("Overlay") && !lChild.name.Equals("ItemBorder"))
                {
                    lChild.gameObject.SetActive(false);
                }
            }

            // Outside missions, clicking an assigned item opens the yes/no popup set up with that
            // item's controller; ResetPreviousAssignees removes both handlers.
            if (!MenuController.InventorySubMenuController.SubMenuSpaceObject.LastAction.Equals(Enumerations.Action.Mission))
            {
                item.GetComponent<UIEventTrigger>().Add("onClick", MenuController.Instance, "OpenPopUpMenu", MenuController.YesNoMenu);
                item.GetComponent<UIEventTrigger>().Add("onClick", MenuController.YesNoMenu.GetComponent<YesNoMenuController>(), "InitializeYesNoMenu", item.GetComponent<InventoryItemController>());
            }
            
            item.GetComponent<InventoryItemController>().AssignParent();

            validate.Passed = true;
        }

        /// <summary>
        /// Coroutine that swaps label's text for message for displayTime seconds of real time,
        /// unaffected by Time.timeScale, and then puts the previous text back.
        /// </summary>
        private IEnumerator ErrorMessage(UILabel label, string message, float displayTime = 3f)
        {
            string lOrigMessage = label.text;
            label.text = message;

            yield return new WaitForSecondsRealtime(displayTime);

            label.text = lOrigMessage;
        }
    }
}
