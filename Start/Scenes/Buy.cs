// Buying (SolarSystem, DeepSpace): BuyMenu is the catalogue, one icon per unlocked object that has
// data (Resources "XML/<type>"), laid out by BuyMenuController on a grid of 66-unit cells, filtered
// by kind and reordered by dragging; BuySubMenu shows the clicked object's facts and its Buy button;
// NameObjectMenu asks the new object's name, then the purchase is paid and goes to the inventory.
using UnityEngine;

namespace BrilaRia.Start
{
    public static partial class Scenes
    {
        /// <summary>The catalogue, the item panel and the name pop-up, children of the MenuController.</summary>
        private static void BuyMenus(Transform menus)
        {
            BuyCatalogue(menus);
            BuyItemPanel(menus);
            BuyNameMenu(menus);
        }

        /// <summary>
        /// The catalogue: the scroll view the icons are placed in (its local units are the grid's),
        /// the close button and the filter buttons (All also marks the filter in force).
        /// </summary>
        private static void BuyCatalogue(Transform menus)
        {
            GameObject menu = Menu("BuyMenu", menus, typeof(BuyMenuController));
            BuyMenuController controller = menu.GetComponent<BuyMenuController>();
            Transform t = menu.transform;

            GameObject scrollView = Make("BuyMenuScrollView", t);
            scrollView.AddComponent<UIPanel>();
            scrollView.AddComponent<UIScrollView>();
            controller.BuyMenuScrollView = scrollView.transform;

            controller.BuyMenuCloseButton = Trigger("BuyMenuCloseButton", t);
            controller.BuyMenuCloseButton.transform.localPosition = new Vector3(200f, 335f, 0f);
            Label("Label", controller.BuyMenuCloseButton.transform, "X");
            UIEventTrigger[] filters = Filters(t, new Vector3(-103f, 335f, 0f), new Vector3(60f, 0f, 0f));
            controller.FilterFacility = filters[0];
            controller.FilterVehicle = filters[1];
            controller.FilterRobot = filters[2];
            controller.FilterProduct = filters[3];
            controller.FilterAll = Trigger("All", t);
            controller.FilterAll.transform.localPosition = new Vector3(137f, 335f, 0f);
            Label("Label", controller.FilterAll.transform, "All");

            controller.BuyMenuItemPrefab = BuyItemPrefab();
        }

        /// <summary>
        /// A catalogue icon: the object's icon sprite (sized in cells by PopulateBuyItem, with the
        /// collider the grid measures), its highlight background, border, price on its shadow and the
        /// mine's element; a click opens the item panel, a drag moves it to another cell.
        /// </summary>
        private static GameObject BuyItemPrefab()
        {
            GameObject item = GameObject.CreateAsset("BuyMenuItem");
            item.AddComponent<UISprite>();
            item.AddComponent<BoxCollider>();
            item.AddComponent<UIEventTrigger>();
            item.AddComponent<ItemDragDrop>();
            BuyMenuItemController controller = item.AddComponent<BuyMenuItemController>();
            Transform t = item.transform;

            controller.Background = Make<UISprite>("Background", t);
            controller.IconBorder = Make<UISprite>("IconBorder", t);
            // The price sits along the bottom of a one-cell icon.
            controller.PriceShadow = Make<UISprite>("PriceShadow", t);
            controller.PriceShadow.transform.localPosition = new Vector3(0f, -56f, 0f);
            controller.ItemPrice = Label("ItemPrice", t);
            controller.ItemPrice.transform.localPosition = new Vector3(0f, -56f, 0f);
            controller.MineTypeLabel = Label("MineTypeLabel", t);
            return item;
        }

        /// <summary>
        /// The item panel: a widget that slides in (TweenPosition) and widens (TweenWidth; its finish
        /// shows the contents), with the object's image and logo, the facts' scroll panel, the Buy
        /// button (two button looks, an offset, its label first) and the sounds of a purchase.
        /// </summary>
        private static void BuyItemPanel(Transform menus)
        {
            GameObject panel = Make("BuySubMenu", menus);
            Transform t = panel.transform;
            UISprite background = panel.AddComponent<UISprite>();
            background.width = 2;
            panel.AddComponent<AudioSource>();
            // The slide finishes before the widening, so the contents hidden by the one are shown by the other.
            SolarSystemSlide(panel, new Vector3(700f, 0f, 0f), new Vector3(330f, 0f, 0f));
            TweenWidth widen = panel.AddComponent<TweenWidth>();
            widen.from = 2;
            widen.to = 320;
            widen.enabled = false;
            BuySubMenuController controller = panel.AddComponent<BuySubMenuController>();
            controller.Background = background;
            controller.BuySuccess = Resources.Load<AudioClip>("Sounds/BuySuccess");
            controller.BuyFail = Resources.Load<AudioClip>("Sounds/BuyFail");

            controller.BuySubMenuImage = Make<UISprite>("BuySubMenuImage", t);
            controller.BuySubMenuImage.transform.localPosition = new Vector3(0f, 220f, 0f);
            controller.BuySubMenuLogo = Make<UISprite>("BuySubMenuLogo", t);
            controller.BuySubMenuLogo.transform.localPosition = new Vector3(0f, 120f, 0f);

            GameObject attributes = Make("AttributesScrollPanel", t);
            attributes.AddComponent<UIPanel>();
            controller.AttributesScrollPanel = attributes.AddComponent<UIScrollView>();
            controller.AttributesScrollPanel.verticalScrollBar = Make<UIScrollBar>("AttributesScrollBar", t);
            controller.AttributesScrollPanel.verticalScrollBar.transform.localPosition = new Vector3(150f, -60f, 0f);
            controller.AttributesLabel = Label("AttributesLabel", attributes.transform);

            controller.BuyButton = Trigger("BuyButton", t);
            controller.BuyButton.transform.localPosition = new Vector3(0f, -250f, 0f);
            controller.BuyButtonLabel = Label("BuyButtonLabel", controller.BuyButton.transform, "Buy");
            controller.BuyButton.gameObject.AddComponent<UIButton>();
            controller.BuyButton.gameObject.AddComponent<UIButton>();
            controller.BuyButton.gameObject.AddComponent<UIButtonOffset>();
            controller.BuySubMenuCloseButton = Trigger("BuySubMenuCloseButton", t);
            controller.BuySubMenuCloseButton.transform.localPosition = new Vector3(140f, 290f, 0f);
            Label("Label", controller.BuySubMenuCloseButton.transform, "X");
        }

        /// <summary>
        /// The name pop-up the Buy button opens with its scale tween: the suggested name (label and
        /// text field), a check mark hidden at start, OK (buys) and Cancel.
        /// </summary>
        private static void BuyNameMenu(Transform menus)
        {
            GameObject menu = Menu("NameObjectMenu", menus, typeof(NameObjectMenuController));
            NameObjectMenuController controller = menu.GetComponent<NameObjectMenuController>();
            Transform t = menu.transform;
            controller.NameSpaceObjectTextLabel = Label("NameSpaceObjectTextLabel", t).transform;
            controller.NameSpaceObjectTextLabel.localPosition = new Vector3(0f, 40f, 0f);
            controller.NameSpaceObjectInput = TextInput("NameSpaceObjectInput", t).transform;
            controller.NameSpaceObjectCheckbox = Make<UISprite>("NameSpaceObjectCheckbox", t).transform;
            controller.NameSpaceObjectCheckbox.localPosition = new Vector3(120f, 0f, 0f);
            controller.NameSpaceObjectOkButton = Trigger("OkButton", t);
            controller.NameSpaceObjectOkButton.transform.localPosition = new Vector3(-60f, -50f, 0f);
            Label("Label", controller.NameSpaceObjectOkButton.transform, "OK");
            controller.NameSpaceObjectCancelButton = Trigger("CancelButton", t);
            controller.NameSpaceObjectCancelButton.transform.localPosition = new Vector3(60f, -50f, 0f);
            Label("Label", controller.NameSpaceObjectCancelButton.transform, "Cancel");
        }
    }
}
