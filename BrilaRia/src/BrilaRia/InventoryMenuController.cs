/*
 * Runs the inventory menu. On Start it loads the shared static space-object list if none is loaded
 * yet, then waits until no database queries are running before building one grid icon per object,
 * plus its scene model when in the solar system view. Icons are named "MenuItem <type> <id>" and
 * models "<type> <id>", and removal finds them by those exact names, so insertion and destruction
 * must keep the same format. Each icon's quick-action buttons get their handlers from their label
 * text in CreateEvent. Destroying an object removes it from IOController, deletes its icon and
 * model, and re-lays the grid on a later frame. Filters switch icon visibility and then re-lay the
 * grid while keeping the scroll position.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BrilaRia
{
    public class InventoryMenuController : MonoBehaviour
    {
        public GameObject SpaceObjectMarkerPrefab;
        public GameObject InventoryItemPrefab;
        /// <summary>
        /// The scroll view, grid and scrollbar are used together by RepositionGrid, which needs all
        /// three to re-lay the icons without losing the user's scroll place.
        /// </summary>
        public UIScrollView InventoryMenuScrollView;
        public GameObject InventoryMenuGrid;
        public UIScrollBar InventoryMenuScrollBar;
        public UIEventTrigger InventoryMenuCloseButton;
        /// <summary>
        /// The GameObject names of these four buttons are matched as substrings against each item's
        /// InventoryType text in ApplyFilter. FilterAll also works as the highlight marker that
        /// moves onto the active filter.
        /// </summary>
        public UIEventTrigger FilterFacility;
        public UIEventTrigger FilterRocketShip;
        public UIEventTrigger FilterRobot;
        public UIEventTrigger FilterProduct;
        public UIEventTrigger FilterAll;

        
        #region Unity Methods
        /// <summary>
        /// Only a Start that finds SpaceObjectList null loads it and starts the default-object
        /// coroutines; later Starts reuse the static list. The close button's target depends on the
        /// current view: back to the solar system menu, back to the star menu, or simply closing
        /// the inventory menu.
        /// </summary>
        void Start()
        {
            if (IOController.SpaceObjectList == null)
            {
                // The list is assigned here, but GivePlayerDefaultSpaceObjects still waits for
                // IOController's loading flag before checking what the list contains.
                IOController.SpaceObjectList = IOController.LoadSpaceObjects();
                StartCoroutine(GivePlayerDefaultSpaceObjects());
                StartCoroutine(AdvanceSpaceObjectEvents());
            }
            
            // Icons are rebuilt on every Start, whether the list was just loaded or already
            // existed.
            StartCoroutine(CreateIcons());
                        
            // One handler serves all five filters, because each button passes itself as the
            // argument so ApplyFilter can read its name and position.
            FilterFacility.Add("onClick", this, "ApplyFilter", FilterFacility);
            FilterRocketShip.Add("onClick", this, "ApplyFilter", FilterRocketShip);
            FilterRobot.Add("onClick", this, "ApplyFilter", FilterRobot);
            FilterProduct.Add("onClick", this, "ApplyFilter", FilterProduct);
            FilterAll.Add("onClick", this, "ApplyFilter", FilterAll);
            if (MenuController.InSolarSystem)
            {
                InventoryMenuCloseButton.Add("onClick", MenuController.Instance, "OpenMenu", MenuController.SolarSystemMenu);
            }
            else if (MenuController.InDeepSpace )
            {
                InventoryMenuCloseButton.Add("onClick", MenuController.Instance, "OpenMenu", MenuController.StarMenu);
            }
            else
            {
                InventoryMenuCloseButton.Add("onClick", MenuController.Instance, "CloseMenu", MenuController.InventoryMenu);
            }
        }
        #endregion //Unity Methods

        #region Custom Methods
        /// <summary>
        /// Saves the scrollbar value, re-lays the grid, snaps the scroll view back to its start,
        /// then restores the saved value. For example, a bar at 0.6 ends at 0.6 again instead of
        /// being left at the top after ResetPosition.
        /// </summary>
        private void RepositionGrid()
        {
            float lPosition = InventoryMenuScrollBar.value;
            InventoryMenuGrid.GetComponent<UIGrid>().Reposition();
            InventoryMenuScrollBar.value = 0f;
            InventoryMenuScrollView.ResetPosition();
            InventoryMenuScrollBar.value = lPosition;
        }

        /// <summary>
        /// Invoke calls the parameterless overload by name after waitTime seconds of scaled game
        /// time. CreateIcons uses this with 0.2 so the layout runs after the new icons exist.
        /// </summary>
        public void RepositionGrid(float waitTime)
        {
            Invoke("RepositionGrid", waitTime);
        }

        public void DestroyCurrentSpaceObject()
        {
            DestroySpaceObject(MenuController.CurrentSpaceObject);
        }

        //After a short delay, destroys an object from the inventory (list, menu and model)
        public void DelayDestroySpaceObject(SpaceObject spaceObject)
        {
            // The delay comes from DelayDestroyObject's default of 0.1 seconds, counted in scaled
            // time by WaitForSeconds.
            StartCoroutine(DelayDestroyObject(spaceObject));    
        }

        /// <summary>
        /// Models exist only in the solar system view, so other views return at once. An orbiting
        /// object has its own child transform under Inventory, which is destroyed. Any other object
        /// is held by a marker, and the loop stops at the first marker whose RemoveObject reports
        /// success. Any exception is caught and logged as a missing inventory entry.
        /// </summary>
        public void DestroyModel(SpaceObject spaceObject)
        {
            if (!MenuController.InSolarSystem)
            {
                return;
            }

            try
            {
                if (spaceObject.InOrbit)
                {
                    // When Find returns null, reading gameObject throws, and control goes to the
                    // catch below.
                    var lTransform = MenuController.Instance.Inventory.Find(spaceObject.SpaceObjectType + " " + spaceObject.ObjectId);
                    Destroy(lTransform.gameObject);
                }
                else
                {
                    foreach (SpaceObjectMarker spaceObjectMarker in MenuController.Instance.Inventory.GetComponentsInChildren<SpaceObjectMarker>())
                    {
                        bool lObjectRemoved = spaceObjectMarker.RemoveObject(spaceObject);
                        if (lObjectRemoved) break;
                    }
                }
            }
            catch 
            {
                Debug.LogError("No " + spaceObject.SpaceObjectType + " " + spaceObject.ObjectId + " in inventory");
            }
           
        }


        /// <summary>
        /// The object leaves the data list first, then its icon, then its model. The grid is
        /// re-laid on a later frame, and the open sub-menu is closed if it shows this same object.
        /// A missing icon is skipped without error.
        /// </summary>
        public void DestroySpaceObject(SpaceObject spaceObject)
        {
            IOController.RemoveSpaceObject(spaceObject);
            
            //Destroy the icon and model
            string buttonName = "MenuItem " + spaceObject.SpaceObjectType + " " + spaceObject.ObjectId;
           
            // Find looks only at direct children of the grid, where InsertInventoryIcon places the
            // icons under this same name.
            Transform icon = InventoryMenuGrid.transform.Find(buttonName);
            if (icon)
            {
                Destroy(icon.gameObject);
            }
            DestroyModel(spaceObject);

            //Invoke instead of StartCoroutinge uses DeltaTime, not UnscaledDeltaTime
            Invoke("RepositionGrid", Time.unscaledDeltaTime);

            if (MenuController.CurrentSpaceObject != null && MenuController.CurrentSpaceObject.Equals(spaceObject))
            {
                MenuController.Instance.CloseSubMenu(MenuController.CurrentSubMenu, false);
            }

        }

        /// <summary>
        /// Builds, names and wires one icon, then re-lays the grid, so every insert pays for a full
        /// layout. Any exception is logged and gives null, leaving whatever part of the icon was
        /// already created.
        /// </summary>
        public GameObject InsertInventoryIcon(SpaceObject spaceObject)
        {
            try
            {
                GameObject lIconObject = NGUITools.AddChild(InventoryMenuGrid, InventoryItemPrefab);
                lIconObject.transform.name = "MenuItem " + spaceObject.SpaceObjectType + " " + spaceObject.ObjectId;

                InventoryItemController lController = lIconObject.GetComponent<InventoryItemController>();
                lController.InternalSpaceObject = spaceObject;
                lController.ItemCenterOfGravity.spriteName = spaceObject.CenterOfGravity;
                lController.ItemName.text = spaceObject.Name;
                lController.ItemImage.spriteName = spaceObject.SpaceObjectType + "Icon";
                lController.SetTotalActionTime();

                // Old handlers are cleared and the label is set before CreateEvent runs, because
                // CreateEvent picks the action by reading this label. A null or empty action
                // leaves the button blank with no handler.
                lController.ItemActionButton1.onClick.Clear();
                lController.ItemActionButton1.GetComponentInChildren<UILabel>().text = spaceObject.QuickAction1;
                if (!string.IsNullOrEmpty(spaceObject.QuickAction1))
                {
                    CreateEvent(lController.ItemActionButton1, spaceObject);
                }

                lController.ItemActionButton2.onClick.Clear();
                lController.ItemActionButton2.GetComponentInChildren<UILabel>().text = spaceObject.QuickAction2;
                if (!string.IsNullOrEmpty(spaceObject.QuickAction2))
                {
                    CreateEvent(lController.ItemActionButton2, spaceObject);
                }

                //Fix the layering of icons so they're on top of the menu
                if (MenuController.CurrentMenu && MenuController.CurrentMenu.Equals(MenuController.InventoryMenu))
                {
                    // Passing true includes inactive widgets, so hidden parts of the icon are
                    // raised by the same 10 depth levels and stay above the menu when shown.
                    UIWidget[] lUIWidgets = lIconObject.GetComponentsInChildren<UIWidget>(true);
                    foreach (UIWidget widget in lUIWidgets)
                    {
                        widget.depth += 10;
                    }
                }
                
                // Layout, scroll reset and panel refresh run here so the new icon shows at once.
                // These calls do not keep the scroll position the way RepositionGrid does.
                InventoryMenuGrid.GetComponent<UIGrid>().Reposition();
                InventoryMenuScrollView.ResetPosition();
                InventoryMenuScrollView.GetComponent<UIPanel>().Refresh();
                
                // Clicking the icon body calls GoToInventoryItem on the icon's own controller.
                lIconObject.GetComponent<UIEventTrigger>().Add("onClick", lController, "GoToInventoryItem");

                // Hovering over the icon shows the orbit line for the transform named "<type>
                // <id>" under Inventory, and leaving hides it. Find may give null, and that null
                // is passed as the argument.
                if (MenuController.InSolarSystem && spaceObject.InOrbit)
                {
                    string lObjectName = spaceObject.SpaceObjectType + " " + spaceObject.ObjectId;
                    Transform moon = MenuController.Instance.Inventory.transform.Find(lObjectName);
                    
                    SolarSystemController lSSController = MenuController.SolarSystemController;
                    lIconObject.GetComponent<UIEventTrigger>().Add("onHoverOver", lSSController, "ShowMoonOrbitLine", moon);
                    lIconObject.GetComponent<UIEventTrigger>().Add("onHoverOut", lSSController, "HideMoonOrbitLine", moon);
                }

                //Code to move object during transport and show transport line
                if(MenuController.InSolarSystem && spaceObject.LastAction.Equals(Enumerations.Action.Transport))
                {
                    //Find the object on the marker
                    Transform parentMarker = MenuController.Instance.Inventory;
                    // Searches the markers for an entry with the same ObjectId. The first marker
                    // that holds it becomes the parent and is renamed after the robot's target
                    // city. The cast to Robot throws for any other type, which sends control to
                    // the catch and returns null.
                    foreach (SpaceObjectMarker spaceObjectMarker in 
                        MenuController.Instance.Inventory.GetComponentsInChildren<SpaceObjectMarker>())
                    {
                        //Find the SO on that marker
                        SpaceObject spaceObject1 = 
                            spaceObjectMarker.ObjectsAtThisLocation.Find(x => x.ObjectId.Equals(spaceObject.ObjectId));

                        if(spaceObject1 != null)
                        {
                            parentMarker = spaceObjectMarker.transform;
                            parentMarker.name = 
                                "SOMarker Transport to " + ((Robot)spaceObject).TargetCity;
                            break;
                        }
                    }
                    
                    // If no marker holds the object, parentMarker is still the Inventory
                    // transform, and its SpaceObjectComponent gets the hover handlers.
                    SpaceObjectComponent spaceObjectComponent = parentMarker.GetComponent<SpaceObjectComponent>();
                    
                    lIconObject.GetComponent<UIEventTrigger>().Add("onHoverOver", spaceObjectComponent, "ShowTransportationLine");
                    lIconObject.GetComponent<UIEventTrigger>().Add("onHoverOut", spaceObjectComponent, "HideTransportationLine");
                }

                return lIconObject;
            }
            catch (System.Exception ex)
            {
                Debug.LogError("Could not insert " + spaceObject.Name + "  " + ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Chooses the click handler from the button's current label text. A label that matches no
        /// case adds nothing. Any exception is logged with the label and object name and is not
        /// rethrown.
        /// </summary>
        public void CreateEvent(UIEventTrigger button, SpaceObject spaceObject)
        {
            try
            {
                SceneController lSwitchScene = Camera.main.GetComponent<SceneController>();
                string lLabel = button.GetComponentInChildren<UILabel>().text;
                switch (lLabel)
                {
                    case "Collect":
                        button.Add("onClick", MenuController.InventorySubMenu.GetComponent<InventorySubMenuController>(), "Collect");
                        break;
                    case "GoTo":
                        button.Add("onClick", lSwitchScene, "SwitchSceneName", "LunarSurface");
                        break;
                    case "Sell":
                        button.Add("onClick", MenuController.InventorySubMenu.GetComponent<InventorySubMenuController>(), "ConfirmSale");
                        break;
                    case "Transport":
                        if (MenuController.InSolarSystem)
                        {
                            // An object already being transported gets no Transport handler, so
                            // the button does nothing when clicked.
                            if (spaceObject.LastAction == Enumerations.Action.Transport)
                            {
                                break;
                            }

                            // Three handlers run on click in this order: open the destination
                            // pop-up, fill it with this object, and, if the camera target is named
                            // "Earth", close the current sub-menu.
                            UIEventTrigger lUIEventTrigger = button.GetComponent<UIEventTrigger>();
                            lUIEventTrigger.Add("onClick", MenuController.Instance, "OpenPopUpMenu", MenuController.DestinationMenu);
                            lUIEventTrigger.Add("onClick", MenuController.DestinationMenu.GetComponent<DestinationMenuController>(), "PopulateOptions", spaceObject);
                            if (Camera.main.GetComponent<CameraController>().Target.name.Equals("Earth"))
                            {
                                lUIEventTrigger.Add("onClick", MenuController.Instance, "CloseCurrentSubMenu");
                            }
                        }
                        break;
                    case "Mission":
                        if (MenuController.InSolarSystem)
                        {
                            // This follows the same order as Transport, with the mission pop-up in
                            // place of the destination pop-up.
                            UIEventTrigger lUIEventTrigger = button.GetComponent<UIEventTrigger>();
                            lUIEventTrigger.Add("onClick", MenuController.Instance, "OpenPopUpMenu", MenuController.MissionMenu);
                            lUIEventTrigger.Add("onClick", MenuController.MissionMenuController, "PopulateOptions", spaceObject);
                            if (Camera.main.GetComponent<CameraController>().Target.name.Equals("Earth"))
                            {
                                lUIEventTrigger.Add("onClick", MenuController.Instance, "CloseCurrentSubMenu");
                            }
                        }
                        break;
                    case "Fly":
                        button.Add("onClick", lSwitchScene, "SwitchSceneName", "SpaceportAmerica");
                        break;
                    case "Launch":
                        //Adding an action to save and set off the local action timer.  This way we know how long it takes to build rocket.
                        InventoryItemController lParent = button.transform.parent.GetComponent<InventoryItemController>();
                        if (lParent)
                        {
                            button.Add("onClick", lParent, "SaveSetActionTimeAndBar", Enumerations.Action.Launch);
                        }

                        //find the launch site and send the rocket there
                        Dictionary<Vector3, string> lLaunchScenes = new Dictionary<Vector3, string>();
                        // Keys are compared with Vector3.Equals, which is exact per component, and
                        // every key has 1 as its third value. For example, coordinates {28.474,
                        // -80.577, 1} map to "LC-40", while {28.474, -80.577, 0} match nothing.
                        lLaunchScenes.Add(new Vector3(45.62f, 63.31f, 1), "BaikonurCosmodrome"); //Baikonur Leninsk
                        lLaunchScenes.Add(new Vector3(37.88f, -75.437f, 1), "Wallops"); //Wallops Virginia
                        lLaunchScenes.Add(new Vector3(00.0f, -160.0f, 1), "SeaLaunch");//Sea Launch equator
                        lLaunchScenes.Add(new Vector3(28.474f, -80.577f, 1), "LC-40"); //CCAFS LC-40 Cape Canaveral Florida 28.474, -80.577
                        lLaunchScenes.Add(new Vector3(28.574f, -80.577f, 1), "LC-39A");
                        lLaunchScenes.Add(new Vector3(31.420f, -104.75f, 1), "NewShepardLaunch"); //McGregory NewMexico
                        // Coordinates needs at least three entries. With fewer, the indexer throws
                        // and the catch below logs the failure.
                        Vector3 lLocation = new Vector3(spaceObject.Coordinates[0], spaceObject.Coordinates[1], spaceObject.Coordinates[2]);
                        if (lLaunchScenes.ContainsKey(lLocation))
                        {
                            // The lambda captures this object and location. On click it stores the
                            // rocket's id on the player, saves, and switches to the matched scene.
                            button.onClick.Add(new EventDelegate(() =>
                            {
                                IOController.Player.RocketId = spaceObject.ObjectId;
                                IOController.SavePlayer();
                                lSwitchScene.SwitchSceneName(lLaunchScenes[lLocation]);
                            }));
                        }
                        else
                        {
                            // An object with no matching site shows "No Launch", and its UIButton
                            // component is disabled.
                            button.GetComponentInChildren<UILabel>().text = "No Launch";
                            button.GetComponent<UIButton>().enabled = false;
                        }
                        break;

                }

            }
            catch
            {
                Debug.LogError("Failed to create event: " + button.GetComponentInChildren<UILabel>().text + " on " + spaceObject.Name);
            }

        }
        
        /// <summary>
        /// A name containing "All" shows every icon and moves the marker back to its fixed home
        /// position. Any other filter first re-shows every icon so filters never stack. It then
        /// moves the marker onto the clicked button and hides items whose InventoryType text does
        /// not contain the button's name. For example, a button named "Robot" hides an item whose
        /// type is Facility.
        /// </summary>
        public void ApplyFilter(UIEventTrigger filterbutton)
        {
            
            if (filterbutton.name.Contains("All"))
            {
                FilterAll.transform.localPosition = new Vector3(137f, 335);
                foreach (Transform icon in InventoryMenuGrid.transform)
                {
                    icon.gameObject.SetActive(true);
                }
            }
            else
            {
                //First, reset the previous filter
                foreach (Transform icon in InventoryMenuGrid.transform)
                {
                    icon.gameObject.SetActive(true);
                }

                //Set the filter to the current marker
                FilterAll.transform.localPosition = filterbutton.transform.localPosition;

                //Then apply the new one
                foreach (InventoryItemController item in InventoryMenuGrid.GetComponentsInChildren<InventoryItemController>())
                {
                    // GetComponentsInChildren skips inactive objects by default, so this loop
                    // reaches every item only because the loop above re-activated them all.
                    string lItemInventoryType = item.InternalSpaceObject.InventoryType.ToString();

                    //If it's not of the filter clicked, hide it
                    if (!lItemInventoryType.Contains(filterbutton.name))
                    {
                        item.gameObject.SetActive(false);
                    }
                }
            }

            // Hidden icons still hold grid slots until Reposition runs, so the grid is re-laid
            // after every filter change.
            RepositionGrid();
        }
        #endregion //Custom Methods

        #region Coroutines
        IEnumerator DelayDestroyObject(SpaceObject spaceObject, float waitTime = 0.1f)
        {
            yield return new WaitForSeconds(waitTime);
            DestroySpaceObject(spaceObject);
        }

        /// <summary>
        /// Waits until no database queries are running. In the solar system view, every object gets
        /// a scene model, including the one with ObjectId "0", but that object gets no icon.
        /// </summary>
        IEnumerator CreateIcons()
        {
            yield return new WaitUntil(() => DatabaseController.Instance.QueriesRunning == 0);

            foreach (SpaceObject spaceObject in IOController.SpaceObjectList)
            {
                //If we're in the solar system we'll need to create the child items
                if (MenuController.InSolarSystem)
                {
                    MenuController.SolarSystemController.InstantiateInventoryObject(spaceObject);
                }

                if (spaceObject.ObjectId == "0")
                {
                    continue;
                }

                InsertInventoryIcon(spaceObject);
            }
            RepositionGrid(0.2f);
        }

        /// <summary>
        /// Waits for IOController's loading flag. It then adds each of the two default objects only
        /// if no object of that type is in the list yet, so repeated runs add no duplicates.
        /// </summary>
        IEnumerator GivePlayerDefaultSpaceObjects()
        {
            yield return new WaitUntil(() => IOController.FinishedLoadingSpaceObjects == true);

            //Give the player a Falcon 9 to start out with if they don't have one in their inventory.
            if (IOController.SpaceObjectList.Find(x => x.SpaceObjectType == Enumerations.SpaceObjectType.Falcon9) == null)
            {
                IOController.AddSpaceObject(new RocketShip(RocketShip.RocketShipTypeEnum.Falcon9), string.Empty);
            }

            //Give them the ISS
            if (IOController.SpaceObjectList.Find(x => x.SpaceObjectType == Enumerations.SpaceObjectType.ISS) == null)
            {
                IOController.AddSpaceObject(new Facility(Facility.FacilityTypeEnum.ISS), string.Empty);
            }
        }

        IEnumerator AdvanceSpaceObjectEvents()
        {
            yield return new WaitUntil(() => DatabaseController.Instance.QueriesRunning == 0);
        }
        #endregion //Coroutines
    }
}
