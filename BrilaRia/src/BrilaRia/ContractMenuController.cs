/*
 * Drives a contract menu and a country information panel. On start it loads the shared contract
 * list from storage. It waits until no database queries are running, then shows the Available
 * contracts as icons in a grid. Each icon fades in when created. When an Available contract is
 * refreshed, its icon fades out while the icons below slide up, and afterwards the grid is rebuilt
 * from the list. The many Insert methods each build one preset contract and send it through
 * CreateContract, which adds it to the list, to storage and to the grid. The country panel shares
 * one closing flag with a delayed camera move and a delayed close, so that reopening within a
 * second cancels a pending close.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BrilaRia
{
    public class ContractMenuController : MonoBehaviour
    {
        public UIEventTrigger AvailableContractsButton;
        public UIEventTrigger CompleteContractsButton;
        public GameObject ContractItemPrefab;
        /// <summary>
        /// Parent of every contract icon; filtering and rebuilding destroy its children and
        /// recreate them from Contracts.
        /// </summary>
        public GameObject ContractGrid;
        /// <summary>
        /// FadeContract reads the UIGrid from this object's first child, so that child must carry
        /// the grid the icons are laid out in.
        /// </summary>
        public GameObject ContractScrollView;
        public UIEventTrigger ContractCloseButton;
        /// <summary>
        /// Shared by every instance because it is static. It is assigned by LoadContracts before
        /// that coroutine first yields, so it is already set when Start returns.
        /// </summary>
        public static List<Contract> Contracts;
        /// <summary>
        /// Holds the pending camera move so a newer OpenCountrySubMenu call can stop the older one
        /// before starting its own.
        /// </summary>
        private IEnumerator _CountryTravelCoroutine;
        /// <summary>
        /// Set by CloseCountrySubMenu and cleared by OpenCountrySubMenu. Both the delayed camera
        /// move and the delayed close check it, so reopening cancels them.
        /// </summary>
        private bool _CountryMenuClosing;
        /// <summary>
        /// One shared timestamp; a later CloseCountrySubMenu call resets it, which also lengthens
        /// the wait of any close coroutine already running.
        /// </summary>
        private float _CountryMenuClosingStartTime;
        /// <summary>
        /// Starts empty so the first ApplyFilter call never hits the early return. Afterwards it
        /// holds only "AvailableContracts" or "CompleteContracts".
        /// </summary>
        private string _CurrentFilter = string.Empty;

        private void Start()
        {
            // StartCoroutine runs LoadContracts up to its first yield right away, so Contracts is
            // filled before the button bindings below are made.
            StartCoroutine(LoadContracts());
            // Each binding names an onClick handler by target, method name and one argument; the
            // two filter buttons pass the filter string to ApplyFilter.
            AvailableContractsButton.Add("onClick", (object)this, "ApplyFilter", (object)"AvailableContracts");
            CompleteContractsButton.Add("onClick", (object)this, "ApplyFilter", (object)"CompleteContracts");
            // Two handlers share this button's onClick: one closes this menu object and the other
            // closes the contract sub menu.
            ContractCloseButton.Add("onClick", (object)MenuController.Instance, "CloseMenu", (object)this.gameObject);
            ContractCloseButton.Add("onClick", (object)MenuController.Instance, "CloseSubMenu", (object)MenuController.ContractSubMenu);
        }

        /// <summary>
        /// New contracts take this path: list first, then storage, then an icon. The icon is added
        /// whatever filter is showing, so an Available contract also appears while the Complete
        /// view is open.
        /// </summary>
        private void CreateContract(Contract contract)
        {
            ContractMenuController.Contracts.Add(contract);
            IOController.AddContract(contract);
            this.CreateContractIcon(contract);
        }

        public void ApplyFilter(string filter)
        {
            // Clicking the button of the filter already shown does nothing, so repeated clicks do
            // not rebuild the grid or replay the tweens.
            if (this._CurrentFilter == filter)
                return;
            // The grid is always emptied before refilling, so only contracts whose status matches
            // the chosen filter stay visible.
            UtilityMethods.DestroyChildren(this.ContractGrid.transform);
            if (filter == "AvailableContracts")
            {
                // Playing one button's colour tween forward and the other's in reverse marks which
                // filter is active.
                this.AvailableContractsButton.GetComponent<TweenColor>().PlayForward();
                this.CompleteContractsButton.GetComponent<TweenColor>().PlayReverse();
                foreach (Contract contract in ContractMenuController.Contracts)
                {
                    if (contract.Status == Enumerations.ContractStatus.Available)
                        this.CreateContractIcon(contract);
                }
                this._CurrentFilter = "AvailableContracts";
            }
            else
            {
                this.AvailableContractsButton.GetComponent<TweenColor>().PlayReverse();
                this.CompleteContractsButton.GetComponent<TweenColor>().PlayForward();
                foreach (Contract contract in ContractMenuController.Contracts)
                {
                    if (contract.Status == Enumerations.ContractStatus.Complete)
                        this.CreateContractIcon(contract);
                }
                this._CurrentFilter = "CompleteContracts";
            }
            // Moves the scroll view back to its start so the newly built list is shown from its
            // beginning.
            this.ContractScrollView.GetComponent<UIScrollView>().ResetPosition();
        }

        public void CloseCountrySubMenu()
        {
            // The close is not immediate: WaitToCloseCountrySubMenu waits up to one second and
            // closes only if this flag is still set then.
            this._CountryMenuClosing = true;
            this._CountryMenuClosingStartTime = Time.time;
            this.StartCoroutine(this.WaitToCloseCountrySubMenu());
        }

        public void OpenCountrySubMenu(Country country)
        {
            // Country panels open only while MenuController reports being in the solar system;
            // otherwise the call is ignored.
            if (!MenuController.InSolarSystem)
                return;
            // Opens the country sub menu only when it is not already the current one, so clicking
            // another country just refreshes the contents.
            if ((UnityEngine.Object)MenuController.CurrentSubMenu == (UnityEngine.Object)null || !MenuController.CurrentSubMenu.Equals((object)MenuController.CountrySubMenu))
                MenuController.Instance.OpenSubMenu(MenuController.CountrySubMenu);
            GameObject countrySubMenu = MenuController.CountrySubMenu;
            CountrySubMenuController component = countrySubMenu.GetComponent<CountrySubMenuController>();
            // Clearing the flag cancels any pending close and lets the camera move below go ahead.
            this._CountryMenuClosing = false;
            // Only the latest country's camera move survives; the previous delayed move is stopped
            // before it can fire.
            if (this._CountryTravelCoroutine != null)
                this.StopCoroutine(this._CountryTravelCoroutine);
            // The camera moves after 0.75 seconds of real time, skipped if a close begins in
            // between.
            this._CountryTravelCoroutine = this.DelayCameraToCountry(country, 0.75f);
            this.StartCoroutine(this._CountryTravelCoroutine);
            // Builds one label text with a line per field. Numbers are appended through string
            // concatenation, so Population and AreaInSqKm use their default ToString format.
            string str = "Capital: " + country.Capital + "\nContinent: " + country.Continent + "\nPopulation: " + country.Population + "\nNorth: " + country.North + "\nSouth: " + country.South + "\nEast: " + country.East + "\nWest: " + country.West + "\nTotal Area: " + country.AreaInSqKm + "km^2";
            // The flag sprite is looked up by the lower-cased country code, for example "FR"
            // becomes "fr".
            component.CountryFlag.spriteName = country.CountryCode.ToLower();
            component.CountryNameLabel.text = country.CountryName;
            component.CountryInformation.text = str;
        }

        public void CreateContractIcon(Contract contract)
        {
            // NGUITools.AddChild instantiates the prefab under the grid object.
            GameObject child = NGUITools.AddChild(this.ContractGrid, this.ContractItemPrefab);
            child.name = contract.ContractName;
            child.GetComponent<ContractItemController>().Initialize(contract);
            // Starts fully transparent; the FadeContract call below raises alpha from 0 to 1 over
            // one second.
            child.GetComponent<UIWidget>().alpha = 0.0f;
            // Repositions the grid on every icon, so adding several contracts lays the grid out
            // once per icon.
            this.ContractGrid.GetComponent<UIGrid>().Reposition();
            this.StartCoroutine(this.FadeContract(child.transform));
        }

        public void RemoveFromList(Contract contract)
        {
            // The list changes at once but the grid is rebuilt at the end of the frame, showing
            // only contracts that share the removed contract's status.
            ContractMenuController.Contracts.Remove(contract);
            this.StartCoroutine(this.RefreshShownContracts(contract.Status));
        }

        /// <summary>
        /// With the Available view open, the contract's icon fades out as expiring, and
        /// FadeContract then deletes or keeps it based on its status at that moment. In any other
        /// view the Complete contracts are simply redrawn.
        /// </summary>
        public void RefreshContracts(Contract contract)
        {
            if (this._CurrentFilter == "AvailableContracts")
            {
                // May be null if no icon matches. FadeContract then stops after its first delay
                // and nothing is removed.
                Transform contractIcon = this.FindContractIcon(contract);
                this.StartCoroutine(this.FadeContract(contractIcon, true));
            }
            else
                this.StartCoroutine(this.RefreshShownContracts(Enumerations.ContractStatus.Complete));
        }

        /// <summary>
        /// Linear search over every ContractItemController under the scroll view. It returns the
        /// first whose contract equals the given one, otherwise it logs an error and returns null.
        /// </summary>
        public Transform FindContractIcon(Contract contract)
        {
            ContractItemController[] componentsInChildren = this.ContractScrollView.GetComponentsInChildren<ContractItemController>();
            for (int index = 0; index < componentsInChildren.Length; ++index)
            {
                if (componentsInChildren[index].InternalContract.Equals((object)contract))
                    return componentsInChildren[index].transform;
            }
            Debug.LogError((object)"Could not find contract icon");
            return (Transform)null;
        }

        /// <summary>
        /// Each Insert method follows the same pattern: build a Contract, fill its details,
        /// requirements, rewards and sometimes penalties, then pass it to CreateContract. All
        /// amounts are given as strings.
        /// </summary>
        public void InsertDeliveryContract1()
        {
            Contract contract = new Contract("DeliveryContract1", string.Empty);
            contract.ContractDetails = "Launch a satellite to Venus in order to observe its atmosphere.";
            contract.ContractType = Enumerations.ContractType.Transportation;
            // A Launch requirement here holds a name rather than a number.
            contract.Requirements.Add(Enumerations.RequirementType.Launch, "Jason2");
            contract.Rewards.Add(Enumerations.RewardType.Credit, "10000000000");
            this.CreateContract(contract);
        }

        public void InsertRnDContract1()
        {
            // Unlike the parameterless Contract constructor used further down, this constructor
            // receives a name and a second string, both passed through unchanged.
            Contract contract = new Contract("FirstRnDContract", "LockheedMartin");
            contract.ContractDetails = "Lockheeed Martin needs your help in researching and developing new artificial intelligence.";
            contract.Requirements.Add(Enumerations.RequirementType.RnD, "50");
            contract.Rewards.Add(Enumerations.RewardType.Credit, "15000000");
            contract.Rewards.Add(Enumerations.RewardType.Reputation, "1");
            this.CreateContract(contract);
        }

        public void InsertRnDContract2()
        {
            Contract contract = new Contract("SecondRnDContract", "Boeing");
            contract.ContractDetails = "Boeing needs your help with some research and development for their newest jetliner.";
            contract.Requirements.Add(Enumerations.RequirementType.RnD, "40");
            contract.Rewards.Add(Enumerations.RewardType.Credit, "9000000");
            contract.Rewards.Add(Enumerations.RewardType.Reputation, "2");
            this.CreateContract(contract);
        }

        public void InsertRnDContract3()
        {
            Contract contract = new Contract("ThirdRnDContract", "VirginGalactic");
            contract.ContractDetails = "Virgin Galactic needs your help researching new safety features for the Space Ship Two.";
            contract.Requirements.Add(Enumerations.RequirementType.RnD, "90");
            contract.Rewards.Add(Enumerations.RewardType.Credit, "20000000");
            this.CreateContract(contract);
        }

        public void InsertRnDContract4()
        {
            Contract contract = new Contract("FourthRnDContract", "SpaceX");
            contract.ContractDetails = "SpaceX needs your help building and testing Falcon9 rockets.";
            contract.Requirements.Add(Enumerations.RequirementType.RnD, "100");
            contract.Rewards.Add(Enumerations.RewardType.Credit, "150000");
            contract.Rewards.Add(Enumerations.RewardType.Reputation, "10");
            this.CreateContract(contract);
        }

        public void InsertRnDContractBallAerospace()
        {
            Contract contract = new Contract("RnD-BallAerospace", "BallAerospace");
            contract.ContractDetails = "Ball Aerospace is an American manufacturer of spacecraft, components, and instruments and they need your help building a satellite antenna. This satellite will be used to provide communication services to NASA. Ball Aerospace has been in business for over sixty. You may recognize their logo if you hear their slogan, which is \"From Jars to the stars.\"";
            contract.Requirements.Add(Enumerations.RequirementType.RnD, "50");
            contract.Rewards.Add(Enumerations.RewardType.Credit, "500");
            this.CreateContract(contract);
        }

        public void InsertBoringCompanyContract1()
        {
            Contract contract = new Contract("FirstBoringCompanyContract", "TheBoringCompany");
            contract.ContractDetails = "The Boring Company wants you to do stuff";
            contract.Requirements.Add(Enumerations.RequirementType.RnD, "30");
            contract.Rewards.Add(Enumerations.RewardType.Credit, "150000");
            contract.Rewards.Add(Enumerations.RewardType.Reputation, "3");
            this.CreateContract(contract);
        }

        public void InsertRnDContract6()
        {
            Contract contract = new Contract("SixthRnDContract", "SpaceX");
            contract.ContractDetails = string.Empty;
            contract.Requirements.Add(Enumerations.RequirementType.RnD, "85");
            contract.Rewards.Add(Enumerations.RewardType.Reputation, "7");
            this.CreateContract(contract);
        }

        public void InsertFirstNanoRacksContract()
        {
            Contract contract = new Contract("FirstNanoRacksContract", "NanoRacks");
            contract.ContractDetails = "Nanoracks Kaber sytem to deploy Kestral Eye 2M satellite for Jeff Manber.";
            contract.Requirements.Add(Enumerations.RequirementType.RnD, "5");
            // The player must meet both an RnD requirement and a Credit requirement.
            contract.Requirements.Add(Enumerations.RequirementType.Credit, "50000000");
            contract.Rewards.Add(Enumerations.RewardType.Credit, "150000");
            contract.Rewards.Add(Enumerations.RewardType.Reputation, "1");
            this.CreateContract(contract);
        }

        public void InsertBallAerospaceContract()
        {
            Contract contract = new Contract("FirstSatellite", "BallAerospace");
            contract.ContractDetails = "Ball aerospace needs you. From Jars to the stars.";
            contract.Requirements.Add(Enumerations.RequirementType.RnD, "5");
            contract.Requirements.Add(Enumerations.RequirementType.Credit, "50000000");
            contract.Rewards.Add(Enumerations.RewardType.Credit, "150000");
            contract.Rewards.Add(Enumerations.RewardType.Reputation, "1");
            contract.Rewards.Add(Enumerations.RewardType.Unlock, "Jason2");
            // The only preset here that fills Penalties; its reputation value is negative.
            contract.Penalties.Add(Enumerations.PenaltyType.Reputation, "-5");
            this.CreateContract(contract);
        }

        public void InsertFirstBigelowAerospaceModuleContract()
        {
            Contract contract = new Contract("FirstBigelowAerospaceModule", "BigelowAerospace");
            contract.ContractDetails = "Bigelow Aerospace needs you. ";
            contract.Requirements.Add(Enumerations.RequirementType.RnD, "100");
            contract.Rewards.Add(Enumerations.RewardType.Credit, "1500000");
            contract.Rewards.Add(Enumerations.RewardType.Reputation, "10");
            contract.Rewards.Add(Enumerations.RewardType.Unlock, "BA330");
            this.CreateContract(contract);
        }

        public void InsertFirstSoyuzContract()
        {
            Contract contract = new Contract("FirstSoyuz", "Roscosmos");
            contract.ContractDetails = "Russia needs you";
            contract.Requirements.Add(Enumerations.RequirementType.Launch, "100");
            contract.Rewards.Add(Enumerations.RewardType.Credit, "1500000");
            contract.Rewards.Add(Enumerations.RewardType.Reputation, "10");
            contract.Rewards.Add(Enumerations.RewardType.Unlock, "Soyuz");
            this.CreateContract(contract);
        }

        public void InsertFirstZenitContract()
        {
            Contract contract = new Contract("FirstZenit", "Sea Launch");
            contract.ContractDetails = "Sea Launch needs you";
            contract.Requirements.Add(Enumerations.RequirementType.RnD, "2000");
            // Combines three requirement kinds: RnD, TechLevel and Launch.
            contract.Requirements.Add(Enumerations.RequirementType.TechLevel, "2");
            contract.Requirements.Add(Enumerations.RequirementType.Launch, "300");
            contract.Rewards.Add(Enumerations.RewardType.Credit, "1500000");
            contract.Rewards.Add(Enumerations.RewardType.Reputation, "50");
            contract.Rewards.Add(Enumerations.RewardType.Unlock, "Zenit");
            this.CreateContract(contract);
        }

        public void InsertFirstNewGlennContract()
        {
            Contract contract = new Contract("FirstNewGlenn", "BlueOrigin");
            contract.ContractDetails = "Jeff Bezos needs you";
            contract.Requirements.Add(Enumerations.RequirementType.RnD, "20000");
            contract.Requirements.Add(Enumerations.RequirementType.TechLevel, "5");
            contract.Requirements.Add(Enumerations.RequirementType.Launch, "3000");
            contract.Rewards.Add(Enumerations.RewardType.Credit, "150000000");
            contract.Rewards.Add(Enumerations.RewardType.Reputation, "500");
            contract.Rewards.Add(Enumerations.RewardType.Unlock, "NewGlenn");
            this.CreateContract(contract);
        }

        public void InsertFirstNewShepardContract()
        {
            Contract contract = new Contract("FirstNewShepard", "BlueOrigin");
            contract.ContractDetails = "Jeff Bezos needs you";
            contract.Requirements.Add(Enumerations.RequirementType.RnD, "20000");
            contract.Requirements.Add(Enumerations.RequirementType.TechLevel, "5");
            contract.Requirements.Add(Enumerations.RequirementType.Launch, "3000");
            contract.Rewards.Add(Enumerations.RewardType.Credit, "150000000");
            contract.Rewards.Add(Enumerations.RewardType.Reputation, "500");
            contract.Rewards.Add(Enumerations.RewardType.Unlock, "NewShepard");
            this.CreateContract(contract);
        }

        public void InsertFirstSpaceShipTwoContract()
        {
            Contract contract = new Contract("FirstSpaceShipTwo", "VirginGalactic");
            contract.ContractDetails = "Richard Branson needs you";
            contract.Requirements.Add(Enumerations.RequirementType.RnD, "20000");
            contract.Requirements.Add(Enumerations.RequirementType.TechLevel, "5");
            contract.Requirements.Add(Enumerations.RequirementType.Launch, "3000");
            contract.Rewards.Add(Enumerations.RewardType.Credit, "150000000");
            contract.Rewards.Add(Enumerations.RewardType.Reputation, "500");
            contract.Rewards.Add(Enumerations.RewardType.Unlock, "WhiteKnightsTwo");
            // Adds two Unlock rewards to the same contract.
            contract.Rewards.Add(Enumerations.RewardType.Unlock, "SpaceShipTwo");
            this.CreateContract(contract);
        }

        public void InsertFirstFalconHeavyContract()
        {
            Contract contract = new Contract("FirstFalconHeavy", "SpaceX");
            contract.ContractDetails = "Elon Musk needs you";
            contract.Requirements.Add(Enumerations.RequirementType.RnD, "20000");
            contract.Requirements.Add(Enumerations.RequirementType.TechLevel, "5");
            contract.Requirements.Add(Enumerations.RequirementType.Launch, "3000");
            contract.Rewards.Add(Enumerations.RewardType.Credit, "150000000");
            contract.Rewards.Add(Enumerations.RewardType.Reputation, "500");
            contract.Rewards.Add(Enumerations.RewardType.Unlock, "FalconHeavy");
            this.CreateContract(contract);
        }

        public void InsertFirstDelta4Contract()
        {
            Contract contract = new Contract("FirstDelta4", "ULA");
            contract.ContractDetails = "United Launch Alliance needs you";
            contract.Requirements.Add(Enumerations.RequirementType.RnD, "20000");
            contract.Requirements.Add(Enumerations.RequirementType.TechLevel, "5");
            contract.Requirements.Add(Enumerations.RequirementType.Launch, "3000");
            contract.Rewards.Add(Enumerations.RewardType.Credit, "150000000");
            contract.Rewards.Add(Enumerations.RewardType.Reputation, "500");
            contract.Rewards.Add(Enumerations.RewardType.Unlock, "Delta4");
            this.CreateContract(contract);
        }

        public void InsertFirstSpaceShuttleContract()
        {
            Contract contract = new Contract("FirstSpaceShuttle", "NASA");
            contract.ContractDetails = "NASA needs you";
            contract.Requirements.Add(Enumerations.RequirementType.RnD, "20000");
            contract.Requirements.Add(Enumerations.RequirementType.TechLevel, "5");
            contract.Requirements.Add(Enumerations.RequirementType.Launch, "3000");
            contract.Rewards.Add(Enumerations.RewardType.Credit, "150000000");
            contract.Rewards.Add(Enumerations.RewardType.Reputation, "500");
            contract.Rewards.Add(Enumerations.RewardType.Unlock, "SpaceShuttle");
            this.CreateContract(contract);
        }

        public void InsertFirstMIRContract()
        {
            Contract contract = new Contract("FirstMIR", "Roscosmos");
            contract.ContractDetails = "Russia needs you";
            contract.Requirements.Add(Enumerations.RequirementType.RnD, "20000");
            contract.Requirements.Add(Enumerations.RequirementType.TechLevel, "5");
            contract.Requirements.Add(Enumerations.RequirementType.Launch, "3000");
            contract.Rewards.Add(Enumerations.RewardType.Credit, "150000000");
            contract.Rewards.Add(Enumerations.RewardType.Reputation, "500");
            contract.Rewards.Add(Enumerations.RewardType.Unlock, "MIR");
            this.CreateContract(contract);
        }

        public void InsertFirstSaturnVContract()
        {
            Contract contract = new Contract("FirstSaturnV", "NASA");
            contract.ContractDetails = "NASA needs you";
            // Uses an Experience requirement in place of the RnD requirement the similar presets
            // use.
            contract.Requirements.Add(Enumerations.RequirementType.Experience, "5000");
            contract.Requirements.Add(Enumerations.RequirementType.TechLevel, "5");
            contract.Requirements.Add(Enumerations.RequirementType.Launch, "3000");
            contract.Rewards.Add(Enumerations.RewardType.Credit, "150000000");
            contract.Rewards.Add(Enumerations.RewardType.Reputation, "500");
            contract.Rewards.Add(Enumerations.RewardType.Unlock, "SaturnV");
            this.CreateContract(contract);
        }

        public void InsertFirstStratolaunchContract()
        {
            Contract contract = new Contract("FirstStratolaunchContract", "Stratolaunch");
            contract.ContractDetails = "Paul Allen needs you";
            contract.Requirements.Add(Enumerations.RequirementType.Experience, "5000");
            contract.Requirements.Add(Enumerations.RequirementType.TechLevel, "5");
            contract.Requirements.Add(Enumerations.RequirementType.Launch, "3000");
            contract.Rewards.Add(Enumerations.RewardType.Credit, "150000000");
            contract.Rewards.Add(Enumerations.RewardType.Reputation, "500");
            contract.Rewards.Add(Enumerations.RewardType.Unlock, "Stratolaunch");
            contract.Rewards.Add(Enumerations.RewardType.Unlock, "Pegasus");
            this.CreateContract(contract);
        }

        public void InsertDreamChaserContract()
        {
            Contract contract = new Contract("FirstDreamChaseContract", "SierraNevadaCorporation");
            contract.ContractDetails = "Paul Allen needs you";
            contract.Requirements.Add(Enumerations.RequirementType.Experience, "5000");
            contract.Requirements.Add(Enumerations.RequirementType.TechLevel, "5");
            contract.Requirements.Add(Enumerations.RequirementType.Launch, "3000");
            contract.Rewards.Add(Enumerations.RewardType.Credit, "150000000");
            contract.Rewards.Add(Enumerations.RewardType.Reputation, "500");
            contract.Rewards.Add(Enumerations.RewardType.Unlock, "DreamChaser");
            this.CreateContract(contract);
        }

        public void InsertAsteroidContract()
        {
            // Built with the parameterless constructor, so no name or second string is passed;
            // later presets of this form set ContractType explicitly.
            Contract contract = new Contract();
            contract.ContractDetails = "Launch a satellite to Venus in order to observe its atmosphere.";
            contract.ContractType = Enumerations.ContractType.Launch;
            contract.Requirements.Add(Enumerations.RequirementType.Launch, "Jason 2");
            contract.Rewards.Add(Enumerations.RewardType.Credit, "10000000000");
            this.CreateContract(contract);
        }

        public void InsertCharityContract()
        {
            Contract contract = new Contract();
            contract.ContractDetails = "The AfriKids charity is looking for donations to help fund space education for children ages 5-18 years old";
            contract.ContractType = Enumerations.ContractType.Charity;
            // Charity contracts require Credit and reward only reputation.
            contract.Requirements.Add(Enumerations.RequirementType.Credit, "1000000");
            contract.Rewards.Add(Enumerations.RewardType.Reputation, "20");
            this.CreateContract(contract);
        }

        public void InsertCharityContract1()
        {
            Contract contract = new Contract();
            contract.ContractDetails = "The National Space Society is looking for donations to help further fund their reserach into large-scale space settlements.";
            contract.ContractType = Enumerations.ContractType.Charity;
            contract.Requirements.Add(Enumerations.RequirementType.Credit, "1000000");
            contract.Rewards.Add(Enumerations.RewardType.Reputation, "10");
            this.CreateContract(contract);
        }

        public void InsertTransportContract()
        {
            Contract contract = new Contract();
            contract.ContractDetails = "Deliver 100 kg of gold from Cape Canaveral, Florida to Koutou, French Guiana.";
            contract.ContractType = Enumerations.ContractType.Transportation;
            // The Cargo requirement names the goods and WeightSizeToOrbit gives the amount as a
            // separate requirement.
            contract.Requirements.Add(Enumerations.RequirementType.Cargo, "Gold");
            contract.Requirements.Add(Enumerations.RequirementType.WeightSizeToOrbit, "100");
            contract.Rewards.Add(Enumerations.RewardType.Credit, "10000000");
            this.CreateContract(contract);
        }

        public void InsertMissionToEnceladus()
        {
            Contract contract = new Contract("Enceladus", "NASA");
            contract.ContractDetails = "Build a probe and send it to Enceladus";
            contract.ContractType = Enumerations.ContractType.Launch;
            // The ItemExists requirement here holds a number, while InsertCommContract gives the
            // same requirement a name.
            contract.Requirements.Add(Enumerations.RequirementType.ItemExists, "100");
            contract.Rewards.Add(Enumerations.RewardType.Credit, "10000000");
            this.CreateContract(contract);
        }

        public void InsertLoanContract()
        {
            Contract contract = new Contract();
            contract.ContractDetails = "Receive a loan from Bank of America in order to build a tower and repay it in one year's time.";
            contract.ContractType = Enumerations.ContractType.Investment;
            // The deadline is the current game time plus one year, stored as its ToString text.
            contract.Requirements.Add(Enumerations.RequirementType.DateToComplete, MainMenuController.CurrentGameTime.AddYears(1).ToString());
            contract.Requirements.Add(Enumerations.RequirementType.Credit, "10000000");
            this.CreateContract(contract);
        }

        public void InsertCommContract()
        {
            Contract contract = new Contract();
            contract.ContractDetails = "Verizon wants to lease your satellite to provide additional cellphone coverage.";
            contract.ContractType = Enumerations.ContractType.Communications;
            contract.Requirements.Add(Enumerations.RequirementType.ItemExists, "Jason 2");
            // A Time requirement is added alongside ItemExists.
            contract.Requirements.Add(Enumerations.RequirementType.Time, "4320");
            contract.Rewards.Add(Enumerations.RewardType.Credit, "250000000");
            this.CreateContract(contract);
        }

        public void InsertLaunchContract()
        {
            Contract contract = new Contract();
            contract.ContractDetails = "The NSA needs a Jason 2 satellite launched into orbit for communications monitoring";
            contract.ContractType = Enumerations.ContractType.Launch;
            contract.Requirements.Add(Enumerations.RequirementType.Cargo, "Jason2");
            contract.Rewards.Add(Enumerations.RewardType.Credit, "100000000");
            // The reputation reward is negative, so completing this contract lowers reputation.
            contract.Rewards.Add(Enumerations.RewardType.Reputation, "-5");
            this.CreateContract(contract);
        }

        public void InsertXPrizeContract()
        {
            Contract contract = new Contract();
            contract.ContractDetails = "The Google Lunar X Prize competition is underway! Select a team to support to launch their rover to the Lunar surface and win!";
            contract.ContractType = Enumerations.ContractType.Transportation;
            contract.Requirements.Add(Enumerations.RequirementType.Cargo, "LunarLander");
            contract.Rewards.Add(Enumerations.RewardType.Credit, "20000000");
            contract.Rewards.Add(Enumerations.RewardType.Reputation, "5");
            this.CreateContract(contract);
        }

        public void InsertMineralLaunchContract()
        {
            Contract contract = new Contract();
            contract.ContractDetails = "Japan needs Silver(Ag) for construction of a new space station";
            contract.ContractType = Enumerations.ContractType.Launch;
            contract.Requirements.Add(Enumerations.RequirementType.Cargo, "Silver");
            contract.Requirements.Add(Enumerations.RequirementType.WeightSizeToOrbit, "50");
            contract.Rewards.Add(Enumerations.RewardType.Credit, "750000000");
            contract.Rewards.Add(Enumerations.RewardType.Reputation, "2");
            this.CreateContract(contract);
        }

        public void InsertSpaceXSatelliteConstellation()
        {
        }

        public void InsertMineralShippingContract()
        {
            Contract contract = new Contract();
            contract.ContractDetails = "SpaceX, in Amsterdam, Netherlands, needs gold for electrical components ";
            // The only preset that sets Country and City, tying the contract to a place.
            contract.Country = "Netherlands";
            contract.City = new City("Amsterdam", "North Holland", "Netherlands", 52.36667f, 4.9f);
            contract.ContractType = Enumerations.ContractType.Transportation;
            contract.Requirements.Add(Enumerations.RequirementType.Cargo, "Gold");
            contract.Requirements.Add(Enumerations.RequirementType.WeightSizeToOrbit, "8");
            contract.Rewards.Add(Enumerations.RewardType.Credit, "750000000");
            contract.Rewards.Add(Enumerations.RewardType.Reputation, "10");
            this.CreateContract(contract);
        }

        public void InsertRnDContract()
        {
            Contract contract = new Contract();
            contract.ContractDetails = "NASA needs your help with some analysis. Accumulate 5 research and development points to fulfill this contract.";
            // This is the default contract LoadContracts inserts when storage holds none; it sets
            // Logo directly after the parameterless constructor.
            contract.Logo = "NASA";
            contract.ContractType = Enumerations.ContractType.RnD;
            contract.Requirements.Add(Enumerations.RequirementType.RnD, "5");
            contract.Rewards.Add(Enumerations.RewardType.Credit, "60000000");
            contract.Rewards.Add(Enumerations.RewardType.Reputation, "1");
            this.CreateContract(contract);
        }

        public void InsertManSatContract()
        {
        }

        private IEnumerator LoadContracts()
        {
            // Runs synchronously on the first step of the coroutine, replacing the static list
            // with whatever storage returns.
            ContractMenuController.Contracts = IOController.LoadContracts();
            // Suspends until the database reports zero running queries, so the grid is filled only
            // after pending loads finish.
            yield return (object)new WaitUntil((Func<bool>)(() => DatabaseController.Instance.QueriesRunning == 0));
            this.ApplyFilter("AvailableContracts");
            // A first run with no saved contracts gets one starter contract, which CreateContract
            // also saves to storage and shows in the Available view built just above.
            if (ContractMenuController.Contracts.Count == 0)
                this.InsertRnDContract();
        }

        private IEnumerator DelayCameraToCountry(Country destination, float delayTime = 0.75f)
        {
            // Uses real time, so the 0.75 second delay holds even when the game's time scale is
            // changed.
            yield return (object)new WaitForSecondsRealtime(delayTime);
            // Moves the camera only if no close started during the delay and the main camera has a
            // CameraController.
            if (!this._CountryMenuClosing && (bool)((UnityEngine.Object)Camera.main.GetComponent<CameraController>()))
                Camera.main.GetComponent<CameraController>().SetToCountry(destination);
        }

        private IEnumerator FadeContract(Transform contractReference, bool isExpiring = false, float fadeTime = 1f)
        {
            // Waits twice the last frame's duration, for example about 0.033 s at 60 frames per
            // second. Then it checks the reference, because the icon may have been destroyed
            // meanwhile by a filter change or rebuild.
            yield return (object)new WaitForSeconds(2f * Time.deltaTime);
            if (!((UnityEngine.Object)contractReference != (UnityEngine.Object)null))
                yield break;
            if (isExpiring)
            {
                // Disables the colliders of every icon under the grid, not just the fading one, so
                // no icon takes clicks while rows shift. Both endings below rebuild the grid with
                // fresh icons.
                foreach (Collider componentsInChild in ((Component)contractReference.parent).GetComponentsInChildren<Collider>())
                {
                    if ((UnityEngine.Object)componentsInChild != (UnityEngine.Object)null)
                        componentsInChild.enabled = false;
                }
            }
            UIWidget lContractWidget = ((Component)contractReference).GetComponent<UIWidget>();
            List<ContractItemController> lApplicableContracts = new List<ContractItemController>();
            List<Vector3> lContractOrigins = new List<Vector3>();
            float lGridCellHeight = ((Component)this.ContractScrollView.transform.GetChild(0)).GetComponent<UIGrid>().cellHeight;
            // Turns the cell height into 2 × cellHeight − widget height. For example, cellHeight
            // 100 and an icon 80 high give 100 − (80 − 100) = 120, the most any icon may rise from
            // its starting position.
            lGridCellHeight -= (float)((double)lContractWidget.height - (double)lGridCellHeight);
            float lFadeStart = Time.time;
            float lMoveDistance = 0.0f;
            float lMovementCap = 0.0f;
            // Records every icon with its world position at the start, so the rise of each icon is
            // measured from where it stood before the fade began.
            foreach (ContractItemController componentsInChild in this.ContractScrollView.GetComponentsInChildren<ContractItemController>())
            {
                lApplicableContracts.Add(componentsInChild);
                lContractOrigins.Add(((Component)componentsInChild).transform.position);
            }
            while ((double)Time.time - (double)lFadeStart <= (double)fadeTime)
            {
                // Fading in, alpha goes from 0 to 1 over fadeTime. Fading out, it starts at 1 and
                // falls twice as fast, reaching 0 halfway through; with fadeTime 1, an elapsed
                // 0.25 s gives 0.5.
                float lFadeValue = isExpiring ? 1f - (Time.time - lFadeStart) / fadeTime * 2f : (Time.time - lFadeStart) / fadeTime;
                if (isExpiring)
                {
                    for (int index = 0; index < lApplicableContracts.Count; ++index)
                    {
                        // Only icons lower than the expiring one, and not yet risen the full
                        // allowed height from their origin, are moved.
                        if ((double)((Component)lApplicableContracts[index]).transform.position.y < (double)contractReference.position.y && (double)((Component)lApplicableContracts[index]).transform.position.y < (double)lContractOrigins[index].y + (double)lGridCellHeight)
                        {
                            // The cap is the distance left before the icon reaches origin plus the
                            // allowed rise. It stops the last step from overshooting, for example
                            // when 2 units remain but the step is 2.4.
                            lMovementCap = (float)((double)lContractOrigins[index].y + (double)lGridCellHeight - (double)((Component)lApplicableContracts[index]).transform.position.y);
                            // Each frame's step is allowedRise / fadeTime × deltaTime. With 120, 1
                            // s and 0.02 s per frame that is 2.4 units, so the rows close the gap
                            // over roughly the fade time.
                            lMoveDistance = Mathf.Clamp((float)((double)lGridCellHeight / (double)fadeTime * (double)Time.deltaTime), 0.0f, lMovementCap);
                            ((Component)lApplicableContracts[index]).transform.localPosition += new Vector3(0.0f, lMoveDistance, 0.0f);
                        }
                    }
                }
                lContractWidget.alpha = lFadeValue;
                yield return (object)null;
            }
            // The contract is removed from storage and from the list only if it is still Available
            // when the fade ends. If its status changed during the fade (it was completed), it stays
            // in the list and the Available view is rebuilt without it.
            if (isExpiring && ((Component)contractReference).GetComponent<ContractItemController>().InternalContract.Status == Enumerations.ContractStatus.Available)
            {
                // Storage is updated by contract id, while the list is updated by the contract
                // object in RemoveFromList, which then rebuilds the Available view.
                IOController.RemoveContract(((Component)contractReference).GetComponent<ContractItemController>().InternalContract.ContractId);
                this.RemoveFromList(((Component)contractReference).GetComponent<ContractItemController>().InternalContract);
            }
            else if (isExpiring)
                this.StartCoroutine(this.RefreshShownContracts(Enumerations.ContractStatus.Available));
        }

        private IEnumerator RefreshShownContracts(Enumerations.ContractStatus contractStatus)
        {
            // Waits for the end of the current frame before tearing down and rebuilding the grid.
            yield return (object)new WaitForEndOfFrame();
            UtilityMethods.DestroyChildren(this.ContractGrid.transform);
            // The grid is repositioned once after clearing and again after all matching icons are
            // created.
            this.ContractGrid.GetComponent<UIGrid>().Reposition();
            foreach (Contract contract in ContractMenuController.Contracts)
            {
                if (contract.Status == contractStatus)
                    this.CreateContractIcon(contract);
            }
            this.ContractGrid.GetComponent<UIGrid>().Reposition();
        }

        private IEnumerator WaitToCloseCountrySubMenu(float timeToWait = 1f)
        {
            // Loops once per frame until one second has passed or OpenCountrySubMenu clears the
            // flag, whichever happens first.
            while (this._CountryMenuClosing && (double)Time.time - (double)this._CountryMenuClosingStartTime < (double)timeToWait)
                yield return (object)null;
            // Closes only if the close was not cancelled and the country sub menu is still the
            // current one, so a different sub menu opened meanwhile is left alone.
            if (this._CountryMenuClosing && (UnityEngine.Object)MenuController.CurrentSubMenu != (UnityEngine.Object)null && MenuController.CurrentSubMenu.Equals((object)MenuController.CountrySubMenu))
                MenuController.Instance.CloseSubMenu(MenuController.CountrySubMenu);
        }
    }
}
