// The inventory (SolarSystem, DeepSpace): InventoryMenu lists the player's space objects as icons
// (InventoryMenuController fills its grid from the item prefab) with filters by kind;
// InventorySubMenu shows the clicked object's facts, logo and action buttons, sells it, and takes
// payloads dragged onto its drop area (ValidatedDragDropContainer, validated by the sub-menu). In the
// solar system SolarSystemController places each object: one in orbit from its prefab
// (Resources "<InventoryType>/<type>"), one on a surface on a coordinate marker.
using UnityEngine;

namespace BrilaRia.Start
{
    public static partial class Scenes
    {
        /// <summary>The inventory menu and its sub-menu, children of the MenuController.</summary>
        private static void InventoryMenus(Transform menus)
        {
            InventoryMenu(menus);
            InventorySubMenu(menus);
            // The sub-menu's validation tells a refused payload with an alert.
            if (menus.Find("ModalAlertMenu") == null)
            {
                ModalAlert(menus);
            }
            // The default ISS orbits the Earth: SolarSystemController builds it from this prefab. Its
            // collider is about its size (SolarSystemController shrinks its own SphereCollider), so a
            // pointer reaches it.
            GameObject iss = GameObject.CreateAsset("ISS");
            iss.AddComponent<SpaceObjectComponent>();
            iss.AddComponent<BoxCollider>().size = new Vector3(1f, 0.25f, 0.75f);
            Resources.Register("Facility/ISS", iss);
        }

        /// <summary>
        /// The icons' menu: a scroll view holding the grid of icons, its scroll bar, the close button
        /// and the filter buttons (All also marks the filter in force).
        /// </summary>
        private static void InventoryMenu(Transform menus)
        {
            GameObject menu = Menu("InventoryMenu", menus, typeof(InventoryMenuController));
            menu.transform.localPosition = new Vector3(0f, -3.5f, 0f);
            InventoryMenuController controller = menu.GetComponent<InventoryMenuController>();
            Transform t = menu.transform;

            GameObject scrollView = Make("InventoryMenuScrollView", t);
            scrollView.AddComponent<UIPanel>();
            controller.InventoryMenuScrollView = scrollView.AddComponent<UIScrollView>();
            controller.InventoryMenuGrid = Make("InventoryMenuGrid", scrollView.transform);
            UIGrid grid = controller.InventoryMenuGrid.AddComponent<UIGrid>();
            grid.cellWidth = 2f;
            grid.cellHeight = 1.5f;
            grid.transform.localPosition = new Vector3(-7f, 0f, 0f);
            controller.InventoryMenuScrollBar = Make<UIScrollBar>("InventoryMenuScrollBar", t);
            controller.InventoryMenuScrollBar.transform.localPosition = new Vector3(0f, -1f, 0f);

            controller.InventoryMenuCloseButton = Trigger("InventoryMenuCloseButton", t);
            controller.InventoryMenuCloseButton.transform.localPosition = new Vector3(8f, 1f, 0f);
            Label("Label", controller.InventoryMenuCloseButton.transform, "X");
            UIEventTrigger[] filters = Filters(t, new Vector3(-6f, 1f, 0f), new Vector3(1.5f, 0f, 0f));
            controller.FilterFacility = filters[0];
            controller.FilterRocketShip = filters[1];
            controller.FilterRobot = filters[2];
            controller.FilterProduct = filters[3];
            controller.FilterAll = Trigger("All", t);
            controller.FilterAll.transform.localPosition = new Vector3(0f, 1f, 0f);
            Label("Label", controller.FilterAll.transform, "All");

            controller.InventoryItemPrefab = InventoryItemPrefab();
        }

        /// <summary>
        /// An icon: the object's image, name (the label of the text field that renames it), centre
        /// of gravity, progress bar of a timed action, two quick-action buttons; it opens the
        /// sub-menu on click, is dragged onto the sub-menu's drop area, and shrinks when assigned.
        /// </summary>
        private static GameObject InventoryItemPrefab()
        {
            GameObject item = GameObject.CreateAsset("InventoryItem");
            UISprite background = item.AddComponent<UISprite>();
            background.SetDimensions(180, 120);
            item.AddComponent<UIEventTrigger>();
            item.AddComponent<BoxCollider>();
            item.AddComponent<ValidatedDragDropItem>().restriction = UIDragDropItem.Restriction.Horizontal;
            item.AddComponent<UIDragScrollView>();
            TweenWidth width = item.AddComponent<TweenWidth>();
            width.from = 180;
            width.to = 90;
            width.enabled = false;
            TweenHeight height = item.AddComponent<TweenHeight>();
            height.from = 120;
            height.to = 60;
            height.enabled = false;
            TweenScale scale = item.AddComponent<TweenScale>();
            scale.from = Vector3.one;
            scale.to = Vector3.one * 0.5f;
            scale.enabled = false;
            InventoryItemController controller = item.AddComponent<InventoryItemController>();
            Transform t = item.transform;

            Make<UISprite>("ItemBorder", t);
            controller.ItemImage = Make<UISprite>("ItemImage", t);
            controller.ItemCenterOfGravity = Make<UISprite>("ItemCenterOfGravity", t);
            controller.ItemCenterOfGravity.transform.localPosition = new Vector3(0.6f, 0.4f, 0f);
            // Typing a name and pressing Enter renames the object (the field's submit, wired in the prefab).
            UIInput input = Make<UIInput>("ItemInput", t);
            input.gameObject.AddComponent<BoxCollider>();
            input.transform.localPosition = new Vector3(0f, -0.4f, 0f);
            controller.ItemName = Label("ItemName", input.transform);
            input.label = controller.ItemName;
            input.onSubmit.Add(new EventDelegate(controller, "ChangeName"));

            controller.ProgressBar = Make<UISlider>("ProgressBar", t, false);
            controller.ProgressBar.transform.localPosition = new Vector3(0f, -0.2f, 0f);
            controller.ProgressBarLabel = Label("ProgressBarLabel", controller.ProgressBar.transform);
            controller.ItemActionButton1 = InventoryButton("ItemActionButton1", t, new Vector3(-0.4f, -0.6f, 0f));
            controller.ItemActionButton2 = InventoryButton("ItemActionButton2", t, new Vector3(0.4f, -0.6f, 0f));
            return item;
        }

        /// <summary>A labelled button (NGUI's UIButton look, its event trigger and collider).</summary>
        private static UIEventTrigger InventoryButton(string name, Transform parent, Vector3 position)
        {
            UIEventTrigger button = Trigger(name, parent);
            button.gameObject.AddComponent<UIButton>();
            button.transform.localPosition = position;
            Label("Label", button.transform);
            return button;
        }

        /// <summary>
        /// The sub-menu of one object: its image and logo, close, sell and split buttons, the facts'
        /// scroll panel, the sell panel of products, and the drop area whose container validates a
        /// dropped payload and holds the assigned ones in its grid. Action buttons are added per object.
        /// </summary>
        private static void InventorySubMenu(Transform menus)
        {
            GameObject subMenu = Make("InventorySubMenu", menus);
            subMenu.AddComponent<UISprite>();
            SolarSystemSlide(subMenu, new Vector3(13f, 0.5f, 0f), new Vector3(6.5f, 0.5f, 0f));
            InventorySubMenuController controller = subMenu.AddComponent<InventorySubMenuController>();
            Transform t = subMenu.transform;

            controller.InventorySubMenuImage = Make<UISprite>("InventorySubMenuImage", t);
            controller.InventorySubMenuLogo = Make<UISprite>("InventorySubMenuLogo", t);
            controller.InventorySubMenuLogo.transform.localPosition = new Vector3(-1f, 2f, 0f);
            controller.InventorySubMenuCloseButton = Trigger("InventorySubMenuCloseButton", t);
            controller.InventorySubMenuCloseButton.transform.localPosition = new Vector3(1.5f, 2.5f, 0f);
            Label("Label", controller.InventorySubMenuCloseButton.transform, "X");
            controller.InventorySubMeunSellButton = Trigger("SellButton", t);
            controller.InventorySubMeunSellButton.transform.localPosition = new Vector3(-1f, -2.5f, 0f);
            Label("Label", controller.InventorySubMeunSellButton.transform, "Sell");
            controller.InventorySubMenuSplitButton = Trigger("SplitButton", t);
            controller.InventorySubMenuSplitButton.transform.localPosition = new Vector3(1f, -2.5f, 0f);
            Label("Label", controller.InventorySubMenuSplitButton.transform, "Split");

            GameObject information = Make("InventorySubMenuInformationPanel", t);
            information.transform.localPosition = new Vector3(1f, 1f, 0f);
            information.AddComponent<UIPanel>();
            controller.InventorySubMenuInformationPanel = information.AddComponent<UIScrollView>();
            Label("InventorySubMenuInformation", information.transform);
            Make("SellMenuPanel", t, false);

            // The drop area: a payload dropped on its container is validated by the sub-menu and,
            // when accepted, goes into the grid of assigned objects.
            GameObject drop = Make("InventorySubMenuDrop", t);
            drop.transform.localPosition = new Vector3(0f, -1f, 0f);
            ValidatedDragDropContainer container = Make<ValidatedDragDropContainer>("InventorySubMenuContainer", drop.transform);
            container.gameObject.AddComponent<BoxCollider>();
            container.ValidationEvents = new ValidatedDragDropContainer.ValidationEvent();
            container.ValidationEvents.AddListener(controller.ValidateDroppedItems);
            GameObject assigned = Make("InventorySubMenuScrollView", drop.transform);
            assigned.AddComponent<UIPanel>();
            assigned.AddComponent<UIScrollView>();
            UIGrid grid = Make<UIGrid>("InventorySubMenuGrid", assigned.transform);
            grid.cellWidth = 1f;
            grid.cellHeight = 1f;
            controller.InventorySubMenuGrid = grid.transform;
            controller.InventorySubMenuContainer = container;
            container.reparentTarget = grid.transform;

            controller.InventoryActionButtonPrefab = GameObject.CreateAsset("InventoryActionButton");
            controller.InventoryActionButtonPrefab.AddComponent<UIEventTrigger>();
            controller.InventoryActionButtonPrefab.AddComponent<BoxCollider>();
            controller.InventoryActionButtonPrefab.AddComponent<UIButton>();
            Label("Label", controller.InventoryActionButtonPrefab.transform);
        }

        /// <summary>
        /// SolarSystemController's marker for the objects on a surface: it holds the objects at one
        /// coordinate (SpaceObjectMarker), stands on the planet there and is pointed at (SpaceObjectComponent, collider).
        /// </summary>
        private static GameObject InventoryMarkerPrefab()
        {
            GameObject marker = GameObject.CreateAsset("SOMarker");
            marker.AddComponent<SpaceObjectMarker>();
            marker.AddComponent<SpaceObjectComponent>();
            marker.AddComponent<SphereCollider>().radius = 0.01f;
            // A launching rocket hides the marker at its site through its renderer.
            marker.AddComponent<MeshRenderer>();
            return marker;
        }
    }
}
