// Missions and robot transport (SolarSystem): the inventory's Mission button opens MissionMenu, a
// button per destination of a rocket (ISS, Moon, Mars...); its Transport button opens
// DestinationMenu, a button per city of the city list for a robot. A destination asks yes/no; yes
// sets the rocket's target, or starts the robot's trip (SpaceObjectComponent moves the robot's
// marker over the Earth and draws its route). A robot leaving a marker it shares gets a marker of
// its own, made from Resources "SolarSystem/SpaceObjectMarker".
using UnityEngine;

namespace BrilaRia.Start
{
    public static partial class Scenes
    {
        /// <summary>The two pop-ups (opened and closed by MenuController with their scale tween) and the marker the transport copies.</summary>
        static partial void SolarSystemMissions(Transform menus)
        {
            GameObject destinationButton = MissionDestinationButtonPrefab();

            GameObject missionMenu = Menu("MissionMenu", menus, typeof(MissionMenuController));
            MissionMenuController mission = missionMenu.GetComponent<MissionMenuController>();
            mission.DestinationButtonPrefab = destinationButton;
            mission.ScrollView = MissionScrollView(missionMenu.transform);
            mission.CancelButton = MissionCancelButton(missionMenu.transform);

            GameObject destinationMenu = Menu("DestinationMenu", menus, typeof(DestinationMenuController));
            DestinationMenuController destination = destinationMenu.GetComponent<DestinationMenuController>();
            destination.CityConfigurationXml = Text("XML/CityConfiguration");
            destination.DestinationButtonPrefab = destinationButton;
            destination.ScrollView = MissionScrollView(destinationMenu.transform);
            destination.CancelButton = MissionCancelButton(destinationMenu.transform);
            // The robot's inventory icon shows its route on hover: the icons are in the inventory's grid (built before).
            destination.InventoryGrid = menus.GetComponentInChildren<InventoryMenuController>(true).InventoryMenuGrid.transform;

            // The same marker SolarSystemController puts the objects on a surface on.
            Resources.Register("SolarSystem/SpaceObjectMarker", InventoryMarkerPrefab());
        }

        /// <summary>A destination: its button (widget sized for the stacking, event trigger, collider) and its name label.</summary>
        private static GameObject MissionDestinationButtonPrefab()
        {
            GameObject button = GameObject.CreateAsset("DestinationButton");
            button.AddComponent<UISprite>().SetDimensions(200, 40);
            button.AddComponent<UIButton>();
            button.AddComponent<UIEventTrigger>();
            button.AddComponent<BoxCollider>();
            Label("Label", button.transform);
            return button;
        }

        private static UIScrollView MissionScrollView(Transform menu)
        {
            GameObject scrollView = Make("ScrollView", menu);
            scrollView.AddComponent<UIPanel>();
            return scrollView.AddComponent<UIScrollView>();
        }

        private static UIEventTrigger MissionCancelButton(Transform menu)
        {
            UIEventTrigger cancel = Trigger("CancelButton", menu);
            cancel.transform.localPosition = new Vector3(0f, -3f, 0f);
            Label("Label", cancel.transform, "Cancel");
            return cancel;
        }
    }
}
