using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BrilaRia
{
    /// <summary>
    /// Mission menu controller.
    /// Generates travel destinations for a spaceship based on its location in space.
    /// </summary>
    public class MissionMenuController : MonoBehaviour
    {
        public GameObject DestinationButtonPrefab;
        public UIScrollView ScrollView;
        public UIEventTrigger CancelButton;
        public Transform InventoryGrid;

        /// <summary>
        /// The destination of the ship being sent on the mission as selected by the player
        /// </summary>
        private string _SelectedCity;

        /// <summary>
        /// Store the object being sent on the mission
        /// </summary>
        private SpaceObject _TransportObject;

        /// <summary>
        /// Reference to the coroutine to wait before rotating the camera
        /// </summary>
        private IEnumerator _DelayAction;

        /// <summary>
        /// Keep track of all destination buttons so we can clean them up when we re-populate the list
        /// </summary>
        private List<UIButton> _DestinationButtons;

        /// <summary>
        /// List of possible travel destinations
        /// </summary>
        private List<string> _Destinations = new List<string> { "ISS", "Moon", "Mars", "Phobos", "Deimos", "Earth" };

        void Awake()
        {
            _DestinationButtons = new List<UIButton>();

            // The target is resolved at Awake, so MenuController.Instance must already exist when
            // this menu wakes; the close call passes this popup's own GameObject.
            CancelButton.Add("onClick", MenuController.Instance, "ClosePopUpMenu", this.gameObject);
        }
        /// <summary>
        /// Helper method if player hovers over a destination planet. Misc. checks and then coroutine call.
        /// </summary>
        /// <param name="hoveredDestination"></param>
        public void HoverOverEvent(string hoveredDestination)
        {
            // The delayed action only starts while the camera is targeting Earth; hovering
            // elsewhere does nothing.
            if (Camera.main.GetComponent<CameraController>().Target.name.Equals("Earth"))
            {
                // The handle is kept so HoverOffEvent can stop this exact coroutine; a second
                // hover overwrites it, leaving the earlier run unstoppable.
                _DelayAction = DelayRotateAction(hoveredDestination, 0.75f);
                StartCoroutine(_DelayAction);
            }
        }

        /// <summary>
        /// Stop the DelayAction coroutine on hover off
        /// </summary>
        public void HoverOffEvent()
        {
            if (_DelayAction != null)
            {
                StopCoroutine(_DelayAction);
            }
        }

        /// <summary>
        /// Populate mission menu with possible travel destination from the spaceship's current planetary orbit.
        /// Hover over to see it in 3D, then click to prepare mission.
        /// </summary>
        /// <param name="spaceObject">The player's ship that will be starting the
        /// travel mission to one of the possible travel destinations</param>
        public void PopulateOptions(SpaceObject spaceObject)
        {
            RocketShip lRocket = spaceObject as RocketShip;

            // Only rocket ships can be sent on missions; any other space object leaves the current
            // list untouched.
            if (null == lRocket)
            {
                return;
            }

            // Destroy the previous buttons before populating a new list

            foreach (UIButton destinationButton in _DestinationButtons)
            {
                Destroy(destinationButton.gameObject);
            }

            // A fresh list replaces the old one after its buttons are destroyed, so stale
            // references are never destroyed twice.
            _DestinationButtons = new List<UIButton>();

            string lPlanet = lRocket.CenterOfGravity;

            // hack - for now any ship in orbit can travel anywhere
            List<string> lDestinations = new List<string>(_Destinations);

            // Removing the current orbit keeps a ship from being offered its own location; if the
            // name is not in the list, every destination stays.
            lDestinations.Remove(lPlanet);

            for (int i = 0; i < lDestinations.Count; ++i)
            {
                string lDestination = lDestinations[i];
                GameObject lButton = NGUITools.AddChild(ScrollView.gameObject, DestinationButtonPrefab);

                // Buttons stack by their own height plus a 7 unit gap, e.g. a 40 high button puts
                // the third one (i = 2) at y = 94.
                lButton.transform.localPosition = new Vector3(0, (lButton.GetComponent<UIWidget>().localSize.y + 7) * i);

                lButton.GetComponentInChildren<UILabel>().text = string.Format("{0}", lDestination);

                UIEventTrigger lTrig = lButton.GetComponent<UIEventTrigger>();

                lTrig.Add("onHoverOver", this, "HoverOverEvent", lDestination);
                lTrig.Add("onHoverOut", this, "HoverOffEvent", null);

                // The destination popup closes first, then the confirm dialog opens, so only the
                // yes/no menu remains on screen.
                lTrig.onClick.Add(new EventDelegate(MenuController.Instance.CloseCurrentPopUpMenu));
                lTrig.onClick.Add(new EventDelegate(() =>
                {
                    MenuController.YesNoMenuController.
                    InitYesNoMenuText(string.Format("Are you sure you want to send {0} to {1}?", spaceObject.Name, lDestination),
                    new EventDelegate(() =>
                    {
                        Debug.LogFormat("{0} is going on a mission to {1}", lRocket.Name, lDestination);
                        // Nothing changes until the player confirms; lDestination is a
                        // per-iteration local, so each button captures its own destination.
                        PrepareMission(lRocket, lDestination);
                    }
                    ));
                    MenuController.Instance.OpenPopUpMenu(MenuController.YesNoMenu);
                }));

                _DestinationButtons.Add(lButton.GetComponent<UIButton>());
            }

            ScrollView.ResetPosition();
        }

        /// <summary>
        /// Sends space object, in this case rockets, to orbit around chosen planet
        /// </summary>
        /// <param name="rocket">Rocket being sent in new orbit</param>
        /// <param name="targetPlanet">New center of gravity for rocket</param>
        public void PrepareMission(RocketShip rocket, string targetPlanet)
        {
            rocket.TargetPlanet = targetPlanet;
            rocket.LastAction = Enumerations.Action.InventoryIdle;
            rocket.LastActionTime = DateTime.Now;

            // The rocket is saved right away so the new target survives a restart.
            IOController.SaveSpaceObject(rocket, false);
        }

        /// <summary>
        /// Waits after the player hovers over a destination on the mission menu
        /// </summary>
        /// <param name="travelDest">Destination</param>
        private IEnumerator DelayRotateAction(string travelDest, float waitTime = .75f)
        {
            yield return new WaitForSeconds(waitTime);

            Debug.LogError("HOVER OVER NOT IMPLEMENTED!");
        }
    }
}
