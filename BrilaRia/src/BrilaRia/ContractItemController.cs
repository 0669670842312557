using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

namespace BrilaRia
{
    public class ContractItemController : MonoBehaviour
    {
        // NGUI Game Objects
        public UISprite ContractItemType;

        // NGUI Prefab References
        public GameObject ContractElementPrefab;

        // Contract Information
        public Contract InternalContract;

        // Flags to see if the menu has been opened
        private bool _TurnOnColliders = true;
        private bool _OpenSubMenuClicked = false;

        private void Start()
        {
            // The click handler is registered by method name, so renaming OpenContractSubMenus
            // without updating this line silently unhooks the click.
            this.GetComponent<UIEventTrigger>().Add("onClick", this, nameof(OpenContractSubMenus), null);
        }

        private bool CheckIfRequirementsSatisfied()
        {
            int requirementCount = InternalContract.Requirements.Count;
            int ReqCounter = 0;

            // Hook up to each Requirement for Contract and count the requirements that are satisfied
            foreach (KeyValuePair<Enumerations.RequirementType, string> lRequirement in InternalContract.Requirements)
            {
                // Evaluate Requirement
                switch (lRequirement.Key)
                {
                    // If the RequirementType is to simply check if there is an object in the scene:
                    //      This might be something along the lines
                    //          of: "Put an objective X into low orbit around celestial body CelestialBodyObj"
                    //          or "Launch X Telescopes over the lifetime of the game"
                    case Enumerations.RequirementType.ItemExists:
                        List<SpaceObject> lExistingSpaceObjectList = IOController.SpaceObjectList.FindAll(
                                                                            x => x.SpaceObjectType.ToString() == lRequirement.Value
                                                                            );

                        if (lExistingSpaceObjectList.Count > 0)
                        {
                            // One matching object of the named type satisfies the requirement,
                            // however many exist.
                            ReqCounter++;
                        }
                        break;

                    // If the RequirementType is to check if a RocketShip that was launched has reached falls within the appropriate parameters
                    //      of the Contracts perimeters
                    //      This might be something along the lines of:  "Launch a rocketship to LEO"
                    case Enumerations.RequirementType.Launch:
                        // Spaces are stripped so a readable value like "Space Probe" matches the
                        // enum name "SpaceProbe".
                        string lSpaceObjectNameLaunch = lRequirement.Value.ToString().Replace(" ", string.Empty);

                        List<SpaceObject> lLaunchSpaceObjectList = IOController.SpaceObjectList.FindAll(
                                                                       x => x.SpaceObjectType.ToString() == lSpaceObjectNameLaunch
                                                                   );

                        // FindAll returns an empty list rather than null, so in practice the loop
                        // below simply runs zero times.
                        if (lLaunchSpaceObjectList == null)
                        {
                            return false;
                        }

                        // Make sure it's a rocketship
                        foreach (SpaceObject lLaunchSpaceObject in lLaunchSpaceObjectList.FindAll(
                                                                       x => x.GetType() == typeof(RocketShip)
                                                                   ))
                        {
                            RocketShip lRocketShip = (RocketShip)lLaunchSpaceObject;

                            // Only check if it's in orbit.  This may need to be changed if we have cancel cased
                            if (lRocketShip.InOrbit)
                            {
                                // The first orbiting rocket ship of the named type satisfies the
                                // requirement, however many are in orbit.
                                ReqCounter++;
                                break;
                            }
                        }
                        break;

                    // If the RequirementType is to check cargo
                    // This is a bit trickier because some Contracts may need multiple requirement satisfactions
                    //  i.e. Orbit a Cargo Mars Rover at CenterOfGravity "Sun", Orbit a Cargo Mars Rover at Earth
                    //
                    //  AssignedTo: is the RocketShip it is payloaded to
                    //  Assignees: is the Payload list
                    case Enumerations.RequirementType.Cargo:
                        // Only objects carrying at least one payload ID are candidates for the
                        // cargo check.
                        List<SpaceObject> lExistingPayloads = IOController.SpaceObjectList.FindAll(
                                                                        x => x.Assignees.Count != 0
                                                                    );


                        switch (InternalContract.ContractType)
                        {
                            case Enumerations.ContractType.Launch:
                                // Find all RocketShips on the Map with Payloads
                                foreach (SpaceObject lRocketShipExisting in lExistingPayloads.FindAll(
                                                                                x => x.GetType() == typeof(RocketShip)
                                                                            ))
                                {
                                    // Just a bit of Error Checking
                                    if (MenuController.Instance.Inventory != null)
                                    {
                                        // Retrieve all Payloads from RocketShip
                                        foreach (string lPayload in lRocketShipExisting.Assignees)
                                        {
                                            // Now we have a reference for each SpaceObjectState occupying that spot on a given RocketShip
                                            SpaceObject lSpaceObject = IOController.SpaceObjectList.Find(
                                                                                  x => x.ObjectId == lPayload
                                                                              );


                                            // The requirement value has its spaces removed before
                                            // comparison, the same as the Launch case.
                                            if (lSpaceObject != null && lSpaceObject.SpaceObjectType.ToString() == lRequirement.Value.ToString().Replace(" ", string.Empty))
                                            {
                                                ReqCounter++;
                                                string lLEO;
                                                // A WeightSizeToOrbit entry marks the contract as
                                                // one where orbit is judged by another requirement,
                                                // so the in-orbit check below is skipped while
                                                // requirements remain.
                                                InternalContract.Requirements.TryGetValue(Enumerations.RequirementType.WeightSizeToOrbit, out lLEO);
                                                // This is to make sure we don't prematurely check if the launch requirement has been met
                                                if (lLEO != null && ReqCounter < requirementCount)
                                                {
                                                    continue;
                                                }
                                                else if (lLEO == null && ReqCounter < requirementCount)
                                                {
                                                    // And if it's in Launch, then it should be in orbit if everything is going smoothly (error checks not in place)
                                                    if (lSpaceObject.SpaceObjectType.ToString() == lRequirement.Value.ToString() && lSpaceObject.InOrbit)
                                                    {
                                                        // The requirement was already counted above, and the
                                                        // break leaves the payload loop of the current rocket ship only.
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                break;

                            /*
                             * Reverse Engineered Transportation Contract:
                             *  1) Find Transportation Contracts
                             *  2) Find the "Problem Area" requirement (if it exists)
                             *      A) Find all the Spaceobjects designated with that Problem Area
                             *      B) IF SpaceObject still exists AND CenterofGrav is CenterofGrav on Contract - We're good for Requirement in Transportation
                             */
                            case Enumerations.ContractType.Transportation:
                                // Spaces are stripped to match the enum name of the space object
                                // type.
                                string lSpaceObjectNameDeliver = lRequirement.Value.ToString().Replace(" ", string.Empty);

                                // Find all relevant objects
                                List<SpaceObject> lDeliverSpaceObjectList = IOController.SpaceObjectList.FindAll(
                                                                               x => x.SpaceObjectType.ToString() == lSpaceObjectNameDeliver
                                                                           );

                                if (lDeliverSpaceObjectList == null)
                                {
                                    return false;
                                }

                                // Verify that a Space Object designated as Problem Area in Requirement dictionary is Problem Area in real life
                                foreach (SpaceObject lSpaceObject in lDeliverSpaceObjectList)
                                {
                                    // Looks up the rocket ship this object is payloaded to; null
                                    // means the object is not assigned to any ship.
                                    SpaceObject lRocketShip = IOController.SpaceObjectList.Find(
                                                                                                    x => x.ObjectId.Equals(lSpaceObject.AssignedTo)
                                                                                             );

                                    // A Planet was the problem area, thus the check should be a bit different
                                    // The conditions for the check, therefore, are if
                                    //      1) It's in the correct Center of Gravity
                                    //      2) It is in orbit
                                    if (lSpaceObject.CenterOfGravity == InternalContract.CenterOfGravity && lSpaceObject.InOrbit)
                                    {
                                        // The first delivered object sitting in orbit around the
                                        // contract's body satisfies the requirement.
                                        ReqCounter++;
                                        break;
                                    }
                                    else if (lRocketShip != null)
                                    {
                                        // Final Verification that the princess is in another castle
                                        string lLEO;
                                        InternalContract.Requirements.TryGetValue(Enumerations.RequirementType.WeightSizeToOrbit, out lLEO);
                                        // This is skeletonized.  Honestly, it's just to bypass Problem Area Checks in SpaceObjects that Launch.  It's not really a problem area
                                        if (lLEO != null && ReqCounter == requirementCount - 1)
                                        {
                                            // With a WeightSizeToOrbit entry and only one
                                            // requirement left, the orbit recheck is left to that
                                            // other requirement.
                                            continue;
                                        }
                                        // If this isn't a launch forward thinking Contract, check the Problem Area again to see if it's in orbit
                                        else if (lLEO == null && ReqCounter < requirementCount)
                                        {
                                            // This comparison uses the unstripped value, so a
                                            // requirement written with spaces never matches here.
                                            if (lSpaceObject.SpaceObjectType.ToString() == lRequirement.Value.ToString() && lSpaceObject.InOrbit)
                                            {
                                                ReqCounter++;
                                                break;
                                            }
                                        }
                                    }
                                }
                                break;
                            default:
                                break;
                        }
                        break;
                }
            }

            // The result holds only when the count of satisfied checks equals the number of
            // requirements exactly; an overshoot also fails, and a contract with no requirements
            // always passes.
            return ReqCounter == requirementCount;
        }

        private void SetColliders()
        {
            foreach (Collider collider in this.GetComponentsInChildren<Collider>(true))
            {
                // Colliders on inactive children are included, so elements hidden at the moment
                // are switched too.
                collider.enabled = _TurnOnColliders;
            }

            // Each collider reset also clears the clicked flag, letting hover-out close the
            // country menu again.
            _OpenSubMenuClicked = false;
        }

        public void Initialize(Contract contract)
        {
            InternalContract = contract;

            // Grab the NGUI sprite.  Should Contract type and sprite always match as names for a particular ContractType?
            ContractItemType.spriteName = this.InternalContract.ContractType.ToString() + "ContractIcon";

            // Create the prefab for each Contract Requirement
            int ReqCounter = 0;
            foreach (KeyValuePair<Enumerations.RequirementType, string> lRequirement in contract.Requirements)
            {
                GameObject lContractElement = NGUITools.AddChild(this.gameObject, ContractElementPrefab);
                lContractElement.name = "Requirement-" + lRequirement.Key.ToString();

                ContractItemElement lContractItemElement = lContractElement.GetComponent<ContractItemElement>();

                // A numeric value is shown shortened by TruncLargeNum; anything that fails to
                // parse falls back to the raw text.
                try // This is kludgey cause some spacecraft names are numbers, and the first think I thought of was to throw an error to parse if the string is numeric or not.
                {
                    lContractItemElement.ElementLabel.text = TruncMethods.TruncLargeNum(Double.Parse(lRequirement.Value));
                }
                catch
                {
                    lContractItemElement.ElementLabel.text = lRequirement.Value;
                }


                // This piece of code is to find which object the player is supposed to interact with, if they want to.  Always in Launch?
                // The case of a requirement being an object is duplicated for simplicity sake
                if (lRequirement.Key == Enumerations.RequirementType.Launch)
                {
                    // For Launch the value names the object, so its icon comes from the value,
                    // e.g. "RocketShipIcon".
                    lContractItemElement.ElementIcon.spriteName = lRequirement.Value.ToString() + "Icon";
                }
                else
                {
                    lContractItemElement.ElementIcon.spriteName = lRequirement.Key.ToString() + "Icon";
                }

                lContractItemElement.ElementCheckBox.gameObject.SetActive(false);
                lContractElement.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);

                // Requirement rows go down 24 units each: the first at y 4, the second at y -20.
                float lYLocation = 4 - (ReqCounter * 24);
                lContractElement.transform.localPosition = new Vector3(-85.0f, lYLocation, 0);
                ReqCounter++;

                // Only display 2 Requirements  I need to find a way to do this sort of thing based on large to small screens etc.
                if (ReqCounter == 2)
                {
                    break;
                }
            }

            // Create the prefab for each Contract Reward
            int Counter = 0;
            foreach (KeyValuePair<Enumerations.RewardType, string> lReward in contract.Rewards)
            {
                GameObject lContractElement = NGUITools.AddChild(this.gameObject, ContractElementPrefab);
                lContractElement.name = "Reward-" + lReward.Key.ToString();

                ContractItemElement lContractItemElement = lContractElement.GetComponent<ContractItemElement>();
                lContractItemElement.ElementIcon.spriteName = lReward.Key.ToString() + "Icon";
                try
                {
                    lContractItemElement.ElementLabel.text = TruncMethods.TruncLargeNum(Double.Parse(lReward.Value));
                }
                catch
                {
                    lContractItemElement.ElementLabel.text = lReward.Value;
                }

                lContractItemElement.ElementCheckBox.gameObject.SetActive(false);
                lContractElement.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);

                // Rewards fill a 2 by 2 grid: items 0 and 1 in the left column at x 14, items 2
                // and 3 at x 107.
                float lXLocation = (Counter < 2) ? 14 : 107;  // I really should figure out how to do relative positioning
                // Even indexes go on the top row at y 4, odd ones on the bottom row at y -20,
                // matching the requirement rows.
                float lYLocation = (Counter % 2 == 0) ? 4 : -20;  // Alternating pattern
                lContractElement.transform.localPosition = new Vector3(lXLocation, lYLocation, 0);
                Counter++;
                // At most four rewards are shown; the rest are dropped.
                if (Counter == 4)
                {
                    break;
                }
            }
        }

        public void OpenContractSubMenus()
        {
            // Colliders are turned off first so hover events on this list do not fire while the
            // submenu is opening.
            _TurnOnColliders = false;
            SetColliders();

            // Open the Contract SubMenu and Populate it
            MenuController.Instance.OpenSubMenu(MenuController.ContractSubMenu);
            // The submenu is opened before it is populated with this contract.
            MenuController.ContractSubMenu.GetComponent<ContractSubMenuController>().PopulateContractSubMenu(this.InternalContract);

            // Set the Flags to help alleviate some hover issues with NGUI
            _TurnOnColliders = true;
            // Setting _TurnOnColliders here makes the delayed SetColliders call re-enable
            // colliders; the clicked flag stops HoverOutEvent from closing the country menu in the
            // meantime.
            _OpenSubMenuClicked = true;

            // Close the country Menu as well if it is open
            if (MenuController.CountrySubMenu)
            {
                // The tween is stopped before the menu is snapped back to its start position,
                // otherwise the tween would keep moving it.
                MenuController.CountrySubMenu.GetComponent<TweenPosition>().enabled = false;
                MenuController.CountrySubMenu.transform.position = MenuController.CountrySubMenu.GetComponent<TweenPosition>().from;
            }

            // Colliders come back two seconds later, and only then is the clicked flag cleared.
            this.Invoke(nameof(SetColliders), 2.0f);
        }

        public void HoverOverEvent()
        {
            // Because of the Limitations of NGUI Modal Screens, I had to write some logic to hide countries when opening contract SubMenu
            if (InternalContract.CenterOfGravity == Camera.main.GetComponent<CameraController>().Target.name ||
                   Camera.main.GetComponent<CameraController>().Target.name.Equals("Earth")
               )
            {
                // The Spaceport is tied to a country, so this may be inaccurate class referencing
                Country lCountryOfSpaceport = CountryConfiguration.EarthCountries().FindCountry(InternalContract.Country);
                // The country menu opens only when the camera targets the contract's body or
                // Earth.
                MenuController.ContractMenu.GetComponent<ContractMenuController>().OpenCountrySubMenu(lCountryOfSpaceport);
            }
        }

        public void HoverOutEvent()
        {
            // Because of the Limitations of NGUI Modal Screens, I had to write some logic to hide countries when opening contract SubMenu
            if (_OpenSubMenuClicked == false &&
                    (
                        InternalContract.CenterOfGravity == Camera.main.GetComponent<CameraController>().Target.name ||
                        Camera.main.GetComponent<CameraController>().Target.name.Equals("Earth")
                    ))
            {
                // Uses the same camera condition as HoverOverEvent so that only a menu opened on
                // hover is closed here.
                MenuController.ContractMenu.GetComponent<ContractMenuController>().CloseCountrySubMenu();
            }
        }
    }
}
