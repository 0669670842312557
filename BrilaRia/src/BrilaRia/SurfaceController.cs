/*
 * Handles mouse selection and movement orders for objects on a planet surface, and grows the lunar
 * terrain grid as this object moves. A click selects an object only when the same
 * SpaceObjectComponent owner is under the cursor on both press and release. The selected object
 * becomes the camera target and decides which menu opens. On release, if an object is selected and
 * the cursor has not moved since a press on a tile, the hit point goes to that object's mover and
 * a cyan marker is shown there. In the LunarSurface scene, Start loads nine terrain prefabs and
 * ExtendTerrain adds rows or columns of random pieces when this object passes the grid edge.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandardAssets.Vehicles.Car;

namespace BrilaRia
{
    public class SurfaceController : MonoBehaviour
    {
        private CameraController _CameraController;
        private GameObject _DestinationIndicator;
        private GameObject _CurrentGameObject;
        private Vector3 ExplorerPos;
        /// <summary>
        /// Set on mouse press and compared on release. It is not cleared when a press hits nothing
        /// selectable, so it keeps its last value.
        /// </summary>
        private GameObject _ClickedDownObject;
        /// <summary>
        /// Recorded only when a press lands on an object whose name contains "tile". Release
        /// compares against it to tell a click from a drag.
        /// </summary>
        private Vector3 _PriorScreenPosition;
        /// <summary>
        /// Filled once in Awake, so SpaceObjectComponents created later are not in this array.
        /// </summary>
        public SpaceObjectComponent[] SpaceObjects;
        /// <summary>
        /// Slots 0 to 8 hold prefabs LunarSurface1 to LunarSurface9. They stay null outside the
        /// LunarSurface scene.
        /// </summary>
        private GameObject[] _LunarPieces = new GameObject[9];
        /// <summary>
        /// Inclusive grid-index bounds of the placed terrain, starting at -1..1 on both axes, a 3×3
        /// block. The "Y" bounds map to the world z axis.
        /// </summary>
        private int _TerrainXMax = 1;
        private int _TerrainXMin = -1;
        private int _TerrainYMax = 1;
        private int _TerrainYMin = -1;
        /// <summary>
        /// Width of one terrain piece in world units. Grid index i sits at i * 600.
        /// </summary>
        private float _TerrainPieceSize = 600;

        private void Awake()
        {
            _CameraController = Camera.main.GetComponent<CameraController>();
            SpaceObjects = FindObjectsOfType<SpaceObjectComponent>();

            _DestinationIndicator = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            // The collider is turned off so the click raycasts in Update never hit the marker
            // itself.
            _DestinationIndicator.GetComponent<Collider>().enabled = false;
            _DestinationIndicator.transform.localScale = new Vector3(.2f, .2f, .2f);
            _DestinationIndicator.GetComponent<Renderer>().material.color = Color.cyan;
            _DestinationIndicator.SetActive(false);
        }
        
        void Start()
        {
            // Only the lunar scene loads terrain prefabs. ExtendTerrain is reached only in that
            // same scene, so other scenes never read the empty array.
            if (SceneManager.GetActiveScene().name.Equals("LunarSurface"))
            {
                for (int i = 1; i <= 9; i++)
                {
                    _LunarPieces[i-1] = Resources.Load("LunarSurface/LunarSurface" + i) as GameObject;
                }

            }
        }

        // Update is called once per frame
        void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {
                // Clicks over a UI menu are ignored so they neither select nor move scene objects.
                if (!_CameraController.InsideUIMenu())
                {
                    Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                    RaycastHit hit;

                    if (Physics.Raycast(ray, out hit))
                    {
                        SpaceObjectComponent spaceObject = hit.collider.gameObject.GetComponent<SpaceObjectComponent>();
                        if (spaceObject)
                        {
                            _ClickedDownObject = spaceObject.gameObject;
                        }
                        else
                        {
                            // Clicks on a child collider, such as a vehicle part, resolve to the
                            // parent that carries the SpaceObjectComponent.
                            SpaceObjectComponent spaceObject2 = hit.collider.gameObject.GetComponentInParent<SpaceObjectComponent>();
                            if (spaceObject2)
                            {
                                _ClickedDownObject = spaceObject2.gameObject;
                            }
                        }

                        if (hit.collider.gameObject.name.Contains("tile"))
                        {
                            _PriorScreenPosition = Input.mousePosition;
                        }
                    }
                }
            }
            if (Input.GetMouseButtonUp(0))
            {
                if (!_CameraController.InsideUIMenu())
                {
                    Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

                    // Order does not matter here, because each hit is only tested for equality
                    // with the pressed object.
                    RaycastHit[] hits = Physics.RaycastAll(ray, Mathf.Infinity); //hits are in no particular order
                    foreach (RaycastHit hit in hits)
                    {
                        SpaceObjectComponent spaceObject = hit.collider.gameObject.GetComponent<SpaceObjectComponent>();
                        if (spaceObject == null)
                        {
                            spaceObject = hit.collider.gameObject.GetComponentInParent<SpaceObjectComponent>();
                        }

                        if (spaceObject != null)
                        {
                            if (spaceObject.gameObject == _ClickedDownObject)
                            {
                                SetCurrentGameObject(spaceObject.gameObject);
                            }
                        }
                    }

                    RaycastHit hit2;
                    // A single Raycast returns the nearest hit, which becomes the destination
                    // point.
                    if (Physics.Raycast(ray, out hit2, Mathf.Infinity) && _CurrentGameObject != null)
                    {
                        
                        // Exact equality means any pixel of cursor movement between press and
                        // release (a drag) suppresses the move order.
                        if (_PriorScreenPosition == Input.mousePosition)
                        {
                            SetDestinationIndicator(hit2.point);
                            // Only the first matching mover gets the target, checked in this
                            // order: Hopper, Hopper_Spring, Rover, then an AstronautController on
                            // a child.
                            if (_CurrentGameObject.GetComponent<Hopper>())
                            {
                                _CurrentGameObject.GetComponent<Hopper>().SetTarget(hit2.point);
                            }
                            else if (_CurrentGameObject.GetComponent<Hopper_Spring>())
                            {
                                _CurrentGameObject.GetComponent<Hopper_Spring>().SetTarget(hit2.point);
                            }
                            else if (_CurrentGameObject.GetComponent<Rover>())
                            {
                                _CurrentGameObject.GetComponent<Rover>().SetTarget(hit2.point);
                            }
                            else if (_CurrentGameObject.GetComponentInChildren<AstronautController>())
                            {
                                _CurrentGameObject.GetComponentInChildren<AstronautController>().SetTarget(hit2.point);
                            }
                        }
                    }
                }
            }

            if(SceneManager.GetActiveScene().name == "LunarSurface")
            {
                // This is true whenever this object is away from the origin, so ExtendTerrain runs
                // almost every frame and decides for itself whether to add pieces.
                if (Vector3.Distance(transform.position, Vector3.zero) / _TerrainPieceSize > 0)
                {
                    ExtendTerrain();
                }
            }
        }

        /// <summary>
        /// Does nothing while MenuController.InLaunchScene is set. Otherwise it retargets the
        /// camera and opens the menu that matches the object's components.
        /// </summary>
        private void SetCurrentGameObject(GameObject newGameObject)
        {
            if (!MenuController.InLaunchScene)
            {
                _CurrentGameObject = newGameObject;
                _CameraController.SetTarget(_CurrentGameObject.transform, false);

                if (_CurrentGameObject.GetComponent<ConstructionController>())
                {
                    MenuController.ConstructionMenu.GetComponent<ConstructionMenuController>().Activate();
                }
                else if (_CurrentGameObject.GetComponentInChildren<AstronautController>())
                {
                    MenuController.AstronautMenu.GetComponent<AstronautMenuController>().Activate();
                }
                else if (_CurrentGameObject.GetComponent<CarController>())
                {
                    MenuController.CarMenuController.Activate();
                }
                else if(!_CurrentGameObject.name.Contains("Crane"))
                {
                    MenuController.Instance.CloseMenu(MenuController.AstronautMenu);
                    MenuController.Instance.CloseMenu(MenuController.ConstructionMenu);
                    MenuController.Instance.CloseMenu(MenuController.CraneMenu);
                    MenuController.Instance.CloseMenu(MenuController.CarMenu);
                }

                Debug.Log(_CurrentGameObject.transform.name + " selected");
            }
        }


        /// <summary>
        /// The marker stays visible at the latest destination. Nothing in this class hides it again
        /// after the first order.
        /// </summary>
        private void SetDestinationIndicator(Vector3 pPoint)
        {
            _DestinationIndicator.SetActive(true);
            _DestinationIndicator.transform.position = pPoint;
        }

        void OnGUI()
        {
            GUILayout.BeginArea(new Rect(20, 80, Screen.width / 4 - 20, Screen.height - 40));

            foreach (SpaceObjectComponent spaceObject in SpaceObjects)
            {
            }

            GUILayout.EndArea();
        }

        //Once we cross the boundary, extend the terrain based on our current edges
        private void ExtendTerrain()
        {
            //X-Coordinates
            float xCenter = Mathf.Sign(transform.position.x) > 0 ? transform.position.x + (_TerrainPieceSize / 2) : transform.position.x - (_TerrainPieceSize / 2);
            // The position is pushed half a piece away from zero, then rounded to a grid index.
            // Example: x = 1000 gives 1300 / 600 ≈ 2.17, which rounds to 2. That is above XMax 1,
            // so XMax becomes 2 and three pieces are placed at x = 1200 for y = -1..1. With x =
            // 500 you get 800 / 600 ≈ 1.33, which rounds to 1, inside the bounds, so nothing is
            // added.
            float currentX = Mathf.Round(xCenter / _TerrainPieceSize);
            //Only extend terrain if we are past the boundary
            if (currentX < _TerrainXMin || currentX > _TerrainXMax)
            {
                bool isPositive = Mathf.Sign(currentX) > 0 ? true : false;
                if (isPositive)
                {
                    // Each call moves a bound by only one step.
                    _TerrainXMax++;
                }
                else
                {
                    _TerrainXMin--;
                }
                //On X extension, add pieces on whole Y
                for (int y = _TerrainYMin; y <= _TerrainYMax; y++)
                {
                    // Random.Range with int arguments excludes the upper value, so the index is
                    // always 0 to 8, matching the nine loaded prefabs.
                    int rand = Random.Range(0, 9);

                    // Pieces are parented to the root of the Terrain-tagged object, so
                    // localPosition is relative to that root.
                    GameObject piece = Instantiate(_LunarPieces[rand], GameObject.FindGameObjectWithTag("Terrain").transform.root);
                    piece.transform.localPosition = new Vector3(currentX * _TerrainPieceSize, 0, y * _TerrainPieceSize);
                }
            }

            //Y-Coordinates
            float zCenter = Mathf.Sign(transform.position.z) > 0 ? transform.position.z + (_TerrainPieceSize / 2) : transform.position.z - (_TerrainPieceSize / 2);
            float currentY = Mathf.Round(zCenter / _TerrainPieceSize);
            //Only extend terrain if we are past the boundary
            if (currentY < _TerrainYMin || currentY > _TerrainYMax)
            {
                bool isPositive = Mathf.Sign(currentY) > 0 ? true : false;
                if (isPositive)
                {
                    _TerrainYMax++;
                }
                else
                {
                    _TerrainYMin--;
                }
                //On Y extension, add pieces on whole X
                for (int x = _TerrainXMin; x <= _TerrainXMax; x++)
                {
                    // This loop spans the X bounds as already updated above. When both axes extend
                    // in one call, this loop places the corner piece.
                    int rand = Random.Range(0, 9);

                    GameObject piece = Instantiate(_LunarPieces[rand], GameObject.FindGameObjectWithTag("Terrain").transform.root);
                    piece.transform.localPosition = new Vector3(x * _TerrainPieceSize, 0, currentY * _TerrainPieceSize);
                }
            }
        }
        /// <summary>
        /// Casts along the object's local down direction against the planet layers. If nothing is
        /// hit, it raises the start point and tries again. It returns that start position, not the
        /// ground hit point.
        /// </summary>
        public static Vector3 SpawnOnGround(GameObject thegameobject)
        {
            Vector3 newpos = thegameobject.transform.position;
            Vector3 down = thegameobject.transform.TransformDirection(Vector3.down);
            RaycastHit hit;
            // A bit mask that combines the ten named planet layers, so the ray ignores everything
            // else.
            LayerMask mask =  1 << LayerMask.NameToLayer("Mercury")
                            | 1 << LayerMask.NameToLayer("Earth")
                            | 1 << LayerMask.NameToLayer("Venus")
                            | 1 << LayerMask.NameToLayer("Mars")
                            | 1 << LayerMask.NameToLayer("Jupiter")
                            | 1 << LayerMask.NameToLayer("Saturn")
                            | 1 << LayerMask.NameToLayer("Uranus")
                            | 1 << LayerMask.NameToLayer("Neptune")
                            | 1 << LayerMask.NameToLayer("Ceres")
                            | 1 << LayerMask.NameToLayer("Luna");
            Ray newRay = new Ray(newpos, down);
            float Raylength = 1f;
            // Each miss raises y by a growing step: first 1, then 2, then 3, and so on. After 100
            // misses the total rise is 1 + … + 100 = 5050 units; the error is logged and that
            // raised position is returned anyway. If the first cast hits, the position comes back
            // unchanged.
            while (!(Physics.Raycast(newRay, out hit, Mathf.Infinity, mask)))
            {
                newpos.y += Raylength++;
                newRay = new Ray(newpos, down);
                if (Raylength > 100)
                {
                    Debug.LogError("No Ground found for" + thegameobject.name);
                    break;
                }
                
            }
            return newpos;
        }
    }
}
