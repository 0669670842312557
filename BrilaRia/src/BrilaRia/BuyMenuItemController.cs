/*
 * Fills one buy-menu icon from its SpaceObject data, sizes the icon, border and collider to whole
 * grid cells, and wires clicks to open the buy sub-menu. Hovering dims the background. While the
 * icon's collider is disabled, Update runs MakeSpace every frame. MakeSpace asks
 * BuyMenuController.CreateSpace to open a gap once the pointer has rested 1.5 seconds on an icon
 * in the scroll view.
 */
using UnityEngine;

namespace BrilaRia
{
    /// <summary>
    /// Any items placed in BuyMenu must have this script attached
    /// </summary>
    public class BuyMenuItemController : MonoBehaviour
    {
        public SpaceObject SpaceObject;
        public UISprite Background;
        public UISprite IconBorder;
        public UILabel ItemPrice;
        public UISprite PriceShadow;
        public UILabel MineTypeLabel;

        private float _TimeElapsed;
        private GameObject _UITarget;

        private void Start()
        {
            GetComponent<UIEventTrigger>().Add("onHoverOver", this, "HighlightItem", null);
            GetComponent<UIEventTrigger>().Add("onHoverOut", this, "UnHighlightItem", null);
        }

        private void Update()
        {
            if (GetComponent<Collider>().enabled == false)
                MakeSpace();
        }

        private void HighlightItem()
        {
            Background.alpha = 0.5f;
        }

        private void UnHighlightItem()
        {
            Background.alpha = 1f;
        }

        /// <summary>
        /// Any exception in these steps logs the asset and destroys the icon at once. A null asset
        /// returns before anything is set, so the icon is never moved under the scroll view.
        /// </summary>
        public void PopulateBuyItem(int cellSize, TextAsset xml)
        {
            try
            {
                if (xml == null)
                    return;

                // Size is the icon's cell count times the cell size, e.g. IconXLength 2 with
                // 66-unit cells gives 132. The sprite is made 2 smaller so the border shows around
                // it. The collider matches the border, so BuyMenuController reads the span back as
                // two columns.
                int xlength = SpaceObject.IconXLength * cellSize;
                int ylength = SpaceObject.IconYLength * cellSize;

                UISprite sprite = GetComponent<UISprite>();
                sprite.spriteName = SpaceObject.SpaceObjectType + "BuyIcon";
                sprite.SetDimensions(xlength - 2, ylength - 2);
                sprite.MarkAsChanged();

                IconBorder.SetDimensions(xlength, ylength);
                IconBorder.MarkAsChanged();

                BoxCollider collider = GetComponent<BoxCollider>();
                collider.size = new Vector3(IconBorder.width, IconBorder.height, 0);
                // The centre is moved down by half the height, so the collider extends downward
                // from the icon's origin, in line with the grid's negative-y rows.
                collider.center = new Vector3(collider.center.x, -IconBorder.height / 2, collider.center.z);

                ItemPrice.text = TruncMethods.TruncLargeNum(SpaceObject.Cost);
                // Example: IconXLength 2 with 66-unit cells gives a shadow 126 wide.
                PriceShadow.width = xlength - (SpaceObject.IconXLength * 3);
                PriceShadow.MarkAsChanged();

                string typeName = SpaceObject.SpaceObjectType.ToString();
                // Gold and Silver entries show the chemical symbol when they are Products and the
                // mine sprite otherwise; in the second case the label text is left as it was.
                if (typeName.Contains("Gold") || typeName.Contains("Silver"))
                {
                    if (SpaceObject is Product)
                        MineTypeLabel.text = ((Product)SpaceObject).ChemicalSymbol;
                    else
                        sprite.spriteName = "MineIcon";
                }
                else
                    MineTypeLabel.text = string.Empty;

                MineTypeLabel.SetDimensions(xlength, ylength);
                MineTypeLabel.MarkAsChanged();

                UIEventTrigger trigger = GetComponent<UIEventTrigger>();
                BuySubMenuController buySubMenu = MenuController.BuySubMenu.GetComponent<BuySubMenuController>();
                // Two click handlers are added: one fills the sub-menu from this icon's asset, and
                // the other opens that sub-menu.
                trigger.Add("onClick", buySubMenu, "PopulateBuySubMenu", xml);
                trigger.Add("onClick", MenuController.Instance, "OpenSubMenu", MenuController.BuySubMenu);

                Transform buyMenu = MenuController.BuyMenu.GetComponent<BuyMenuController>().BuyMenuScrollView;
                // Passing false keeps the local values, so BuyMenuController afterwards lays the
                // icon out in the scroll view's own space.
                transform.SetParent(buyMenu, false);
            }
            catch
            {
                Debug.LogError("Error populating buy item: " + xml);
                DestroyImmediate(gameObject);
            }
        }

        /// <summary>
        /// The timer restarts whenever the hovered object changes, so only a scroll-view child
        /// hovered without a break counts. At 1.5 seconds it calls CreateSpace and starts over, so
        /// holding over one icon repeats the request every 1.5 seconds.
        /// </summary>
        public void MakeSpace()
        {
            if (_UITarget != UICamera.hoveredObject)
            {
                _TimeElapsed = 0f;
                _UITarget = UICamera.hoveredObject;
            }
            else
            {
                if (_UITarget != null)
                {
                    BuyMenuController buyMenuController = MenuController.BuyMenuController;
                    if (_UITarget.transform.parent == buyMenuController.BuyMenuScrollView)
                    {
                        _TimeElapsed += Time.deltaTime;
                        if (_TimeElapsed >= 1.5f)
                        {
                            buyMenuController.CreateSpace(transform, _UITarget.transform);
                            _TimeElapsed = 0f;
                        }
                    }
                }
            }
        }
    }
}
