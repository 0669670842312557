// SolarSystem's contracts: the list the HUD's credits button opens (ContractMenu: Available and
// Complete filters, a scroll view with its grid of contract entries, a close button) and the details
// panel an entry opens (ContractSubMenu: text, logo, type icon, expiry row, requirement, reward and
// penalty rows, the requirement checkboxes that fulfil the contract). The HUD slides aside while the
// list is open. The entry and row prefabs are built here.
using UnityEngine;

namespace BrilaRia.Start
{
    public static partial class Scenes
    {
        static partial void SolarSystemContracts(Transform menus)
        {
            // MenuController plays the HUD's slide forward when the contract list opens, back when it closes.
            GameObject hud = menus.Find("MainMenu").gameObject;
            TweenPosition hudSlide = hud.AddComponent<TweenPosition>();
            hudSlide.from = hud.transform.localPosition;
            hudSlide.to = hudSlide.from + new Vector3(4f, 0f, 0f);
            hudSlide.enabled = false;

            GameObject row = ContractRowPrefab();
            ContractListMenu(menus, row);
            ContractDetailsMenu(menus, row);
        }

        /// <summary>The contract list: filter buttons (each colour-tweened), the scroll view whose first child is the grid, the close button.</summary>
        private static void ContractListMenu(Transform menus, GameObject row)
        {
            GameObject menu = Menu("ContractMenu", menus, typeof(ContractMenuController));
            menu.transform.localPosition = new Vector3(-4f, 0f, 0f);
            ContractMenuController list = menu.GetComponent<ContractMenuController>();
            Transform t = menu.transform;
            list.AvailableContractsButton = ContractFilterButton("AvailableContractsButton", t, "Available");
            list.CompleteContractsButton = ContractFilterButton("CompleteContractsButton", t, "Complete");
            list.CompleteContractsButton.transform.localPosition = new Vector3(2f, 0f, 0f);

            GameObject scrollView = Make("ContractScrollView", t);
            scrollView.transform.localPosition = new Vector3(0f, -1f, 0f);
            scrollView.AddComponent<UIPanel>();
            scrollView.AddComponent<UIScrollView>();
            list.ContractScrollView = scrollView;
            UIGrid grid = Make<UIGrid>("ContractGrid", scrollView.transform);
            grid.arrangement = UIGrid.Arrangement.Vertical;
            grid.cellHeight = 100f;
            list.ContractGrid = grid.gameObject;
            list.ContractItemPrefab = ContractItemPrefab(row);

            list.ContractCloseButton = Trigger("CloseButton", t);
            list.ContractCloseButton.transform.localPosition = new Vector3(4f, 0f, 0f);
        }

        private static UIEventTrigger ContractFilterButton(string name, Transform menu, string text)
        {
            UIEventTrigger button = Trigger(name, menu);
            button.gameObject.AddComponent<UISprite>();
            TweenColor highlight = button.gameObject.AddComponent<TweenColor>();
            highlight.to = new Color(1f, 0.8f, 0.2f);
            highlight.enabled = false;
            Label("Label", button.transform, text);
            return button;
        }

        /// <summary>
        /// A contract entry: its widget (faded in and out), collider and click trigger, the type icon,
        /// and the entry's hover, which shows the contract's country while the camera is at its body.
        /// </summary>
        private static GameObject ContractItemPrefab(GameObject row)
        {
            GameObject item = GameObject.CreateAsset("ContractItem");
            item.AddComponent<UISprite>();
            item.AddComponent<BoxCollider>();
            UIEventTrigger trigger = item.AddComponent<UIEventTrigger>();
            ContractItemController controller = item.AddComponent<ContractItemController>();
            controller.ContractItemType = Make<UISprite>("ContractItemType", item.transform);
            controller.ContractElementPrefab = row;
            trigger.onHoverOver.Add(new EventDelegate(controller, "HoverOverEvent"));
            trigger.onHoverOut.Add(new EventDelegate(controller, "HoverOutEvent"));
            return item;
        }

        /// <summary>
        /// A requirement, reward or penalty row: icon, value and a checkbox (a toggle the click flips
        /// before the trigger's handler, which may set it back).
        /// </summary>
        private static GameObject ContractRowPrefab()
        {
            GameObject row = GameObject.CreateAsset("ContractElement");
            ContractItemElement element = row.AddComponent<ContractItemElement>();
            element.ElementIcon = Make<UISprite>("Icon", row.transform);
            element.ElementLabel = Label("Label", row.transform);
            GameObject box = Make("CheckBox", row.transform);
            box.transform.localPosition = new Vector3(-20f, 0f, 0f);
            box.AddComponent<UIToggle>();
            box.AddComponent<BoxCollider>();
            element.ElementCheckBox = box.AddComponent<UIEventTrigger>();
            return row;
        }

        /// <summary>The details panel: slides in on an entry's click; its rows are filled per contract.</summary>
        private static void ContractDetailsMenu(Transform menus, GameObject row)
        {
            GameObject panel = Make("ContractSubMenu", menus);
            ContractSubMenuController details = panel.AddComponent<ContractSubMenuController>();
            SolarSystemSlide(panel, new Vector3(13f, 0f, 0f), new Vector3(5f, 0f, 0f));
            Transform t = panel.transform;
            details.ContractElementPrefab = row;
            details.ContractLogo = Make<UISprite>("ContractLogo", t);
            details.ContractTypeIcon = Make<UISprite>("ContractTypeIcon", t);
            // The expiry label's parent is the row hidden for contracts that do not expire.
            GameObject expiry = Make("ExpirationDate", t);
            details.ContractSubMenuExpirationDateLabel = Label("ExpirationDateLabel", expiry.transform);
            details.ContractSubMenuCloseButton = Trigger("CloseButton", t);

            GameObject scrollView = Make("ContractDetailScrollView", t);
            scrollView.AddComponent<UIPanel>();
            scrollView.AddComponent<UIScrollView>();
            details.ContractDetailScrollView = scrollView;
            details.ContractSubText = Label("ContractSubText", scrollView.transform);
            details.ContractSubMenuRequirements = Make("Requirements", scrollView.transform);
            details.ContractSubMenuRewards = Make("Rewards", scrollView.transform);
            details.ContractSubMenuPenalties = Make("Penalties", scrollView.transform);
            details.ContractDetailScrollBar = Make<UIScrollBar>("ContractDetailScrollBar", t).gameObject;
        }
    }
}
