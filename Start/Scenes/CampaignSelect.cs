// CampaignSelect: the region browser (CampaignController) and the astronaut design menu
// (AstronautCustomization) that ends by switching to SolarSystem.
using UnityEngine;

namespace BrilaRia.Start
{
    public static partial class Scenes
    {
        /// <summary>
        /// Every field CampaignController reads is assigned here by hand. The labels, buttons and
        /// flag are children of the region menu; the borders sit under Earth.
        /// </summary>
        [Scene("CampaignSelect")]
        public static void CampaignSelect()
        {
            MainCamera(new Vector3(0f, 0f, -10f));
            Database();
            // The parent of the menus root later holds Rockets.
            Transform menus = Menus().transform;
            YesNoMenu(menus);

            Transform earth = Make("Earth").transform;
            Transform borders = Make("Borders", earth).transform;

            // The region menu shows at start; Select closes it (and opens the design menu).
            CampaignController campaign = Menu("CampaignMenu", menus, typeof(CampaignController)).GetComponent<CampaignController>();
            // Full scale means the region menu is already showing when the scene starts.
            campaign.transform.localScale = Vector3.one;
            Transform c = campaign.transform;
            campaign.CampaignInfoXML = Text("XML/CampaignInfo");
            campaign.RegionDisplayLabel = Label("RegionDisplayLabel", c).gameObject;
            campaign.StartingAdvDisplayLabel = Label("StartingAdvDisplayLabel", c).gameObject;
            campaign.HQDisplayLabel = Label("HQDisplayLabel", c).gameObject;
            campaign.LaunchFacilityDisplayLabel = Label("LaunchFacilityDisplayLabel", c).gameObject;
            campaign.PrimaryContractorDisplayLabel = Label("PrimaryContractorDisplayLabel", c).gameObject;
            campaign.RocketNameLabel = Label("RocketNameLabel", c).gameObject;
            campaign.FlagDisplay = Make<UISprite>("FlagDisplay", c).gameObject;
            campaign.LeftButton = Trigger("LeftButton", c).gameObject;
            campaign.RightButton = Trigger("RightButton", c).gameObject;
            campaign.RocketLeftButton = Trigger("RocketLeftButton", c).gameObject;
            campaign.RocketRightButton = Trigger("RocketRightButton", c).gameObject;
            campaign.SelectButton = Trigger("SelectButton", c).gameObject;
            // SelectButton is given a sprite and a child label reading "Select".
            campaign.SelectButton.AddComponent<UISprite>();
            Label("Label", campaign.SelectButton.transform, "Select");
            foreach (string region in new[] { "NorthAmerica", "EuropeRussia", "Asia", "EasternPacific", "SouthAmerica", "MiddleEast", "Africa", "Antarctic" })
            {
                // Only the first region's border shows at first; the arrows switch them.
                campaign.Borders.Add(Make(region + "Border", borders, campaign.Borders.Count == 0));
            }
            // Rockets goes under the menus' parent, not inside the region menu.
            campaign.Rockets = Make("Rockets", menus.parent);
            // The camera turned around the Earth towards each region's HQ.
            campaign.ViewCamera = Make<Camera>("ViewCamera").transform;
            campaign.ViewCamera.position = new Vector3(0f, 0f, -3f);
            campaign.PlanetTarget = earth;
            campaign.PlanetLight = Make<Light>("Directional Light");
            campaign.PlanetLight.type = LightType.Directional;

            GameObject design = Menu("AstronautDesignMenu", menus, typeof(AstronautCustomization));
            campaign.AstronautDesignMenu = design;
            // The design menu is built after the region menu and handed to it, so Select can open
            // it.
            CampaignAstronautDesign(design.GetComponent<AstronautCustomization>());
        }

        /// <summary>The design menu's select and custom sub-menus and the astronaut whose parts it recolours.</summary>
        private static void CampaignAstronautDesign(AstronautCustomization custom)
        {
            // Apart from _Astronaut and the slider callbacks, nothing here hands these objects to
            // AstronautCustomization; it can reach them only through the hierarchy and their
            // names.
            Transform t = custom.transform;
            // The select sub-menu starts visible (alpha 1) and the persistent custom sub-menu
            // starts hidden (alpha 0). Both stay active.
            Transform select = CampaignFadingPanel("SelectMenu", t, true);
            Label("PlayerName", select);
            Transform buttons = Make("Buttons", select).transform;
            // Eight part buttons under Buttons, each named after its part plus "Button".
            foreach (string part in new[] { "Helmet", "Torso", "Backpack", "Arms", "Gloves", "Legs", "Shoes", "HelmetAccessories" })
            {
                Trigger(part + "Button", buttons);
            }
            Trigger("ContinueButton", select);
            // The sliders' onChange is inspector wiring: UpdateSize is called from nowhere else.
            CampaignSlider("HeightSlider", select, custom, "UpdateSize");
            // Both sliders name UpdateSize as a string inside an EventDelegate, so renaming that
            // method silently breaks the link.
            CampaignSlider("WidthSlider", select, custom, "UpdateSize");

            Transform persistent = CampaignFadingPanel("PersistentCustomMenu", t, false);
            Label("BodySectionLabel", persistent);
            Transform picker = Make("ColorPicker", persistent).transform;
            Make<UISprite>("ColorPreview", picker);
            // The colour sliders get no callback.
            CampaignSlider("RedSlider", picker, null, null);
            CampaignSlider("GreenSlider", picker, null, null);
            CampaignSlider("BlueSlider", picker, null, null);
            CampaignSlider("SizeSlider", persistent, custom, "UpdateSize");
            Trigger("BackButton", persistent);
            // PartModel is a label whose children are the two arrows.
            Transform partModel = Label("PartModel", persistent).transform;
            Trigger("LeftArrow", partModel);
            Trigger("RightArrow", partModel);

            Transform astronaut = Make("Astronaut", t).transform;
            astronaut.localScale = 250f * Vector3.one;
            // _Astronaut is filled through Set by its member name, unlike the fields assigned
            // directly above.
            Set(custom, "_Astronaut", astronaut.gameObject);
            Transform helmet = Make("Helmet", astronaut).transform;
            // The helmet has three models, and only Default starts active.
            CampaignPart("Default", helmet, true);
            CampaignPart("AlanShepard", helmet, false);
            CampaignPart("MKIII001", helmet, false);
            // HelmetAccessories sits under Helmet, not under the astronaut's root.
            CampaignPart("Default", Make("HelmetAccessories", helmet).transform, true);
            CampaignPart("Default", Make("Torso", astronaut).transform, true);
            CampaignPart("Default", Make("Backpack", astronaut).transform, true);
            // Arms, Gloves and Shoes have an extra Default level holding left and right models.
            // Torso, Backpack and Legs hold their Default model directly.
            Transform arms = Make("Default", Make("Arms", astronaut).transform).transform;
            foreach (string side in new[] { "Left", "Right" })
            {
                // Each arm model gets its hand parent as a child, as in
                // Astronaut/Arms/Default/LeftArmParent/LeftHandParent.
                Transform arm = CampaignPart(side + "ArmParent", arms, true);
                Make(side + "HandParent", arm);
            }
            Transform gloves = Make("Default", Make("Gloves", astronaut).transform).transform;
            CampaignPart("DefaultLeftHand", gloves, true);
            CampaignPart("DefaultRightHand", gloves, true);
            Transform legs = Make("Legs", astronaut).transform;
            CampaignPart("Default", legs, true);
            Make("LeftFootParent", legs);
            // The foot parents are children of Legs itself, beside Legs' Default model.
            Make("RightFootParent", legs);
            Transform shoes = Make("Default", Make("Shoes", astronaut).transform).transform;
            CampaignPart("DefaultLeftShoe", shoes, true);
            CampaignPart("DefaultRightShoe", shoes, true);
        }

        /// <summary>A sub-menu AstronautCustomization fades in and out with its TweenAlpha.</summary>
        private static Transform CampaignFadingPanel(string name, Transform parent, bool shown)
        {
            UIWidget panel = Make<UIWidget>(name, parent);
            TweenAlpha tween = panel.gameObject.AddComponent<TweenAlpha>();
            tween.from = 0f;
            tween.to = 1f;
            // The tween runs 0 to 1 and starts disabled, so nothing fades at start and alpha alone
            // decides what shows.
            tween.enabled = false;
            panel.alpha = shown ? 1f : 0f;
            return panel.transform;
        }

        private static void CampaignSlider(string name, Transform parent, MonoBehaviour target, string method)
        {
            UISlider slider = Make<UISlider>(name, parent);
            // NGUI routes pointer events through colliders, so without a BoxCollider the slider
            // could not be dragged.
            slider.gameObject.AddComponent<BoxCollider>();
            // Sliders start in the middle.
            slider.value = 0.5f;
            if (target != null)
            {
                // With a null target no callback is added, as for the colour sliders.
                slider.onChange.Add(new EventDelegate(target, method));
            }
        }

        /// <summary>A model of an astronaut part: its mesh renderer holds the colour the menu edits.</summary>
        private static Transform CampaignPart(string name, Transform parent, bool active)
        {
            return Make<MeshRenderer>(name, parent, active).transform;
        }
    }
}
