/*
 * Keeps the buy menu's icons on a grid three cells wide and fifty tall, each cell 66 units, and
 * writes the icon order back to the player's save. Start unlocks the default and saved names,
 * UnlockItem creates an icon for each name that has none, and DeterminePosition puts each new icon
 * into the first free cells in reading order. During a drag, BuyMenuItemController calls
 * CreateSpace to push lower rows down. OnDropSnap then snaps the icon to the nearest cell, and
 * closes the gap through ShrinkSpace if the drop fails. Filters lay matching icons out on a
 * second, temporary grid, and the main grid's record is left untouched until ReturnFilteredItems
 * puts them back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BrilaRia
{
    public class BuyMenuController : MonoBehaviour
    {
        public GameObject BuyMenuItemPrefab;
        public Transform BuyMenuScrollView;

        public UIEventTrigger BuyMenuCloseButton;
        public UIEventTrigger FilterFacility;
        public UIEventTrigger FilterVehicle;
        public UIEventTrigger FilterRobot;
        public UIEventTrigger FilterProduct;
        public UIEventTrigger FilterAll;

        /// <summary>
        /// Set by CreateSpace once lower rows have been pushed down to open a gap. It is cleared by
        /// ShrinkSpace or by a successful OnDropSnap. While it is set, a further CreateSpace or a
        /// failed drop first closes the gap.
        /// </summary>
        private bool _SpaceAlreadyCreated;
        /// <summary>
        /// Grid row where the last gap was opened; ShrinkSpace pulls up every icon below it.
        /// </summary>
        private float _FreeRow;

        /// <summary>
        /// Edge length of one grid cell in local units. Dividing an icon's collider size by it
        /// gives how many columns and rows the icon spans, e.g. a 132 by 66 collider spans two
        /// columns and one row.
        /// </summary>
        private float _CellSize = 66f;

        /// <summary>
        /// Main layout, indexed [column, row]. An icon is stored only in its top-left cell, while
        /// _TakenSpots marks every cell it covers, so free-cell tests use _TakenSpots and lookups
        /// by object use this array.
        /// </summary>
        private GameObject[,] _BuyMenuItems = new GameObject[3, 50];
        private bool[,] _TakenSpots = new bool[3, 50];

        /// <summary>
        /// A second grid of the same shape, used only while a filter is active. It starts empty, so
        /// matching icons pack together from the top-left, and ReturnFilteredItems clears it.
        /// </summary>
        private GameObject[,] _TempBuyMenuItems = new GameObject[3, 50];
        private bool[,] _TempTakenSpots = new bool[3, 50];

        /// <summary>
        /// Icons shown by the current filter; their dragging is disabled and their real cells stay
        /// recorded in _BuyMenuItems.
        /// </summary>
        private List<Transform> _FilteredItemsList = new List<Transform>();

        private void Start()
        {
            // Icons must exist and be placed before the filter buttons can act on them.
            UnlockBuyMenuItems();

            // Each filter button passes its own transform, and ApplyFilter matches on that
            // transform's name.
            FilterFacility.Add("onClick", this, "ApplyFilter", FilterFacility.transform);
            FilterVehicle.Add("onClick", this, "ApplyFilter", FilterVehicle.transform);
            FilterRobot.Add("onClick", this, "ApplyFilter", FilterRobot.transform);
            FilterProduct.Add("onClick", this, "ApplyFilter", FilterProduct.transform);
            FilterAll.Add("onClick", this, "ApplyFilter", FilterAll.transform);

            // The close button's target is picked once, when Start runs, from where the player is
            // at that moment.
            if (MenuController.InSolarSystem)
                BuyMenuCloseButton.Add("onClick", MenuController.Instance, "OpenMenu", MenuController.SolarSystemMenu);
            else if (MenuController.InDeepSpace)
                BuyMenuCloseButton.Add("onClick", MenuController.Instance, "OpenMenu", MenuController.StarMenu);
            else
                BuyMenuCloseButton.Add("onClick", MenuController.Instance, "CloseMenu", MenuController.BuyMenu);
        }

        private void UnlockDefaultBuyMenuItems()
        {
            // Adds the name of every SpaceObjectType value, plus three extra names, to the
            // player's unlocked list. Names already present are skipped, so repeated runs add no
            // duplicates.
            foreach (Enumerations.SpaceObjectType sot in Enum.GetValues(typeof(Enumerations.SpaceObjectType)))
            {
                if (!IOController.Player.UnlockedObjects.Contains(sot.ToString()))
                    IOController.Player.UnlockedObjects.Add(sot.ToString());
            }
            if (!IOController.Player.UnlockedObjects.Contains("Falcon9"))
                IOController.Player.UnlockedObjects.Add("Falcon9");
            if (!IOController.Player.UnlockedObjects.Contains("Jason2"))
                IOController.Player.UnlockedObjects.Add("Jason2");
            if (!IOController.Player.UnlockedObjects.Contains("Dove"))
                IOController.Player.UnlockedObjects.Add("Dove");
        }

        private void UnlockBuyMenuItems()
        {
            UnlockDefaultBuyMenuItems();

            // The order of the saved list decides the order in which icons are created;
            // ReorderUnlockedItems saves that list in grid reading order.
            foreach (string item in IOController.Player.UnlockedObjects)
                UnlockItem(item);

            // With false, every child not yet in the main grid is laid out on it.
            DeterminePosition(false);
        }

        private void SetPlayerBuyMenuPositions()
        {
            foreach (Transform child in BuyMenuScrollView)
            {
            }
        }

        /// <summary>
        /// Scans rows top to bottom and, within a row, columns left to right, and puts the icon in
        /// the first cell where its whole span is free. Wide icons are shifted right by half a cell
        /// per extra column, and rows go downward as negative y. If no cell fits, the method
        /// returns without moving or recording the icon.
        /// </summary>
        private void FindOpenPosition(Transform menuobject, GameObject[,] menuarray, bool[,] takenspotsarray)
        {
            Vector3 objectsize = menuobject.GetComponent<BoxCollider>().size;

            float gridxlength = objectsize.x / _CellSize;
            float gridylength = objectsize.y / _CellSize;

            for (int y = 0; y < menuarray.GetUpperBound(1) + 1; y++)
            {
                for (int x = 0; x < menuarray.GetUpperBound(0) + 1; x++)
                {
                    if (IsPositionFree(x, y, takenspotsarray))
                    {
                        // A single-cell icon needs only the cell already checked; a larger one
                        // needs its full rectangle.
                        if (gridxlength > 1 || gridylength > 1)
                        {
                            if (IsPositionFree(x, y, gridxlength, gridylength, takenspotsarray))
                            {
                                SetPositionUnavailable(x, y, gridxlength, gridylength, takenspotsarray);
                                menuarray[x, y] = menuobject.gameObject;

                                if (gridxlength > 1)
                                    menuobject.transform.localPosition = new Vector3(x * _CellSize + _CellSize / 2 * (gridxlength - 1), -y * _CellSize, 0);
                                else
                                    menuobject.transform.localPosition = new Vector3(x * _CellSize, -y * _CellSize, 0);
                                return;
                            }
                        }
                        else
                        {
                            menuobject.transform.localPosition = new Vector3(x * _CellSize, -y * _CellSize, 0);
                            SetPositionUnavailable(x, y, gridxlength, gridylength, takenspotsarray);
                            menuarray[x, y] = menuobject.gameObject;
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True when the cell lies within the grid's upper bounds and is not marked taken; negative
        /// indices are not checked here.
        /// </summary>
        private bool IsPositionFree(int positionx, int positiony, bool[,] takenspots)
        {
            if (positionx > takenspots.GetUpperBound(0))
                return false;

            if (positiony > takenspots.GetUpperBound(1))
                return false;

            if (takenspots[positionx, positiony])
                return false;
            else
                return true;
        }

        /// <summary>
        /// Checks each cell of a span starting at the given top-left cell; any cell past the right
        /// or bottom edge, or already taken, makes the result false. The loop bounds are floats, so
        /// a span of 1.2 tests two cells in that direction.
        /// </summary>
        private bool IsPositionFree(int positionx, int positiony, float objectx, float objecty, bool[,] takenspots)
        {
            for (int x = 0; x < objectx; x++)
            {
                if ((positionx + x) > takenspots.GetUpperBound(0))
                    return false;
                for (int y = 0; y < objecty; y++)
                {
                    if ((positiony + y) > takenspots.GetUpperBound(1))
                        return false;
                    if (!IsPositionFree((positionx + x), (positiony + y), takenspots))
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Clears the span's cells in _TakenSpots only, whichever grid the caller is working on.
        /// </summary>
        private void SetPositionAvailable(int startx, int starty, float objectxsize, float objectysize)
        {
            for (int x = 0; x < objectxsize; x++)
            {
                for (int y = 0; y < objectysize; y++)
                {
                    _TakenSpots[(startx + x), starty + y] = false;
                }
            }
        }

        /// <summary>
        /// Marks the span's cells taken in the given array; the span must fit inside the grid,
        /// because no index is checked here.
        /// </summary>
        private void SetPositionUnavailable(int startx, int starty, float objectxsize, float objectysize, bool[,] takenspots)
        {
            for (int x = 0; x < objectxsize; x++)
            {
                for (int y = 0; y < objectysize; y++)
                {
                    takenspots[(startx + x), starty + y] = true;
                }
            }
        }

        /// <summary>
        /// Finds an icon's top-left cell in the main grid by comparing names, so two icons with the
        /// same name match the first one in reading order. It returns (-1, -1) when no cell holds
        /// that name.
        /// </summary>
        private Vector2 FindGameObjectInArray(Transform targetgameobject)
        {
            for (int y = 0; y < _BuyMenuItems.GetUpperBound(1) + 1; y++)
            {
                for (int x = 0; x < _BuyMenuItems.GetUpperBound(0) + 1; x++)
                {
                    if (_BuyMenuItems[x, y] != null && targetgameobject.name == _BuyMenuItems[x, y].transform.name)
                        return new Vector2(x, y);
                }
            }
            Debug.Log(targetgameobject.name + "not found in array");
            return new Vector2(-1, -1);
        }

        /// <summary>
        /// Rewrites the player's unlocked list as the icon names in grid reading order and saves
        /// it, so the next Start creates the icons in that order.
        /// </summary>
        private void ReorderUnlockedItems()
        {
            IOController.Player.UnlockedObjects.Clear();

            for (int y = 0; y < _BuyMenuItems.GetUpperBound(1) + 1; y++)
            {
                for (int x = 0; x < _BuyMenuItems.GetUpperBound(0) + 1; x++)
                {
                    if (_BuyMenuItems[x, y] != null)
                        IOController.Player.UnlockedObjects.Add(_BuyMenuItems[x, y].name);
                }
            }
            IOController.SavePlayer();
        }

        /// <summary>
        /// Closes the gap CreateSpace opened: every icon in a row below _FreeRow moves up by the
        /// dragged icon's height in rows, both in the grids and on screen. Rows are walked
        /// downward, so each destination has already been emptied. Example: with a one-row icon and
        /// _FreeRow 2, icons at rows 3 to 49 move to rows 2 to 48, each 66 units higher.
        /// </summary>
        private void ShrinkSpace(Transform itemtransform)
        {
            Vector3 objectsize = itemtransform.GetComponent<BoxCollider>().size;
            float gridylength = objectsize.y / _CellSize;

            int rowstart = (int)_FreeRow;
            for (int y = rowstart + 1; y <= _BuyMenuItems.GetUpperBound(1); y++)
            {
                for (int x = 0; x <= _BuyMenuItems.GetUpperBound(0); x++)
                {
                    if (_BuyMenuItems[x, y] != null)
                    {
                        GameObject item = _BuyMenuItems[x, y];

                        _BuyMenuItems[x, y - (int)gridylength] = item;
                        _BuyMenuItems[x, y] = null;

                        Vector3 objectsize2 = item.GetComponent<BoxCollider>().size;
                        float gridxlength2 = objectsize2.x / _CellSize;
                        float gridylength2 = objectsize2.y / _CellSize;

                        SetPositionAvailable(x, y, gridxlength2, gridylength2);
                        SetPositionUnavailable(x, y - (int)gridylength, gridxlength2, gridylength2, _TakenSpots);
                        item.transform.localPosition = new Vector3(item.transform.localPosition.x, item.transform.localPosition.y + (_CellSize * gridylength), 0);
                    }
                }
            }
            _SpaceAlreadyCreated = false;
        }

        /// <summary>
        /// Puts every filtered icon back at the screen position of its main-grid cell and turns
        /// dragging back on. It then empties the filter list and the temporary grid; with no
        /// filtered icons it does nothing.
        /// </summary>
        private void ReturnFilteredItems()
        {
            if (_FilteredItemsList.Count > 0)
            {
                foreach (Transform filteredItem in _FilteredItemsList)
                {
                    Vector2 filteredItemGridPosition = FindGameObjectInArray(filteredItem);

                    Vector3 objectsize = filteredItem.GetComponent<BoxCollider>().size;
                    float gridxlength = objectsize.x / _CellSize;

                    Vector3 newPosition;

                    // Uses the same wide-icon offset as FindOpenPosition, so the icon returns
                    // exactly where the main layout had put it.
                    if (gridxlength > 1)
                        newPosition = new Vector3((filteredItemGridPosition.x * _CellSize) + (_CellSize / 2 * (gridxlength - 1)), -filteredItemGridPosition.y * _CellSize);
                    else
                        newPosition = new Vector3((filteredItemGridPosition.x * _CellSize), -filteredItemGridPosition.y * _CellSize);

                    filteredItem.transform.localPosition = newPosition;
                    filteredItem.GetComponent<UIDragDropItem>().enabled = true;
                }
                _FilteredItemsList.Clear();

                for (int y = 0; y < _TempBuyMenuItems.GetUpperBound(1) + 1; y++)
                {
                    for (int x = 0; x < _TempBuyMenuItems.GetUpperBound(0) + 1; x++)
                    {
                        _TempBuyMenuItems[x, y] = null;
                        _TempTakenSpots[x, y] = false;
                    }
                }
            }
        }

        /// <summary>
        /// Determine position of item upon generation
        /// </summary>
        public void DeterminePosition(bool filteredItems)
        {
            // A child counts as placed when any cell of the flattened main grid holds it, so
            // calling this again places only new icons.
            if (!filteredItems)
            {
                //Place each item not yet on the grid in a position
                foreach (Transform child in BuyMenuScrollView)
                    if (!_BuyMenuItems.Cast<GameObject>().Contains(child.gameObject))
                        FindOpenPosition(child, _BuyMenuItems, _TakenSpots);
            }
            else
            {
                // After ReturnFilteredItems the temporary grid is empty, so the matching icons
                // fill it from the top-left with no gaps.
                foreach (Transform child in _FilteredItemsList)
                    FindOpenPosition(child, _TempBuyMenuItems, _TempTakenSpots);
            }
        }

        /// <summary>
        /// Snap item to right place when let go
        /// </summary>
        public void OnDropSnap(Transform itemTransform)
        {
            // The drop point is turned into a cell. Subtracting half the icon's width and adding
            // half a cell undoes the wide-icon offset, an eighth of a cell is taken off y before
            // rounding, and Abs turns the negative y into a row index.
            Vector3 objectsize = itemTransform.GetComponent<BoxCollider>().size;
            float gridxlength = (objectsize.x / _CellSize);
            float gridylength = objectsize.y / _CellSize;

            Vector2 transformGridPosition = FindGameObjectInArray(itemTransform);

            Vector3 newPosition = itemTransform.localPosition;
            newPosition.x += -(objectsize.x / 2) + (_CellSize / 2);
            newPosition.y -= _CellSize / 8;
            // Example: a one-column icon dropped at (100, -140) gives x 100 and y -148.25. That
            // makes column round(1.52) = 2 and row |round(-2.25)| = 2, so the icon snaps to (132,
            // -132).
            float gridx = Mathf.Abs(Mathf.Round(newPosition.x / _CellSize));
            float gridy = Mathf.Abs(Mathf.Round(newPosition.y / _CellSize));
            Vector3 finalSnapPosition = Vector3.zero;
            finalSnapPosition.x = (gridx * _CellSize) + (_CellSize / 2 * (gridxlength - 1));
            finalSnapPosition.y = gridy * _CellSize;

            // The icon's old cells are freed before the test, so it may be dropped onto cells that
            // overlap its own earlier span.
            SetPositionAvailable((int)transformGridPosition.x, (int)transformGridPosition.y, gridxlength, gridylength);
            _BuyMenuItems[(int)transformGridPosition.x, (int)transformGridPosition.y] = null;

            // On success the new grid order is saved at once; a gap that CreateSpace opened
            // earlier is not closed here, only the flag is cleared.
            if (IsPositionFree((int)gridx, (int)gridy, gridxlength, gridylength, _TakenSpots))
            {
                SetPositionUnavailable((int)gridx, (int)gridy, gridxlength, gridylength, _TakenSpots);
                _BuyMenuItems[(int)gridx, (int)gridy] = itemTransform.gameObject;
                ReorderUnlockedItems();

                itemTransform.localPosition = new Vector3(finalSnapPosition.x, -finalSnapPosition.y, 0);
                if (_SpaceAlreadyCreated)
                    _SpaceAlreadyCreated = false;
            }
            else
            {
                // On failure the icon takes back its old cells and screen position, and any open
                // gap is closed.
                Debug.Log("Dropped position " + gridx + "," + gridy + " is not available");
                SetPositionUnavailable((int)transformGridPosition.x, (int)transformGridPosition.y, gridxlength, gridylength, _TakenSpots);
                _BuyMenuItems[(int)transformGridPosition.x, (int)transformGridPosition.y] = itemTransform.gameObject;
                itemTransform.localPosition = new Vector3((transformGridPosition.x * _CellSize) + (_CellSize / 2 * (gridxlength - 1)), -transformGridPosition.y * _CellSize, 0);
                if (_SpaceAlreadyCreated)
                    ShrinkSpace(itemTransform);
            }
        }

        /// <summary>
        /// Adds the trimmed name to the player's list if it is absent, and creates an icon only
        /// when the scroll view has no child of that name. The data comes from the text asset at
        /// the Resources path XML/ plus the name. A missing asset is logged, but the later steps
        /// still run, and PopulateBuyItem returns at once for a null asset.
        /// </summary>
        public void UnlockItem(string unlockItem)
        {
            if (!IOController.Player.UnlockedObjects.Contains(unlockItem.Trim()))
                IOController.Player.UnlockedObjects.Add(unlockItem.Trim());
            // A name already in the catalogue keeps its one icon.
            if (BuyMenuScrollView.Find(unlockItem) != null)
                return;

            // The new icon starts unparented at this controller's position; PopulateBuyItem later
            // moves it under the scroll view.
            GameObject unlockedItem = Instantiate(BuyMenuItemPrefab, transform.position, Quaternion.identity);
            TextAsset xml = Resources.Load<TextAsset>("XML/" + unlockItem);

            if (xml == null)
                Debug.LogError("Error reading XML of SpaceObjectType: " + unlockItem);
            SpaceObject _SpaceObject = UtilityMethods.ReadFromXML(xml);

            // This name is what FindGameObjectInArray, ReorderUnlockedItems and the Find check
            // above match on.
            unlockedItem.name = unlockItem;
            unlockedItem.GetComponent<BuyMenuItemController>().SpaceObject = _SpaceObject;

            unlockedItem.GetComponent<BuyMenuItemController>().PopulateBuyItem((int)_CellSize, xml);
        }
        /// <summary>
        /// Create space for the item being dragged
        /// </summary>
        public void CreateSpace(Transform itemTransform, Transform hoveredOverItem)
        {
            // Only one gap is open at a time, so an earlier gap is closed before a new one is
            // opened.
            if (_SpaceAlreadyCreated)
                ShrinkSpace(itemTransform);

            Vector3 objectsize = itemTransform.GetComponent<BoxCollider>().size;
            float gridylength = objectsize.y / _CellSize;

            // The hovered icon's row is found the same way OnDropSnap finds a drop row.
            Vector3 hoveredOverPosition = hoveredOverItem.transform.localPosition;
            hoveredOverPosition.x += -1 * (objectsize.x / 2) + (_CellSize / 2);
            hoveredOverPosition.y -= _CellSize / 8;
            float gridy = Mathf.Abs(Mathf.Round(hoveredOverPosition.y / _CellSize));

            // Walks rows from the bottom up to the hovered row and pushes each icon down by the
            // dragged icon's height in rows, so every destination is emptied before it is filled.
            for (int y = _BuyMenuItems.GetUpperBound(1); y >= gridy; y--)
            {
                for (int x = 0; x <= _BuyMenuItems.GetUpperBound(0); x++)
                {
                    if (_BuyMenuItems[x, y] != null)
                    {
                        GameObject item = _BuyMenuItems[x, y];

                        Vector3 objectsize2 = item.GetComponent<BoxCollider>().size;
                        float gridxlength2 = objectsize2.x / _CellSize;
                        float gridylength2 = objectsize2.y / _CellSize;

                        // An icon whose bottom would reach the last row ends the pass without
                        // setting the flag or _FreeRow, and icons already moved in this pass stay
                        // where they are. With 50 rows, a one-row icon at row 48 ends it, since 48
                        // + 1 ≥ 49.
                        if ((y + gridylength2) >= _BuyMenuItems.GetUpperBound(1))
                            return;

                        _BuyMenuItems[x, y + (int)gridylength] = item;
                        _BuyMenuItems[x, y] = null;

                        SetPositionAvailable(x, y, gridxlength2, gridylength2);
                        SetPositionUnavailable(x, y + (int)gridylength, gridxlength2, gridylength2, _TakenSpots);
                        item.transform.localPosition = new Vector3(item.transform.localPosition.x, item.transform.localPosition.y - (_CellSize * gridylength), 0);
                    }
                }
            }

            // Recorded so that ShrinkSpace knows which rows to pull back up.
            _SpaceAlreadyCreated = true;
            _FreeRow = gridy;
        }

        /// <summary>
        /// Apply filter when button is pressed
        /// </summary>
        public void ApplyFilter(Transform filterButton)
        {
            // Icons from the previous filter go back to their main-grid cells first, so each
            // filter starts from the full layout.
            ReturnFilteredItems();

            if (filterButton.name.Contains("All"))
            {
                FilterAll.transform.localPosition = new Vector3(137, 335);
                //Display all items

                foreach (Transform child in BuyMenuScrollView)
                    child.gameObject.SetActive(true);
            }
            else
            {
                FilterAll.transform.localPosition = filterButton.localPosition;

                foreach (Transform child in BuyMenuScrollView)
                {
                    // Every icon is hidden and then shown again only when its SpaceObject's
                    // InventoryType name contains the pressed button's name, so each button name
                    // must match part of those type names.
                    child.gameObject.SetActive(false);

                    SpaceObject spaceObject = child.GetComponent<BuyMenuItemController>().SpaceObject;
                    if (spaceObject.InventoryType.ToString().Contains(filterButton.name))
                    {
                        child.gameObject.SetActive(true);
                        _FilteredItemsList.Add(child);
                        // Dragging stays off until ReturnFilteredItems, because the shown
                        // positions come from the temporary grid and not from the main grid that
                        // OnDropSnap edits.
                        child.GetComponent<UIDragDropItem>().enabled = false;
                    }
                }
            }
            // After All the filter list is empty, so this call places nothing.
            DeterminePosition(true);
        }
    }
}
