// The surface scenes (LunarSurface, MarsSurface, EarthSurface): a work site on a block of terrain
// tiles with the construction vehicles, a crane and its cargo, an astronaut, a car, two hoppers and
// the collector rover; SurfaceController picks them with the mouse and sends them to clicked
// ground, the menus drive them and the minimap retargets the camera.
using BrilaRia;
using UnityEngine;
using UnityStandardAssets.Vehicles.Car;

namespace BrilaRia.Start
{
    public static partial class Scenes
    {
        /// <summary>Side of a terrain tile (SurfaceController's piece size).</summary>
        private const float SurfaceTileSize = 600f;

        [Scene("LunarSurface")]
        [Scene("MarsSurface")]
        [Scene("EarthSurface")]
        public static void Surface()
        {
            SurfacePrefabs();

            // The camera looks down on the site; SurfaceController grows the terrain around it.
            GameObject camera = MainCamera(new Vector3(0f, 40f, 40f));
            camera.transform.rotation = Quaternion.Euler(35f, 0f, 0f);
            camera.AddComponent<SurfaceController>();

            // The starting three by three block of tiles; the root blends the analysis mask.
            GameObject terrain = Make("Terrain");
            terrain.AddComponent<SurfaceBlender>();
            for (int x = -1; x <= 1; x++)
            {
                for (int z = -1; z <= 1; z++)
                {
                    int piece = (x + 1) * 3 + z + 2;
                    GameObject tile = Object.Instantiate(Resources.Load<GameObject>("LunarSurface/LunarSurface" + piece), terrain.transform);
                    tile.name = "LunarSurface" + piece;
                    tile.transform.localPosition = new Vector3(x * SurfaceTileSize, 0f, z * SurfaceTileSize);
                }
            }

            MenuController menuController = Menus();
            Transform menus = menuController.transform;
            SurfaceConstructionMenu(menus);
            SurfaceCraneMenu(menus);
            SurfaceArrowMenu<AstronautMenuController>("AstronautMenu", menus);
            SurfaceArrowMenu<CarMenuController>("CarMenu", menus);
            SurfaceElementMenu(menus);
            YesNoMenu(menus);
            SurfaceMiniMap(menuController.transform.parent);

            SurfaceConstruction<DozerController>("Bulldozer", new Vector3(-30f, 0f, 110f), new Vector3(4f, 3f, 6f), "CATBlade", "Dig");
            DumpTruckController truck = SurfaceConstruction<DumpTruckController>("DumpTruck", new Vector3(-15f, 0f, 110f), new Vector3(4f, 4f, 8f), "CATBed", "Dump");
            truck.WheelRotationSpeed = 360f;
            truck.SteeringAxle = SurfaceAxle("SteeringAxle", truck.transform, 2.5f);
            truck.DriveAxle = SurfaceAxle("DriveAxle", truck.transform, -2.5f);
            // The bed (the excavator's dump target) holds a load of regolith to dump.
            GameObject bed = Make("DumpTrigger", truck.transform);
            bed.transform.localPosition = new Vector3(0f, 3f, -1.5f);
            bed.AddComponent<BoxCollider>().isTrigger = true;
            GameObject load = Object.Instantiate(Resources.Load<GameObject>("Environment/LunarSurface/Regolith"), bed.transform);
            load.name = "Regolith";
            load.GetComponent<Rigidbody>().isKinematic = true;

            ExcavatorController excavator = SurfaceConstruction<ExcavatorController>("Excavator", new Vector3(0f, 0f, 110f), new Vector3(4f, 4f, 6f), "CATRotate", "Rotate Left", "Rotate Right", "CATBucket", "Scoop");
            // Its controller's scoop on layer 3: Scoop takes it through the scoop-up, then the throw.
            excavator.GetComponent<Animator>().AddTriggerStates("Scoop", 3, ("ExScoopUpandThrow1", 1.5f), ("ExScoopUpandThrow2", 2.5f));
            excavator.PickUpObjects = Make("PickUpObjects", excavator.transform).transform;
            Make("Regolith", excavator.PickUpObjects, false);
            GameObject claw = Make("ClawMovement", excavator.transform);
            Make("DropPosition", Make("ExcavatorBodyBone", claw.transform).transform).transform.localPosition = new Vector3(0f, 4f, 6f);
            // A pile beside the excavator to scoop from; the load it carries is the PickUpObjects
            // child of the same name.
            GameObject pile = Object.Instantiate(Resources.Load<GameObject>("Environment/LunarSurface/Regolith"));
            pile.name = "Regolith";
            pile.transform.position = new Vector3(5f, 0.5f, 118f);
            pile.transform.localScale = new Vector3(3f, 3f, 3f);

            ForkliftController forklift = SurfaceConstruction<ForkliftController>("ForkLift", new Vector3(15f, 0f, 110f), new Vector3(2f, 3f, 4f), "CATForks", "Raise Forks", "Lower Forks");
            forklift.WheelRotationSpeed = 360f;
            forklift.RearWheelSteering = true;
            forklift.SteeringAxle = SurfaceAxle("SteeringAxle", forklift.transform, -1.5f);
            forklift.DriveAxle = SurfaceAxle("DriveAxle", forklift.transform, 1.5f);

            RoadRollerController roller = SurfaceConstruction<RoadRollerController>("RoadRoller", new Vector3(30f, 0f, 110f), new Vector3(3f, 3f, 6f));
            roller.WheelRotationSpeed = 360f;
            roller.SteeringAxle = SurfaceAxle("SteeringAxle", roller.transform, 2f);

            SurfaceCrane(new Vector3(-40f, 0f, 140f));
            SurfaceAstronaut(new Vector3(-10f, 0f, 90f));

            GameObject car = SurfaceVehicle("LunarRoverVehicle", new Vector3(10f, 0f, 90f), new Vector3(2f, 1.5f, 3f));
            car.AddComponent<CarController>();

            // The hoppers take targets only within reach of a communication beacon; their pivots sit
            // half a unit up, so the one-unit grounding ray from there reaches the tile.
            Make("Beacon").transform.position = new Vector3(40f, 0f, 100f);
            GameObject hopper = SurfaceVehicle("Hopper", new Vector3(30f, 0.5f, 80f), new Vector3(2f, 1f, 2f));
            hopper.GetComponent<BoxCollider>().center = Vector3.zero;
            hopper.AddComponent<Hopper>();
            GameObject springHopper = SurfaceVehicle("SpringHopper", new Vector3(45f, 0.5f, 80f), new Vector3(2f, 1f, 2f));
            springHopper.GetComponent<BoxCollider>().center = Vector3.zero;
            springHopper.AddComponent<Rigidbody>();
            springHopper.AddComponent<Hopper_Spring>();

            SurfaceRover(new Vector3(-30f, 0.6f, 80f), new Vector3(-50f, 0f, 70f));
        }

        /// <summary>
        /// The prefabs the surface scripts load: the nine terrain pieces, the regolith pile the
        /// excavator scoops and dumps, and the label the element menu lists an analysis with.
        /// </summary>
        private static void SurfacePrefabs()
        {
            for (int i = 1; i <= 9; i++)
            {
                GameObject piece = GameObject.CreateAsset("LunarSurface" + i);
                // The walkable face: a terrain layer (8) collider named as a tile, its top at height 0.
                GameObject tile = Make("tile", piece.transform);
                tile.tag = "Terrain";
                tile.layer = 8;
                tile.transform.localPosition = new Vector3(0f, -0.5f, 0f);
                tile.transform.localScale = new Vector3(SurfaceTileSize, 1f, SurfaceTileSize);
                tile.AddComponent<MeshCollider>();
                tile.AddComponent<MeshRenderer>().material = new Material(Shader.Find("MaskedTexture"));
                Resources.Register("LunarSurface/LunarSurface" + i, piece);
            }

            GameObject regolith = GameObject.CreateAsset("Regolith");
            regolith.tag = "ExPickUp";
            regolith.AddComponent<BoxCollider>();
            regolith.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Standard"));
            regolith.AddComponent<Rigidbody>();
            Resources.Register("Environment/LunarSurface/Regolith", regolith);

            GameObject label = GameObject.CreateAsset("AnalysisDisplayLabel");
            label.AddComponent<UILabel>();
            Resources.Register("Menus/AnalysisDisplayLabel", label);
        }

        /// <summary>
        /// A vehicle SurfaceController can pick: its collider (the pivot at its base), its body's
        /// material (the highlight's) and its SpaceObjectComponent with the inspector's SpaceObject.
        /// </summary>
        private static GameObject SurfaceVehicle(string name, Vector3 position, Vector3 size)
        {
            GameObject vehicle = Make(name);
            vehicle.transform.position = position;
            BoxCollider box = vehicle.AddComponent<BoxCollider>();
            box.size = size;
            box.center = new Vector3(0f, size.y / 2f, 0f);
            vehicle.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Standard"));
            SpaceObjectComponent component = vehicle.AddComponent<SpaceObjectComponent>();
            Set(component, "_SpaceObjectXML", new SpaceObject { Name = name });
            return vehicle;
        }

        /// <summary>A construction vehicle with its Animator and special actions.</summary>
        private static T SurfaceConstruction<T>(string name, Vector3 position, Vector3 size, params string[] specialActions) where T : ConstructionController
        {
            GameObject vehicle = SurfaceVehicle(name, position, size);
            vehicle.AddComponent<Animator>();
            T controller = vehicle.AddComponent<T>();
            controller.SpecialActions = specialActions;
            return controller;
        }

        /// <summary>An axle across the vehicle at z, its wheels the first child.</summary>
        private static Transform SurfaceAxle(string name, Transform vehicle, float z)
        {
            Transform axle = Make(name, vehicle).transform;
            axle.localPosition = new Vector3(0f, 0.7f, z);
            Make("Wheels", axle);
            return axle;
        }

        /// <summary>
        /// A tower crane: the boom slews about its local z (straight down), the trolley runs out
        /// along the jib by its own right axis (local y 11 to 120 on the boom), and the hook drops
        /// below it as its local y grows (8 to 82). The cargo sits under the trolley's start.
        /// </summary>
        private static void SurfaceCrane(Vector3 position)
        {
            GameObject crane = SurfaceVehicle("Crane", position, new Vector3(4f, 86f, 4f));
            CraneController controller = crane.AddComponent<CraneController>();
            Transform craneBase = Make("CraneBase", crane.transform).transform;
            GameObject boom = Make("CraneBoom", crane.transform);
            boom.transform.localPosition = new Vector3(0f, 86f, 0f);
            boom.transform.localRotation = Quaternion.Euler(90f, 0f, 0f);
            GameObject wheel = Make("Wheel", boom.transform);
            wheel.transform.localPosition = new Vector3(0f, 11f, 0f);
            wheel.transform.localRotation = Quaternion.LookRotation(Vector3.left, Vector3.forward);
            GameObject hook = Make("Hook", wheel.transform);
            hook.transform.localPosition = new Vector3(0f, 8f, 0f);
            Set(controller, "_CraneBoom", boom);
            Set(controller, "_Wheel", wheel);
            Set(controller, "_Hook", hook);
            Set(controller, "_CraneBase", craneBase);

            GameObject cargo = Make("Container");
            cargo.transform.position = position + new Vector3(0f, 1f, 11f);
            cargo.transform.localScale = new Vector3(2f, 2f, 2f);
            cargo.AddComponent<BoxCollider>();
            cargo.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Standard"));
            cargo.AddComponent<Rigidbody>();
            cargo.AddComponent<TestPickup>();
        }

        /// <summary>The astronaut: its body (Rigidbody) with the feet markers and the animated model.</summary>
        private static void SurfaceAstronaut(Vector3 position)
        {
            GameObject astronaut = SurfaceVehicle("Astronaut", position, new Vector3(1f, 2f, 1f));
            astronaut.AddComponent<Rigidbody>();
            // The line between these two crosses the ground while the astronaut stands on it.
            Make("Offset1", astronaut.transform).transform.localPosition = new Vector3(0f, 0.3f, 0f);
            Make("Offset2", astronaut.transform).transform.localPosition = new Vector3(0f, -0.3f, 0f);
            GameObject model = Make("AstronautModel", astronaut.transform);
            model.AddComponent<Animator>();
            model.AddComponent<AstronautController>();
        }

        /// <summary>The collector rover on its four wheels (the front two steer) and its home base.</summary>
        private static void SurfaceRover(Vector3 position, Vector3 home)
        {
            // The pivot sits above the ground: the analysis ray down from it must start outside the tile.
            GameObject rover = SurfaceVehicle("CollectorBot", position, new Vector3(2f, 1f, 3f));
            rover.AddComponent<Rigidbody>();
            foreach ((string name, float x, float z) in new[] { ("FrontLeftSteerWheel", -1.1f, 1.2f), ("FrontRightSteerWheel", 1.1f, 1.2f), ("RearLeftWheel", -1.1f, -1.2f), ("RearRightWheel", 1.1f, -1.2f) })
            {
                Make<WheelCollider>(name, rover.transform).transform.localPosition = new Vector3(x, -0.1f, z);
            }
            Rover controller = rover.AddComponent<Rover>();
            controller.ActiveBase = Make("Base").transform;
            controller.ActiveBase.position = home;
        }

        /// <summary>
        /// The construction menu: the move and turn buttons, then three special-action panels, each
        /// a title and two buttons with their labels.
        /// </summary>
        private static void SurfaceConstructionMenu(Transform menus)
        {
            ConstructionMenuController menu = Menu("ConstructionMenu", menus, typeof(ConstructionMenuController)).GetComponent<ConstructionMenuController>();
            menu.MoveSection = Make("MoveSection", menu.transform).transform;
            menu.TurnLeft = Trigger("TurnLeft", menu.MoveSection).transform;
            menu.TurnRight = Trigger("TurnRight", menu.MoveSection).transform;
            menu.MoveUp = Trigger("MoveUp", menu.MoveSection).transform;
            menu.MoveDown = Trigger("MoveDown", menu.MoveSection).transform;
            Transform[] panels = new Transform[3];
            for (int i = 0; i < panels.Length; i++)
            {
                panels[i] = Make("SpecialAction" + (i + 1), menu.transform).transform;
                Label("Title", panels[i]);
                Label("Label", Trigger("Button1", panels[i]).transform);
                Label("Label", Trigger("Button2", panels[i]).transform);
            }
            menu.SpecialAction1 = panels[0];
            menu.SpecialAction2 = panels[1];
            menu.SpecialAction3 = panels[2];
        }

        /// <summary>The crane menu's button groups, found by path.</summary>
        private static void SurfaceCraneMenu(Transform menus)
        {
            GameObject menu = Menu("CraneMenu", menus, typeof(CraneMenuController));
            foreach ((string group, string first, string second) in new[] { ("Rotate", "RotateLeftButton", "RotateRightButton"),
                ("Wheel", "ExtendWheelButton", "RetractWheelButton"), ("Hook", "DropHookButton", "RaiseHookButton"),
                ("Cargo", "AttachCargoButton", "DetachCargoButton") })
            {
                Transform t = Make(group, menu.transform).transform;
                Trigger(first, t);
                Trigger(second, t);
            }
        }

        /// <summary>A menu of four arrow buttons (the astronaut's and the car's).</summary>
        private static void SurfaceArrowMenu<T>(string name, Transform menus) where T : MonoBehaviour
        {
            T menu = Menu(name, menus, typeof(T)).GetComponent<T>();
            foreach (string arrow in new[] { "UpArrow", "DownArrow", "LeftArrow", "RightArrow" })
            {
                Set(menu, arrow, Trigger(arrow, menu.transform));
            }
        }

        /// <summary>The rover's element menu: its four buttons, labels and the analysis list.</summary>
        private static void SurfaceElementMenu(Transform menus)
        {
            GameObject menu = Menu("ElementMenu", menus, typeof(ElementMenuController));
            Label("CommPopUpLabel", Make("CommunicationPopUp", menu.transform).transform);
            Label("DebugInfoLabel", menu.transform);
            foreach (string button in new[] { "ElementMenuStopButton", "ElementMenuDumpButton", "ElementMenuAnalyzeButton", "ElementMenuReturnButton" })
            {
                Trigger(button, menu.transform);
            }
            Transform popUp = Make("AnalysisPopUp", menu.transform).transform;
            Label("AnalysisResultsTitle", popUp);
            Make<UIGrid>("AnalysisGrid", Make<UIScrollView>("AnalysisScrollView", popUp).transform);
        }

        /// <summary>
        /// The minimap in the UI's lower right corner, showing what a camera high above the site
        /// sees; NGUI's camera spans the screen's height with orthographic size 1.
        /// </summary>
        private static void SurfaceMiniMap(Transform uiRoot)
        {
            Camera uiCamera = uiRoot.GetComponentInChildren<Camera>();
            uiCamera.orthographicSize = 1f;
            Camera mapCamera = Make<Camera>("MiniMapCamera");
            mapCamera.orthographic = true;
            mapCamera.orthographicSize = 64f;
            mapCamera.transform.position = new Vector3(0f, 1000f, 110f);
            mapCamera.transform.rotation = Quaternion.Euler(90f, 0f, 0f);

            UITexture texture = Make<UITexture>("MiniMap", uiRoot);
            texture.gameObject.AddComponent<BoxCollider>();
            texture.SetDimensions(256, 256);
            texture.transform.position = new Vector3(1.4f, -0.6f, 0f);
            texture.gameObject.AddComponent<UIEventTrigger>();
            MiniMapToWorld map = texture.gameObject.AddComponent<MiniMapToWorld>();
            map.MiniMapCamera = mapCamera;
            map.NGUICamera = uiCamera;
            map.MapTexture = texture;
            map.MenuRoot = uiRoot.GetComponent<UIRoot>();
        }
    }
}
