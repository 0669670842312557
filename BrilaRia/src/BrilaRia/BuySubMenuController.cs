/*
 * Shows the details of one space object offered for sale and carries a purchase from the buy
 * button through naming to the inventory. PopulateBuySubMenu reads the object from an XML text
 * asset into MenuController.CurrentSpaceObject, and every other method here reads or changes that
 * shared object through the _CurrentSpaceObject property. ConfirmPurchase checks credits and opens
 * the naming menu. BuyProduct closes the yes/no pop-up, stamps the purchase time and calls
 * AddProductToInventory, which renames duplicates, stores the object, charges its cost and
 * refreshes the inventory views. The panel's inner widgets appear only after its width tween ends
 * and are hidden again after its position tween ends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using UnityEngine;

namespace BrilaRia
{
    public class BuySubMenuController : MonoBehaviour
    {
        public UIScrollView AttributesScrollPanel;
        public UILabel AttributesLabel;
        public UISprite Background;
        public UIEventTrigger BuyButton;
        public UILabel BuyButtonLabel;
        public UIEventTrigger BuySubMenuCloseButton;
        public UISprite BuySubMenuImage;
        public UISprite BuySubMenuLogo;

        [Header("Sounds")]
        public AudioClip BuySuccess;
        public AudioClip BuyFail;
        /// <summary>
        /// Widgets shown and hidden as one group; the list is filled in Awake, so
        /// ShowInternalComponents and HideInternalComponents do nothing useful before Awake has
        /// run.
        /// </summary>
        private List<GameObject> _InternalComponents = new List<GameObject>();

        public int LogoHeight = 144;

        /// <summary>
        /// Forwards to the static MenuController.CurrentSpaceObject, so the naming and inventory
        /// menus work on the same instance this panel fills.
        /// </summary>
        private SpaceObject _CurrentSpaceObject
        {
            get { return MenuController.CurrentSpaceObject;  }
            set { MenuController.CurrentSpaceObject = value;  }
        }

        /// <summary>
        /// Hides the inner widgets at once, so the panel opens empty and its text appears only when
        /// the width tween finishes.
        /// </summary>
        private void Awake()
        {
            _InternalComponents.Add(AttributesLabel.gameObject);
            _InternalComponents.Add(AttributesScrollPanel.verticalScrollBar.gameObject);
            _InternalComponents.Add(BuyButton.gameObject);
            _InternalComponents.Add(BuyButtonLabel.gameObject);
            HideInternalComponents();
        }

        private void Start()
        {
            BuyButton.Add("onClick", this, "ConfirmPurchase");
            BuyButton.Add("onHoverOver", this, "ButtonHoverOver");
            BuyButton.Add("onHoverOut", MenuController.Instance, "ButtonHoverOut", BuyButton.transform);

            BuySubMenuCloseButton.Add("onClick", MenuController.Instance, "CloseSubMenu", gameObject);
            // Opening ends with the width tween, which reveals the widgets; closing ends with the
            // position tween, which hides them.
            GetComponent<TweenWidth>().onFinished.Add(new EventDelegate(this, "ShowInternalComponents"));
            GetComponent<TweenPosition>().onFinished.Add(new EventDelegate(this, "HideInternalComponents"));
        }

        public void ShowInternalComponents()
        {
            foreach (GameObject lRenderComponent in _InternalComponents)
            {
                lRenderComponent.SetActive(true);
            }
            // The label and scroll bar were inactive while the text was set, so the collider and
            // scroll position are refreshed after reactivation to match the current text.
            AttributesLabel.ResizeCollider();
            AttributesScrollPanel.ResetPosition();
        }

        public void HideInternalComponents()
        {
            foreach (GameObject lRenderComponent in _InternalComponents)
            {
                lRenderComponent.SetActive(false);
            }
        }

        public void PopulateBuySubMenu(TextAsset spaceObjectType)
        {
            // Each call replaces the shared current object with a fresh instance read from the
            // asset, dropping any changes made to the previous one.
            _CurrentSpaceObject = UtilityMethods.ReadFromXML(spaceObjectType);
            BuySubMenuImage.spriteName = _CurrentSpaceObject.SpaceObjectType + "Image";
            BuySubMenuLogo.spriteName = _CurrentSpaceObject.Logo + "Logo";

            string lAttributeText = "Name: " + _CurrentSpaceObject.Name + Environment.NewLine;
            lAttributeText += "Cost: " + TruncMethods.TruncLargeNum(_CurrentSpaceObject.Cost) + Environment.NewLine;

            double lActionTime;
            // If the object has no InventoryWait entry, TryGetValue leaves lActionTime at 0 and
            // the delivery time is shown for zero.
            _CurrentSpaceObject.Actions.TryGetValue(Enumerations.Action.InventoryWait, out lActionTime);
            lAttributeText += "Delivery Time: " + TruncMethods.TruncTime((long)lActionTime) + "\n";

            lAttributeText += "Mass: " + TruncMethods.TruncMeasurement(_CurrentSpaceObject.Mass, " kg");
            lAttributeText += "\n\nHeight: " + _CurrentSpaceObject.Height + "m";
            lAttributeText += "\nLength: " + _CurrentSpaceObject.Length + "m";
            lAttributeText += "\nDepth: " + _CurrentSpaceObject.Width + "m";
            lAttributeText += "\n\nCenter of Gravity: " + _CurrentSpaceObject.CenterOfGravity + "\n";

            // Coordinates are listed only if latitude or longitude is nonzero; an object at
            // exactly 0, 0 shows neither.
            if (_CurrentSpaceObject.Coordinates[0] != 0 || _CurrentSpaceObject.Coordinates[1] != 0)
            {
                lAttributeText += "Latitude: " + TruncMethods.NumberToLatitude(_CurrentSpaceObject.Coordinates[0]) + "\n";
                lAttributeText += "Longitude: " + TruncMethods.NumberToLongitude(_CurrentSpaceObject.Coordinates[1]) + "\n";
            }

            if (_CurrentSpaceObject.InventoryType == Enumerations.InventoryType.RocketShip)
            {
                // The cast expects any object typed RocketShip to be a RocketShip instance;
                // FailureRate is a fraction, so 0.05 shows as "5%".
                lAttributeText += "\nFailure Rate: " + (((RocketShip)_CurrentSpaceObject).FailureRate * 100) + "%\n";
            }

            AttributesLabel.text = lAttributeText;

            // When credits fall short, the button is greyed to (0.5, 0.5, 0.5), loses its press
            // offset and keeps the plain hover sprite, but stays enabled, so a click still reaches
            // ConfirmPurchase and plays the fail sound.
            if (IOController.Player.Credits < _CurrentSpaceObject.Cost)
            {
                BuyButton.GetComponent<UIButtonOffset>().enabled = false;
                var lButton = BuyButton.GetComponent<UIButton>();
                lButton.isEnabled = true;
                lButton.defaultColor = new Color(0.5f, 0.5f, 0.5f, 1);
                lButton.hover = new Color(0.5f, 0.5f, 0.5f, 1);
                lButton.hoverSprite = "Button";
                // The object carries a second UIButton, which is greyed as well so hover tinting
                // does not bring back the white look.
                BuyButton.GetComponents<UIButton>()[1].defaultColor = new Color(0.5f, 0.5f, 0.5f, 1);
                BuyButton.GetComponents<UIButton>()[1].hover = new Color(0.5f, 0.5f, 0.5f, 1);
                BuyButton.transform.GetChild(0).GetComponent<UILabel>().color = new Color(0.5f, 0.5f, 0.5f, 1);
            }
            else
            {
                BuyButton.GetComponent<UIButtonOffset>().enabled = true;
                var lButton = BuyButton.GetComponent<UIButton>();
                lButton.defaultColor = Color.white;
                lButton.hover = Color.white;
                lButton.hoverSprite = "Button_OnHover";
                BuyButton.GetComponents<UIButton>()[1].defaultColor = Color.white;
                lButton.isEnabled = true;
                BuyButton.transform.GetChild(0).GetComponent<UILabel>().color = Color.white;

            }

            AttributesScrollPanel.ResetPosition();
        }

        public void ButtonHoverOver()
        {
            // Once the object is affordable, this hover handler is swapped for
            // MenuController.Instance's ButtonHoverOver with the button's transform, matching the
            // hover-out handler added in Start.
            if (IOController.Player.Credits >= _CurrentSpaceObject.Cost)
            {
                BuyButton.GetComponent<UIEventTrigger>().Remove("onHoverOver", "ButtonHoverOver");
                BuyButton.GetComponent<UIEventTrigger>().Add("onHoverOver", MenuController.Instance, "ButtonHoverOver", BuyButton.transform);
            }
        }

        public void ConfirmPurchase()
        {
            // Having exactly the cost counts as enough.
            if (IOController.Player.Credits >= _CurrentSpaceObject.Cost)
            {
                NameSpaceObject();
            }
            else
            {
                AudioSource lSoundSource = GetComponent<AudioSource>();
                lSoundSource.clip = BuyFail;
                lSoundSource.Play();
            }
        }

        public void BuyProduct()
        {
            MenuController.Instance.ClosePopUpMenu(MenuController.YesNoMenu);

            AudioSource lSoundSource = GetComponent<AudioSource>();
            if (lSoundSource != null)
            {
                lSoundSource.clip = BuySuccess;
                lSoundSource.Play();
            }

            // Starts the InventoryWait action now; the delivery time shown in the panel is the
            // length of that action.
            _CurrentSpaceObject.LastAction = Enumerations.Action.InventoryWait;
            _CurrentSpaceObject.InventoryTime = DateTime.Now;
            _CurrentSpaceObject.LastActionTime = DateTime.Now;
            AddProductToInventory();
        }
        
        public void AddProductToInventory()
        {
            string lProductName = _CurrentSpaceObject.Name;
            // Counts owned objects with exactly this name: with two named "Soyuz", the new one
            // becomes "Soyuz 3"; with none, the name is kept. A renamed "Soyuz 2" does not count
            // toward "Soyuz".
            int lSpaceObjectCount = IOController.SpaceObjectList.FindAll(x => x.Name == lProductName).Count;
            _CurrentSpaceObject.Name = lSpaceObjectCount >= 1 ? lProductName + " " + (lSpaceObjectCount + 1) : lProductName;

            IOController.AddSpaceObject(_CurrentSpaceObject, "Buy");

            // The cost is passed negated, so the update deducts it from the player's credits.
            MenuController.MainMenu.GetComponent<MainMenuController>().UpdateCredits(-_CurrentSpaceObject.Cost);
            // A world object is spawned only while the solar system scene is active; the inventory
            // icon is added in every case.
            if(MenuController.InSolarSystem) MenuController.SolarSystemController.InstantiateInventoryObject(_CurrentSpaceObject);
            MenuController.InventoryMenuController.InsertInventoryIcon(_CurrentSpaceObject);
            MenuController.InventoryMenuController.RepositionGrid(Time.unscaledDeltaTime);
            MenuController.Instance.OpenMenu(MenuController.InventoryMenu);
        }

        public void NameSpaceObject()
        {
            // Plays every tween on the naming menu forward to open it, then fills it with the
            // object being bought.
            foreach (UITweener lTween in MenuController.NameObjectMenu.GetComponents<UITweener>())
            {
                lTween.PlayForward();
            }

            MenuController.NameObjectMenuController.PopulateNameMenu(_CurrentSpaceObject);
        }

        /// <summary>
        /// Builds a RocketShip with fixed values, serializes it as a SpaceObject, strips the XML
        /// declaration line and the xsd namespace attribute, and writes the text to a file in the
        /// desktop folder, joined with a backslash.
        /// </summary>
        public void WriteBlankSpaceObject()
        {
            string lFileName = "SpaceObjectType";
            SpaceObject lSpaceObject = new RocketShip(lFileName);
            lSpaceObject.Logo = "CompanyName";
            lSpaceObject.ObjectId = "0";
            MemoryStream lXMLMemStream = new MemoryStream();
            XmlSerializer lSerializer = new XmlSerializer(typeof(SpaceObject));
            lSerializer.Serialize(lXMLMemStream, lSpaceObject);
            // The serializer's bytes are decoded as UTF-8; the Replace calls after this remove
            // only text that matches exactly, and anything else is left in the output.
            string lOriginalXml = UTF8Encoding.UTF8.GetString(lXMLMemStream.ToArray());
            lOriginalXml = lOriginalXml.Replace("<?xml version=\"1.0\" encoding=\"Windows-1252\"?>\r\n", string.Empty);
            lOriginalXml = lOriginalXml.Replace("xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"", string.Empty);

            var lFilePath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            using (StreamWriter lWriter = new StreamWriter(lFilePath + @"\" + lFileName + ".xml"))
            {
                lWriter.Write(lOriginalXml);
            }
            Debug.Log("XML written to " + lFilePath + @"\" + lFileName + ".xml");
        }

        public void LaunchWebBrowser()
        {
        }

        public void ClickPlayButton()
        {
            // Only the five names below switch scenes; any other name does nothing even when the
            // check passes.
            if (IOController.Player.Reputation >= _CurrentSpaceObject.Cost)
            {
                switch (_CurrentSpaceObject.Name)
                {
                    case "Space Ball Stadium":
                        MenuController.Instance.CreateSwitchSceneEvent(BuyButton.gameObject, "SpaceBallStadium");
                        break;
                    case "WhiteKnightTwo":
                        MenuController.Instance.CreateSwitchSceneEvent(BuyButton.gameObject, "SpaceportAmerica");
                        break;
                    case "Crane":
                        MenuController.Instance.CreateSwitchSceneEvent(BuyButton.gameObject, "LunarSurface");
                        break;
                    case "Zenit":
                        MenuController.Instance.CreateSwitchSceneEvent(BuyButton.gameObject, "SeaLaunch");
                        break;
                    case "Soyuz":
                        MenuController.Instance.CreateSwitchSceneEvent(BuyButton.gameObject, "Cosmodrome");
                        break;
                }
            }
        }
    }
}
