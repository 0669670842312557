/*
 * Drives a campaign-selection screen. It reads regions from an XML text asset, shows one region at
 * a time in flag and label widgets, and spins a 3D rocket model for that region in front of the
 * camera. Start deserializes the campaigns and calls LoadRegions. LoadRegions fills the labels,
 * resets the rocket index and starts RotatePlanet, which swings the camera over the region's HQ
 * coordinates. The flag buttons change _ListIndex and reload, but only while no rotation is
 * running, because _IsMoving is the lock they share with RotatePlanet. The rocket buttons go
 * through SwitchModel, which loads prefabs into RocketObjects on first use and keeps one model
 * visible for Update to spin.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BrilaRia
{
	
	public class CampaignController : MonoBehaviour 
    {
	    /// <summary>
	    /// Point the current rocket is placed relative to; SwitchModel puts each shown model 5
	    /// units along local z from here.
	    /// </summary>
	    private Vector3 _OnCameraArea = new Vector3(0.0f, 0.0f, 0.0f);
        /// <summary>
        /// Index into _CurrentRegion.Rockets of the visible model; LoadRegions resets it to 0 and
        /// SwitchModel wraps it at both ends.
        /// </summary>
        private int _ModelPositionTracker;
        private List<Campaign> _CampaignList;
        private Vector3 _RegionHQPosition;

        /// <summary>
        /// Index into _CampaignList and, in parallel, into Borders, so Borders needs at least as
        /// many entries as there are campaigns.
        /// </summary>
        private int _ListIndex = 0;
        /// <summary>
        /// Filled by RocketsByRegion and read only by SwitchModel when the region's Rockets list is
        /// empty, to put the first name on the label.
        /// </summary>
        private List<string> _RocketNames = new List<string>();

        private Campaign _CurrentRegion;
        /// <summary>
        /// Radius used when turning HQ latitude and longitude into a camera destination.
        /// </summary>
        private float _StartingCameraDistance;
        /// <summary>
        /// Holds the running RotatePlanet coroutine and goes back to null when it finishes;
        /// NextFlag and PreviousFlag do nothing while it is non-null.
        /// </summary>
        private IEnumerator _IsMoving;
        /// <summary>
        /// While true, Update adds half of each frame's deltaTime to the fader alpha, so going from
        /// 0 to 1 takes about two seconds.
        /// </summary>
        private bool _SwitchScene = false;

	    public float RotateDegreesPerSecond = 50f;
        public bool Cinematic = false;
        public GameObject Rockets;
        public GameObject FlagDisplay;
        public List<GameObject> Borders = new List<GameObject>();
	    public TextAsset CampaignInfoXML;

        public GameObject PrimaryInfoScrollView;
        public GameObject RegionDisplayLabel;
        public GameObject StartingAdvDisplayLabel;
        public GameObject HQDisplayLabel;
        public GameObject LaunchFacilityDisplayLabel;
        public GameObject PrimaryContractorDisplayLabel;
        public GameObject RocketDisplayLabel;
        public GameObject RocketNameLabel;

        public GameObject LeftButton;
        public GameObject RightButton;
        public GameObject RocketLeftButton;
        public GameObject RocketRightButton;
        public GameObject SelectButton;
        
        public GameObject InformationSubMenu;
        public GameObject AstronautDesignMenu;

        /// <summary>
        /// Maps a rocket name to its model instance under Rockets; LoadRocket adds each entry once
        /// and later calls reuse it.
        /// </summary>
        public Dictionary<string, GameObject> RocketObjects = new Dictionary<string, GameObject>();
        public Transform ViewCamera;
        public Transform PlanetTarget;
        public Light PlanetLight;
        public float YCameraTargetOffset = -0.2f;
        public float TurnTime = 1f;

	    private void Start () 
        {       
            // These need to be cleared to remove any scene restart memory.
            RocketObjects.Clear();

            LeftButton.GetComponent<UIEventTrigger>().Add("onClick", this, "PreviousFlag");
            RightButton.GetComponent<UIEventTrigger>().Add("onClick", this, "NextFlag");
            RocketRightButton.GetComponent<UIEventTrigger>().Add("onClick", this, "NextRocket");
            RocketLeftButton.GetComponent<UIEventTrigger>().Add("onClick", this, "PreviousRocket");
            // One click on Select runs three handlers: open the astronaut design menu, close this
            // object's menu, and hide the rocket models.
            SelectButton.GetComponent<UIEventTrigger>().Add("onClick", MenuController.Instance, "OpenMenu", AstronautDesignMenu);
            SelectButton.GetComponent<UIEventTrigger>().Add("onClick", MenuController.Instance, "CloseMenu", this.gameObject);
            SelectButton.GetComponent<UIEventTrigger>().Add("onClick", this, "HideRockets");

            // The deserialized configuration is handed to CampaignConfiguration and then read
            // back, and _CampaignList must be set before LoadRegions indexes it.
            CampaignConfiguration.Campaigns(CampaignConfiguration.Deserialize(CampaignInfoXML.text));
            _CampaignList = CampaignConfiguration.Campaigns().CampaignList;
            _CurrentRegion = _CampaignList[0];

            // Measured before LoadRegions starts the first rotation, so it reflects the camera's
            // initial placement.
            _StartingCameraDistance = Vector3.Distance(ViewCamera.position, PlanetTarget.position);

            LoadRegions();

	        if (Cinematic)
	        {
                StartCoroutine(DoCinematic());
	        }
	    }

        IEnumerator DoCinematic()
        {
            yield return new WaitForSeconds(3);

            while (Cinematic)
            {
                // At the region's last rocket the cinematic moves to the next region and waits two
                // extra seconds; otherwise it steps to the next rocket. With three rockets,
                // indices 0 and 1 advance the model and index 2 switches the region.
                if (_ModelPositionTracker == _CurrentRegion.Rockets.Count - 1) 
                {
                    NextFlag();
                    yield return new WaitForSeconds(2);
                }
                else
                {
                    SwitchModel(true);
                }
                yield return new WaitForSeconds(1);
            }
        }

        private void Update()
        {
            if (_SwitchScene)
            {
                Camera.main.GetComponent<SceneController>().Fader.alpha += (Time.deltaTime/2f);
            }

            // The select button is only available for the first region.
	        if (_ListIndex == 0)
	        {
	            // Runs every frame: the collider decides whether clicks reach the button, and the
	            // white or gray tint on the button and its direct children shows the same state.
	            SelectButton.GetComponent<Collider>().enabled = true;
	            SelectButton.GetComponent<UIWidget>().color = Color.white;
                foreach (Transform lChildTransform in SelectButton.transform)
                {
                    lChildTransform.GetComponent<UIWidget>().color = Color.white;
	            }
	        }
	        else
	        {
	            SelectButton.GetComponent<Collider>().enabled = false;
	            SelectButton.GetComponent<UIWidget>().color = Color.gray;

                foreach (Transform lChildTransform in SelectButton.transform)
                {
                    lChildTransform.GetComponent<UIWidget>().color = Color.gray;
                }
	        }

            // Rotates the model.
	        if (_CurrentRegion.Rockets.Count > 0 && RocketObjects.ContainsKey(_CurrentRegion.Rockets[_ModelPositionTracker]))
            RocketObjects[_CurrentRegion.Rockets[_ModelPositionTracker]].transform.Rotate(Vector3.down * (RotateDegreesPerSecond * Time.deltaTime));
        }

	    /// <summary>
	    /// Creates the model for a rocket name once, from the Resources path
	    /// "CampaignSelect/RocketShips/&lt;name&gt;Campaign". For example, "Falcon9" loads
	    /// "CampaignSelect/RocketShips/Falcon9Campaign". If no prefab is found, an empty GameObject
	    /// named "&lt;name&gt; NoPrefab" is created instead, so later dictionary lookups still find
	    /// an entry.
	    /// </summary>
	    void LoadRocket(string rocketName)
        {
            // Rockets that are already loaded are reused.
            if (RocketObjects.ContainsKey(rocketName)) return;

            var rocketLoad = Resources.Load<GameObject>("CampaignSelect/RocketShips/" + rocketName + "Campaign");

            GameObject rocket = null;
            
            if (rocketLoad == null)
            {
                rocket = new GameObject(rocketName + " NoPrefab");
            }
            else
            {
                rocket = (GameObject)Instantiate(rocketLoad);
            }

            // Assigning transform.parent keeps the world scale, so the prefab's own local scale is
            // applied again, relative to Rockets.
            rocket.transform.parent = Rockets.transform;
            if (rocketLoad) rocket.transform.localScale = rocketLoad.transform.localScale;
            // Starts hidden, because SwitchModel activates only the current model.
            rocket.SetActive(false);

            // Stores an instance of the prefab in the Dictionary for time-saving later.
            RocketObjects[rocketName] = rocket;

            // Puts the model and its children on the UI layer.
            UtilityMethods.SetLayerRecursively(rocket, LayerMask.NameToLayer("UI"));

            Debug.Log("loaded rocket: " + rocketName);
        }

        /// <summary>
        /// Shows the region at _ListIndex. The labels and rocket reset run only when the XML text
        /// is non-empty. The rocket name list, model switch and camera move always run, using
        /// _CurrentRegion as it stands.
        /// </summary>
        void LoadRegions()
		{
            if (!string.IsNullOrEmpty(CampaignInfoXML.text))
		    {
                _CurrentRegion = _CampaignList[_ListIndex];

                FlagDisplay.GetComponent<UISprite>().spriteName = _CurrentRegion.FlagName;
                RegionDisplayLabel.GetComponent<UILabel>().text = _CurrentRegion.RegionName;
                StartingAdvDisplayLabel.GetComponent<UILabel>().text = _CurrentRegion.StartingAdvantage;
                HQDisplayLabel.GetComponent<UILabel>().text = _CurrentRegion.HQ;
                LaunchFacilityDisplayLabel.GetComponent<UILabel>().text = _CurrentRegion.InitialLaunchFacility;
                // Cleared first because contractors are appended one per line; for example
                // ["A","B"] gives "A\nB\n".
                PrimaryContractorDisplayLabel.GetComponent<UILabel>().text = string.Empty;

                // Loading the contractors.
		        foreach (var contractor in _CurrentRegion.PrimaryContractors)
                {
                    PrimaryContractorDisplayLabel.GetComponent<UILabel>().text += contractor + "\n";
                }

                // The index is reset and every loaded model hidden, so the previous region's
                // rocket disappears.
                _ModelPositionTracker = 0;

		        foreach (GameObject rocketObject in RocketObjects.Values)
                {
                    rocketObject.SetActive(false);
                }
            }

            RocketsByRegion();
            // SwitchModel(true) followed by PreviousRocket ends on index 0. With three rockets the
            // tracker goes 0 to 1 and back to 0, so the first rocket is shown and labeled, and the
            // second is loaded along the way. With one rocket, both steps wrap to 0.
            SwitchModel(true);
            PreviousRocket();
            // Starts the camera move, which blocks NextFlag and PreviousFlag until it ends.
            MoveEarth();
        }

	    /// <summary>
	    /// A region name that matches no case leaves _RocketNames as it was for the previous
	    /// region.
	    /// </summary>
	    void RocketsByRegion()
	    {
            switch (_CurrentRegion.RegionName)
            {
                case "North America":
                    _RocketNames = new List<string>
                    {"New Shepard", 
                    "New Glenn 2-Stage",
                    "New Glenn 3-Stage", 
                    "Falcon9", 
                    "Falcon Heavy", 
                    "Delta4", 
                    "Taurus", 
                    "Saturn V", 
                    "Space Shuttle", 
                    "Space Launch System"};
                    break;
                case "Europe Russia":
                    _RocketNames = new List<string>{"Soyuz",
                                        "Vega",
                                        "Ariane5",
                                        "Buran",
                                        "N1"};
                    break;
                case "Asia":
                    _RocketNames = new List<string> { "Chang Zheng" };
                    break;
                case "Eastern Pacific":
                    _RocketNames = new List<string> { "PSLV" };
                    break;
                case "South America":
                    _RocketNames = new List<string>{"Cyclone4",
                                        "Zenit"};
                    break;
                case "Middle East":
                    _RocketNames = new List<string> { "Shavit" };
                    break;
                case "Africa":
                    _RocketNames = new List<string> { "Zenit" };
                    break;
                case "Antarctic":
                    _RocketNames = new List<string> { "None" };
                    break;
            }
	    }

        /// <summary>
        /// Converts the HQ coordinates into a point at the starting camera distance. The coroutine
        /// is stored in _IsMoving before it starts, so the flag buttons stay locked until
        /// RotatePlanet clears it.
        /// </summary>
        void MoveEarth()
        {
            Vector3 viewCameraDestination = UtilityMethods.CoordinatesToPosition(_CurrentRegion.HQLatitude, _CurrentRegion.HQLongitude, _StartingCameraDistance);
            _IsMoving = RotatePlanet(viewCameraDestination);
            StartCoroutine(_IsMoving);

        }

        /// <summary>
        /// With an empty Rockets list only the label changes, to _RocketNames[0], so
        /// RocketsByRegion must run first. Otherwise it hides the current model, steps the index
        /// with wraparound, then loads, labels and shows the new one. For example, with four
        /// rockets, forward from 3 gives 0 and backward from 0 gives 3.
        /// </summary>
        void SwitchModel(bool forward)
        {
            // This is a safety in the cause that a model doesn't exist yet in your campaign file.
            if (_CurrentRegion.Rockets.Count == 0)
            {
                RocketNameLabel.GetComponent<UILabel>().text = _RocketNames[0] + "";
                return;
            }

            // This will disable the model.
            if (RocketObjects.ContainsKey(_CurrentRegion.Rockets[_ModelPositionTracker]))
            {
                RocketObjects[_CurrentRegion.Rockets[_ModelPositionTracker]].SetActive(false);
            }

            // This shifts the index.
            if (forward)
            {
                _ModelPositionTracker = (_ModelPositionTracker < _CurrentRegion.Rockets.Count - 1) ? _ModelPositionTracker + 1 : 0;
            }
            else
            {
                _ModelPositionTracker = (_ModelPositionTracker > 0) ? _ModelPositionTracker - 1 : _CurrentRegion.Rockets.Count - 1;
            }

            // Caching the model name and loading it.
            var key = _CurrentRegion.Rockets[_ModelPositionTracker];
            LoadRocket(key);

            // Updating the name.
            RocketNameLabel.GetComponent<UILabel>().text = key;

            // Enabling the current model.
            RocketObjects[key].SetActive(true);

            // Places the model 5 units along local z from _OnCameraArea under Rockets.
            RocketObjects[key].transform.localPosition = new Vector3(_OnCameraArea.x, _OnCameraArea.y, _OnCameraArea.z + 5f);
        }

        public void PreviousRocket()
        {
            SwitchModel(false);
        }

        public void NextRocket()
        {
           SwitchModel(true);
        }

        public void NextFlag()
        {
            // Ignored while the camera is rotating. The last index wraps to 0, and the old
            // region's border is hidden and the new one shown before the reload.
            if (_IsMoving == null)
            {
                Borders[_ListIndex].SetActive(false);
                _ListIndex = (_ListIndex == _CampaignList.Count - 1) ? 0 : _ListIndex + 1;
                Borders[_ListIndex].SetActive(true);
                LoadRegions();
            }
        }

        public void PreviousFlag()
        {
            if (_IsMoving == null)
            {
                Borders[_ListIndex].SetActive(false);
                // Index 0 wraps to the last campaign.
                _ListIndex = (_ListIndex == 0) ? _CampaignList.Count - 1 : _ListIndex - 1;
                Borders[_ListIndex].SetActive(true);
                LoadRegions();
            }
        }

        /// <summary>
        /// Maps the region name to a CampaignType on the player; a name that matches no case leaves
        /// Player.Campaign unchanged. The rocket models are hidden either way.
        /// </summary>
        public void SelectCampaign()
        {
            switch (_CurrentRegion.RegionName)
            {
                case "North America":
                    IOController.Player.Campaign = Enumerations.CampaignType.NorthAmerica;
                    break;
                case "Europe Russia":
                    IOController.Player.Campaign = Enumerations.CampaignType.EuropeRussia;
                    break;
                case "Asia":
                    IOController.Player.Campaign = Enumerations.CampaignType.Asia;
                    break;
                case "Eastern Pacific":
                    IOController.Player.Campaign = Enumerations.CampaignType.EasternPacific;
                    break;
                case "South America":
                    IOController.Player.Campaign = Enumerations.CampaignType.SouthAmerica;
                    break;
                case "Middle East":
                    IOController.Player.Campaign = Enumerations.CampaignType.MiddleEast;
                    break;
                case "Africa":
                    IOController.Player.Campaign = Enumerations.CampaignType.Africa;
                    break;
                case "Antarctic":
                    IOController.Player.Campaign = Enumerations.CampaignType.Antarctica;
                    break;
            }

            Rockets.gameObject.SetActive(false);
        }

        public void HideRockets()
        {
            Rockets.SetActive(false);
        }

        /// <summary>
        /// Works in PlanetTarget's local space, so the motion follows the planet's own transform.
        /// The destination is normalized and rescaled to the camera's current distance, so only its
        /// direction matters and the radius stays fixed. Slerp moves along an arc: with TurnTime 1
        /// and 0.5 s elapsed, the camera is halfway along it. The light copies the camera rotation
        /// so it keeps facing the same way as the camera.
        /// </summary>
        IEnumerator RotatePlanet(Vector3 lDesination)
        {
            Vector3 lStartPosition = PlanetTarget.InverseTransformPoint(ViewCamera.position);
            lDesination.Normalize();
            lDesination *= lStartPosition.magnitude;
            float lElapsedTime = 0;

            while (lElapsedTime <= TurnTime)
            {
                ViewCamera.position = PlanetTarget.TransformPoint(Vector3.Slerp(lStartPosition, lDesination, lElapsedTime / TurnTime));
                ViewCamera.LookAt(PlanetTarget.position);
                PlanetLight.transform.rotation = ViewCamera.transform.rotation;
                yield return null;
                // Time is added after the yield, so the first frame is drawn at t = 0.
                lElapsedTime += Time.deltaTime;
            }

            // Just to be sure we got the final position
            ViewCamera.position = PlanetTarget.TransformPoint(lDesination);
            ViewCamera.LookAt(PlanetTarget.position);

            // Clearing the lock lets NextFlag and PreviousFlag work again.
            _IsMoving = null;
        }
	}
}
