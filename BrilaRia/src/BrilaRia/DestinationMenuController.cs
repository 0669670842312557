/*
 * Lists the cities a robot can be sent to and starts its transport once the player confirms a
 * choice. Awake loads the city list from XML; PopulateOptions rebuilds one button per city except
 * the one nearest the robot, and each button's click opens a yes/no pop-up whose confirmation
 * calls PrepareTransport. PrepareTransport records the target on the robot, saves it, moves it to
 * a marker of its own and hooks the inventory icon's hover to that marker's transport line.
 * Hovering a city on Earth rotates the camera there after a short delay, cancelled if the pointer
 * leaves first.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BrilaRia
{
    public class DestinationMenuController : MonoBehaviour
    {
        public TextAsset CityConfigurationXml;
        public GameObject DestinationButtonPrefab;
        public UIScrollView ScrollView;
        public UIEventTrigger CancelButton;
        public Transform InventoryGrid;

        private List<City> _Destinations = new List<City>();
        private City _SelectedCity;
        private SpaceObject _TransportObject;
        private IEnumerator _DelayAction;
        /// <summary>
        /// Buttons made by the last PopulateOptions call, kept so the next call can destroy them.
        /// </summary>
        private List<UIButton> _DestinationButtons;

        private void Awake()
        {
            _DestinationButtons = new List<UIButton>();
            CityConfiguration.EarthCities(CityConfiguration.Deserialize(CityConfigurationXml.text));
            // The cached list is later copied, never changed, so every call to PopulateOptions
            // starts from the full set.
            _Destinations = CityConfiguration.EarthCities().CityList;
            CancelButton.Add("onClick", MenuController.Instance, "ClosePopUpMenu", MenuController.DestinationMenu);
        }

        private void TravelToCity(float[] cityCoordinates)
        {
            Camera.main.GetComponent<CameraController>().SetToCoordinate(cityCoordinates);
            // Clears the handle once the delayed rotation has run.
            _DelayAction = null;
        }

        public void HoverOverEvent(City hoveredCity)
        {
            // Rotation is offered only while the camera targets the object named "Earth".
            if (Camera.main.GetComponent<CameraController>().Target.name.Equals("Earth"))
            {
                // Each hover replaces the stored coroutine; HoverOffEvent can stop only the latest
                // one.
                _DelayAction = DelayRotateAction(hoveredCity.FloatCoordinates);
                StartCoroutine(_DelayAction);
            }
        }

        public void HoverOffEvent()
        {
            if (_DelayAction != null) StopCoroutine(_DelayAction);
        }

        public void PopulateOptions(SpaceObject spaceObject)
        {
            // The cast throws InvalidCastException for any space object that is not a Robot.
            Robot lRobot = (Robot)spaceObject;

            foreach (UIButton lDestinationButton in _DestinationButtons)
            {
                Destroy(lDestinationButton.gameObject);
            }
            _DestinationButtons = new List<UIButton>();

            City lCurrentCity = CityConfiguration.EarthCities().FindNearestCity(lRobot.Coordinates);
            List<City> lAvailableDestinations = new List<City>(_Destinations);
            // Removes the city nearest the robot's coordinates, so a robot cannot be sent to where
            // it already is; List.Remove drops only the first matching entry.
            lAvailableDestinations.Remove(lCurrentCity);

            for (int iii = 0; iii < lAvailableDestinations.Count; iii++)
            {
                City lCity = lAvailableDestinations[iii];
                GameObject lChildButton = NGUITools.AddChild(ScrollView.gameObject, DestinationButtonPrefab);
                // Buttons are stacked by index at the widget height plus a 7-unit gap: with a
                // height of 30, they sit at y = 0, 37, 74 and so on.
                lChildButton.transform.localPosition = new Vector3(0, (lChildButton.GetComponent<UIWidget>().localSize.y + 7) * iii);
                lChildButton.GetComponentInChildren<UILabel>().text = string.Format("{0}, {1}", lCity.CityName, lCity.Country);
                UIEventTrigger lButtonEventHandler = lChildButton.GetComponent<UIEventTrigger>();
                lButtonEventHandler.Add("onHoverOver", this, "HoverOverEvent", lCity);
                lButtonEventHandler.Add("onHoverOut", this, "HoverOffEvent");
                lButtonEventHandler.onClick.Add(new EventDelegate(MenuController.Instance.CloseCurrentPopUpMenu));
                // lCity is declared inside the loop, so each button's lambdas keep their own city
                // rather than the last one.
                lButtonEventHandler.onClick.Add(new EventDelegate(()=>
                {
                    MenuController.YesNoMenuController.InitYesNoMenuText(
                        "Are you sure you want to send " + spaceObject.Name + " to " + lCity.CityName + "?", 
                        new EventDelegate(() => 
                        {
                            PrepareTransport(spaceObject, lCity);
                        })
                    );

                    MenuController.Instance.OpenPopUpMenu(MenuController.YesNoMenu);
                }));
                _DestinationButtons.Add(lChildButton.GetComponent<UIButton>());
            }
            ScrollView.ResetPosition();
        }

        /// <summary>
        /// Send the selected space object to the selected destination and updates its icon in the inventory
        /// </summary>
        /// <param name="transportSpaceObject"></param>
        /// <param name="targetCity"></param>
        public void PrepareTransport(SpaceObject transportSpaceObject, City targetCity)
        {
            // Expects a Robot, like PopulateOptions.
            Robot lRobot = (Robot)transportSpaceObject;
            lRobot.TargetCity = targetCity.CityName;
            lRobot.TargetCoordinates = targetCity.FloatCoordinates;
            lRobot.LastAction = Enumerations.Action.Transport;
            lRobot.LastActionTime = System.DateTime.Now;
            IOController.SaveSpaceObject(lRobot, false);

            GameObject lSpaceObjectLocationMarker = null;
            SpaceObjectMarker[] lSpaceObjectTransforms = MenuController.Instance.Inventory.GetComponentsInChildren<SpaceObjectMarker>();
            foreach (SpaceObjectMarker spaceObjectTransform in lSpaceObjectTransforms)
            {
                // Markers are matched by a name built from the robot's center of gravity and its
                // current latitude and longitude, so the robot's coordinates must still be those
                // the marker was named with.
                if (spaceObjectTransform.transform.name.Equals("SOMarker " + lRobot.CenterOfGravity + " " + lRobot.Coordinates[0] + " " + lRobot.Coordinates[1]))
                {
                    //check if there are more than one object in this gravitation and coordinate locations
                    if (spaceObjectTransform.ObjectsAtThisLocation.Count > 1)
                    {
                        //remove the object from the objects at this location
                        spaceObjectTransform.ObjectsAtThisLocation.Remove(lRobot);
                        //update the displayed space object with a new space object from the list
                        if (spaceObjectTransform.GetComponent<SpaceObjectComponent>().SpaceObjectXML.ObjectId.Equals(lRobot.ObjectId))
                        {
                            spaceObjectTransform.GetComponent<SpaceObjectComponent>().SpaceObjectXML = spaceObjectTransform.ObjectsAtThisLocation[0];
                        }

                        // The robot leaves the shared marker and gets a new one from the
                        // SpaceObjectMarker resource, under the inventory transform, so the other
                        // objects stay at the old location.
                        lSpaceObjectLocationMarker = (GameObject)Instantiate(Resources.Load("SolarSystem/SpaceObjectMarker"));
                        lSpaceObjectLocationMarker.GetComponent<SpaceObjectMarker>().ObjectsAtThisLocation.Add(lRobot);
                        lSpaceObjectLocationMarker.transform.parent = MenuController.Instance.Inventory;
                    }
                    else
                    {
                        // A robot alone at its location keeps its marker, which is renamed and
                        // reused for the transport.
                        lSpaceObjectLocationMarker = spaceObjectTransform.gameObject;
                    } 
                    break;
                }
            }
            // If no marker matched, lSpaceObjectLocationMarker is still null here and this line
            // throws. After the rename, the marker no longer matches the location-based name used
            // above.
            lSpaceObjectLocationMarker.name = "SOMarker Transport to " + targetCity.CityName;
            SpaceObjectComponent lSpaceObjectComponent = lSpaceObjectLocationMarker.GetComponent<SpaceObjectComponent>();
            lSpaceObjectComponent.SpaceObjectXML = lRobot;
            lSpaceObjectComponent.StartTransport();

            // Finds the robot's inventory icon by ObjectId so that hovering it shows and hides the
            // new marker's transport line.
            InventoryItemController[] objects = InventoryGrid.GetComponentsInChildren<InventoryItemController>();
            foreach (InventoryItemController o in objects)
            {
                if (o.InternalSpaceObject.ObjectId.Equals(lRobot.ObjectId))
                {
                    var eventHandler = o.GetComponent<UIEventTrigger>();
                    // guard against adding the same event delegate multiple times
                    if (eventHandler.onHoverOut.Find(x => x.methodName.Equals("HideTransportationLine")) == null) eventHandler.Add("onHoverOut", lSpaceObjectLocationMarker.GetComponent<SpaceObjectComponent>(), "HideTransportationLine");
                    if (eventHandler.onHoverOver.Find(x => x.methodName.Equals("ShowTransportationLine")) == null) eventHandler.Add("onHoverOver", lSpaceObjectLocationMarker.GetComponent<SpaceObjectComponent>(), "ShowTransportationLine");
                }
            }
        }

        /// <summary>
        /// Rotates the earth to selected coordinate
        /// </summary>
        /// <param name="travelCoordinates">coordinates to travel to</param>
        /// <param name="waitTime">time to wait before rotating</param>
        /// <returns></returns>
        private IEnumerator DelayRotateAction(float[] travelCoordinates, float waitTime = .75f)
        {
            // A hover shorter than waitTime lets HoverOffEvent stop the coroutine here, so no
            // rotation happens.
            yield return new WaitForSeconds(waitTime);
            TravelToCity(travelCoordinates);
        }
    }
}
