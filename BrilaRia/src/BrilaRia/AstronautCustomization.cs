/*
 * Drives an astronaut customization screen: it edits the colors, variants and sizes of the parts
 * of a model and saves the result as an AstronautProperties record. Start looks up the UI widgets
 * by hierarchy path, binds buttons and sliders to this component's methods by name, and builds one
 * array of variant objects per body category. A category button calls SetItem, which sets
 * _CurrentCategory and _ActiveItem, moves hand or shoe objects between containers, and then calls
 * PopulateCustomMenu to load the sliders and swap panels. The color sliders and the arrow buttons
 * then edit _ActiveItem through UpdateColors and SetModel. Every handler depends on the lookups
 * done in Start, so Start must run first.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace BrilaRia
{
    public class AstronautCustomization : MonoBehaviour
    {
        /// <summary>
        /// Widgets found in Start. _CurrentColor holds the last color built from the three sliders.
        /// _ActiveItem is the object that color and size edits go to.
        /// </summary>
        private UISprite _ColorPreview;
        private UISlider _RedSlider, _GreenSlider, _BlueSlider, _SizeSlider;
        private Color _CurrentColor;
        private GameObject _ActiveItem;

        /// <summary>
        /// Assigned in the inspector. It is the root that every Find path into the part hierarchy
        /// starts from, both in Start and in SaveAstronaut.
        /// </summary>
        [SerializeField]
        private GameObject _Astronaut;

        /// <summary>
        /// Field of arrays containing all the different parts to change.
        /// Facilitates swapping between parts.
        /// </summary>
        private GameObject[] _Helmets;
        /// <summary>
        /// Each index marks the visible variant in the array above it. It starts at 0, and SetModel
        /// keeps it between 0 and Length - 1 by wrapping around.
        /// </summary>
        private int _HelmetsIndex;
        private GameObject[] _HelmetAccessories;
        private int _HelmetAccessoriesIndex;
        private GameObject[] _Torsos;
        private int _TorsosIndex;
        private GameObject[] _Backpacks;
        private int _BackpacksIndex;
        private GameObject[] _Arms;
        private int _ArmsIndex;
        private GameObject[] _Gloves;
        private int _GlovesIndex;
        private GameObject[] _Legs;
        private int _LegsIndex;
        private GameObject[] _Shoes;
        private int _ShoesIndex;
        
        /// <summary>
        /// Stays null until the first SetItem call. While it is null, UpdateColors changes only the
        /// preview swatch and SwitchModel falls through to its default case.
        /// </summary>
        private string _CurrentCategory;

        /// <summary>
        /// Find and store all the activatable UI aspects.
        /// Structure ensures consistency across installation.
        /// </summary>
        private void Start()
        {
            // Transform.Find returns null when a path is missing, so a renamed UI object makes the
            // GetComponent call throw here.
            _ColorPreview = transform.Find("PersistentCustomMenu/ColorPicker/ColorPreview").GetComponent<UISprite>();
            _RedSlider = transform.Find("PersistentCustomMenu/ColorPicker/RedSlider").GetComponent<UISlider>();
            _GreenSlider = transform.Find("PersistentCustomMenu/ColorPicker/GreenSlider").GetComponent<UISlider>();
            _BlueSlider = transform.Find("PersistentCustomMenu/ColorPicker/BlueSlider").GetComponent<UISlider>();
            _SizeSlider = transform.Find("PersistentCustomMenu/SizeSlider").GetComponent<UISlider>();
            // The handler is bound by its method name string, so renaming UpdateColors means
            // updating these three strings too.
            _RedSlider.onChange.Add(new EventDelegate(this, "UpdateColors"));
            _GreenSlider.onChange.Add(new EventDelegate(this, "UpdateColors"));
            _BlueSlider.onChange.Add(new EventDelegate(this, "UpdateColors"));
            transform.Find("SelectMenu/PlayerName").GetComponent<UILabel>().text = IOController.Player.Id;
            // Each button passes its own Transform as the argument. SetItem switches on that
            // transform's name, so the button object names must match its case labels exactly.
            transform.Find("SelectMenu/Buttons/HelmetButton").GetComponent<UIEventTrigger>().Add("onClick", this, "SetItem", transform.Find("SelectMenu/Buttons/HelmetButton"));
            transform.Find("SelectMenu/Buttons/TorsoButton").GetComponent<UIEventTrigger>().Add("onClick", this, "SetItem", transform.Find("SelectMenu/Buttons/TorsoButton"));
            transform.Find("SelectMenu/Buttons/BackpackButton").GetComponent<UIEventTrigger>().Add("onClick", this, "SetItem", transform.Find("SelectMenu/Buttons/BackpackButton"));
            transform.Find("SelectMenu/Buttons/ArmsButton").GetComponent<UIEventTrigger>().Add("onClick", this, "SetItem", transform.Find("SelectMenu/Buttons/ArmsButton"));
            transform.Find("SelectMenu/Buttons/GlovesButton").GetComponent<UIEventTrigger>().Add("onClick", this, "SetItem", transform.Find("SelectMenu/Buttons/GlovesButton"));
            transform.Find("SelectMenu/Buttons/LegsButton").GetComponent<UIEventTrigger>().Add("onClick", this, "SetItem", transform.Find("SelectMenu/Buttons/LegsButton"));
            transform.Find("SelectMenu/Buttons/ShoesButton").GetComponent<UIEventTrigger>().Add("onClick", this, "SetItem", transform.Find("SelectMenu/Buttons/ShoesButton"));
            transform.Find("SelectMenu/Buttons/HelmetAccessoriesButton").GetComponent<UIEventTrigger>().Add("onClick", this, "SetItem", transform.Find("SelectMenu/Buttons/HelmetAccessoriesButton"));
            transform.Find("PersistentCustomMenu/BackButton").GetComponent<UIEventTrigger>().Add("onClick", this, "ReturnToSelectMenu");
            transform.Find("SelectMenu/ContinueButton").GetComponent<UIEventTrigger>().Add("onClick", this, "SaveAstronaut");
            // Both arrows share one handler. SwitchModel tells them apart only by whether the
            // passed transform's name contains "Left".
            transform.Find("PersistentCustomMenu/PartModel/RightArrow").GetComponent<UIEventTrigger>().Add("onClick", this, "SwitchModel", transform.Find("PersistentCustomMenu/PartModel/RightArrow"));
            transform.Find("PersistentCustomMenu/PartModel/LeftArrow").GetComponent<UIEventTrigger>().Add("onClick", this, "SwitchModel", transform.Find("PersistentCustomMenu/PartModel/LeftArrow"));
            // Until a category is chosen, the whole astronaut is the active item, so UpdateSize
            // scales the full body.
            _ActiveItem = _Astronaut;

            // The helmet order here must match HelmetTypeEnum and the index switch in
            // SaveAstronaut: 0 Default, 1 AlanShepard, 2 MKIII001. Every other category has a
            // single variant, so its arrows hide and show the same object.
            _Helmets = new GameObject[] { _Astronaut.transform.Find("Helmet/Default").gameObject, _Astronaut.transform.Find("Helmet/AlanShepard").gameObject, _Astronaut.transform.Find("Helmet/MKIII001").gameObject };
            _Backpacks = new GameObject[] { _Astronaut.transform.Find("Backpack/Default").gameObject };
            _Torsos = new GameObject[] { _Astronaut.transform.Find("Torso/Default").gameObject };
            _Arms = new GameObject[] { _Astronaut.transform.Find("Arms/Default").gameObject };
            _Gloves = new GameObject[] { _Astronaut.transform.Find("Gloves/Default").gameObject };
            _Legs = new GameObject[] { _Astronaut.transform.Find("Legs/Default").gameObject };
            _Shoes = new GameObject[] { _Astronaut.transform.Find("Shoes/Default").gameObject };
            _HelmetAccessories = new GameObject[] { _Astronaut.transform.Find("Helmet/HelmetAccessories/Default").gameObject };
        }

        /// <summary>
        /// Gets the RGB color from provided gameObject and returns it as an array.
        /// </summary>
        /// <param name="bodyPart">
        /// Object whose color will be gathered.
        /// </param>
        /// <returns></returns>
        public float[] GetColor(GameObject bodyPart)
        {
            // Uses the renderer on the object itself if there is one, otherwise the first
            // MeshRenderer found among its children. If neither exists, this throws.
            Color c = bodyPart.GetComponent<MeshRenderer>()? bodyPart.GetComponent<MeshRenderer>().material.color : bodyPart.GetComponentInChildren<MeshRenderer>().material.color;
            // Alpha is dropped, so the result is always three floats in r, g, b order, matching
            // the float[3] fields of AstronautProperties.
            float[] result = new float[] { c.r, c.g, c.b };
            return result;
        }
        
        /// <summary>
        /// Sets the active item to toggle customization properties on
        /// </summary>
        /// <param name="categorytoset"></param>
        public void SetItem(Transform categorytoset)
        {
            // Names that match no case leave the state unchanged. The bool passed to
            // PopulateCustomMenu shows the size slider for Helmet, Backpack, Arms and Legs only.
            switch (categorytoset.name)
            {
                case "HelmetButton":
                    _CurrentCategory = "Helmet";
                    _ActiveItem = _Helmets[_HelmetsIndex];
                    PopulateCustomMenu(true);
                    break;
                case "TorsoButton":
                    _CurrentCategory = "Torso";
                    _ActiveItem = _Torsos[_TorsosIndex];
                    PopulateCustomMenu(false);
                    break;
                case "BackpackButton":
                    _CurrentCategory = "Backpack";
                    _ActiveItem = _Backpacks[_BackpacksIndex];
                    PopulateCustomMenu(true);
                    break;
                case "ArmsButton":
                    _CurrentCategory = "Arms";
                    // The hands belong to the gloves object while gloves are edited, and to the
                    // arm's hand parents otherwise. That way, scaling the arm's children in
                    // UpdateSize carries the hands along. Two children is taken to mean the hands
                    // are still under the gloves. This branch expects exactly one child named with
                    // "Left" and one with "Right"; otherwise the null temp transform throws.
                    if (_Gloves[_GlovesIndex].transform.childCount == 2)
                    {
                        Transform tempLeftHand = null;
                        Transform tempRightHand = null;
                        foreach (Transform gloveHand in _Gloves[_GlovesIndex].transform)
                        {
                            if (gloveHand.name.Contains("Left"))
                            {
                                tempLeftHand = gloveHand;
                            }
                            else if (gloveHand.name.Contains("Right"))
                            {
                                tempRightHand = gloveHand;
                            }
                        }
                        tempLeftHand.parent = _Arms[_ArmsIndex].transform.Find("LeftArmParent/LeftHandParent");
                        tempRightHand.parent = _Arms[_ArmsIndex].transform.Find("RightArmParent/RightHandParent");
                    }
                    // The hands stay in the arm hierarchy from here on, which is why UpdateColors
                    // skips renderers named "Hand" when the category is Arms.
                    _ActiveItem = _Arms[_ArmsIndex];
                    PopulateCustomMenu(true);
                    break;
                case "GlovesButton":
                    _CurrentCategory = "Gloves";
                    // Fewer than two children means the hands currently sit on the arm. Each hand
                    // is taken as child 0 of its hand parent and moved back, so that recoloring
                    // the gloves reaches them.
                    if (_Gloves[_GlovesIndex].transform.childCount < 2)
                    {
                        Transform tempLeftHand = _Arms[_ArmsIndex].transform.Find("LeftArmParent/LeftHandParent").GetChild(0);
                        Transform tempRightHand = _Arms[_ArmsIndex].transform.Find("RightArmParent/RightHandParent").GetChild(0);
                        tempLeftHand.parent = _Gloves[_GlovesIndex].transform;
                        tempRightHand.parent = _Gloves[_GlovesIndex].transform;
                    }
                    _ActiveItem = _Gloves[_GlovesIndex];
                    PopulateCustomMenu(false);
                    break;
                case "LegsButton":
                    _CurrentCategory = "Legs";
                    // Same hand-off as for the arms, but for shoes. The foot parents are siblings
                    // of the legs variant under its parent, and UpdateSize scales that parent for
                    // Legs, so the moved shoes scale with the legs.
                    if (_Shoes[_ShoesIndex].transform.childCount == 2)
                    {
                        Transform tempLeftShoe = null;
                        Transform tempRightShoe = null;
                        foreach (Transform shoe in _Shoes[_ShoesIndex].transform)
                        {
                            if (shoe.name.Contains("Left"))
                            {
                                tempLeftShoe = shoe;
                            }
                            else if (shoe.name.Contains("Right"))
                            {
                                tempRightShoe = shoe;
                            }
                        }
                        tempLeftShoe.parent = _Legs[_LegsIndex].transform.parent.Find("LeftFootParent");
                        tempRightShoe.parent = _Legs[_LegsIndex].transform.parent.Find("RightFootParent");
                    }
                    _ActiveItem = _Legs[_LegsIndex];
                    PopulateCustomMenu(true);
                    break;
                case "ShoesButton":
                    _CurrentCategory = "Shoes";
                    // Moves both shoes back under the shoes variant by taking child 0 of each foot
                    // parent. It expects those parents to hold the shoe as their first child.
                    if (_Shoes[_ShoesIndex].transform.childCount < 2)
                    { 
                        Transform tempLeftShoe = _Legs[_LegsIndex].transform.parent.Find("LeftFootParent").GetChild(0); 
                        Transform tempRightShoe = _Legs[_LegsIndex].transform.parent.Find("RightFootParent").GetChild(0); 
                        tempLeftShoe.parent = _Shoes[_ShoesIndex].transform; 
                        tempRightShoe.parent = _Shoes[_ShoesIndex].transform; 
                    }
                    _ActiveItem = _Shoes[_ShoesIndex];
                    PopulateCustomMenu(false);
                    break;
                case "HelmetAccessoriesButton":
                    _CurrentCategory = "HelmetAccessories";
                    _ActiveItem = _HelmetAccessories[_HelmetAccessoriesIndex];
                    PopulateCustomMenu(false);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Adjust UI to item category that has been selected in the customize menu.
        /// </summary>
        /// <param name="needsize">
        /// Toggle sizing ability.
        /// </param>
        public void PopulateCustomMenu(bool needsize)
        {
            transform.Find("PersistentCustomMenu/SizeSlider").gameObject.SetActive(needsize);
            // Same renderer fallback as GetColor. The sliders start at the part's current material
            // color, so opening a category does not change its color.
            Color col = !_ActiveItem.GetComponent<MeshRenderer>() ? col = _ActiveItem.GetComponentInChildren<MeshRenderer>().material.color : col = _ActiveItem.GetComponent<MeshRenderer>().material.color;
            _RedSlider.value = col.r;
            _GreenSlider.value = col.g;
            _BlueSlider.value = col.b;
            // This is the inverse of the +0.5 offset in UpdateSize. For example, a local z scale
            // of 1.0 puts the slider at 0.5. The part's first child is read when it has one,
            // otherwise its parent.
            if (_ActiveItem.transform.childCount > 0) _SizeSlider.value = _ActiveItem.transform.GetChild(0).localScale.z - 0.5f;
            else _SizeSlider.value = _ActiveItem.transform.parent.localScale.z - 0.5f;
            // The label shows "Helmet Accents" for the HelmetAccessories category and the raw
            // category string for every other category.
            transform.Find("PersistentCustomMenu/BodySectionLabel").GetComponent<UILabel>().text = _CurrentCategory.Contains("HelmetAccessories") ? "Helmet Accents" : _CurrentCategory;
            transform.Find("PersistentCustomMenu/PartModel").GetComponent<UILabel>().text = _ActiveItem.name;
            // Fades in the edit panel and fades out the category list. ReturnToSelectMenu plays
            // the same two tweens the other way round.
            transform.Find("PersistentCustomMenu").GetComponent<TweenAlpha>().PlayForward();
            transform.Find("SelectMenu").GetComponent<TweenAlpha>().PlayReverse();
        }

        /// <summary>
        /// Method switches active items, loops any direction, AND displays updated information in the persistent UI
        /// </summary>
        /// <param name="arrow"></param>
        public void SwitchModel(Transform arrow)
        {
            // A transform whose name contains "Left" steps backward. Any other name steps forward.
            if (arrow.name.Contains("Left"))
            {
                switch (_CurrentCategory)
                {
                    case "Helmet":
                        _HelmetsIndex = SetModel(_Helmets, _HelmetsIndex, false);
                        break;
                    case "Torso":
                        _TorsosIndex = SetModel(_Torsos, _TorsosIndex, false);
                        break;
                    case "Backpack":
                        _BackpacksIndex = SetModel(_Backpacks, _BackpacksIndex, false);
                        break;
                    case "Arms":
                        _ArmsIndex = SetModel(_Arms, _ArmsIndex, false);
                        break;
                    case "Gloves":
                        _GlovesIndex = SetModel(_Gloves, _GlovesIndex, false);
                        break;
                    case "Legs":
                        _LegsIndex = SetModel(_Legs, _LegsIndex, false);
                        break;
                    case "Shoes":
                        _ShoesIndex = SetModel(_Shoes, _ShoesIndex, false);
                        break;
                    case "HelmetAccessories":
                        _HelmetAccessoriesIndex = SetModel(_HelmetAccessories, _HelmetAccessoriesIndex, false);
                        break; 
                    default:
                        break;
                }
            }
            else
            {
                switch (_CurrentCategory)
                {
                    case "Helmet":
                        _HelmetsIndex = SetModel(_Helmets, _HelmetsIndex, true);
                        break;
                    case "Torso":
                        _TorsosIndex = SetModel(_Torsos, _TorsosIndex, true);
                        break;
                    case "Backpack":
                        _BackpacksIndex = SetModel(_Backpacks, _BackpacksIndex, true);
                        break;
                    case "Arms":
                        _ArmsIndex = SetModel(_Arms, _ArmsIndex, true);
                        break;
                    case "Gloves":
                        _GlovesIndex = SetModel(_Gloves, _GlovesIndex, true);
                        break;
                    case "Legs":
                        _LegsIndex = SetModel(_Legs, _LegsIndex, true);
                        break;
                    case "Shoes":
                        _ShoesIndex = SetModel(_Shoes, _ShoesIndex, true);
                        break;
                    case "HelmetAccessories":
                        _HelmetAccessoriesIndex = SetModel(_HelmetAccessories, _HelmetAccessoriesIndex, true);
                        break;
                    default:
                        break;
                }
            }
            // Applies the current slider color to the newly shown variant, so it takes on the
            // color being edited rather than resetting the sliders to its own color.
            UpdateColors();
        }

        /// <summary>
        /// Method sets/fits requested active model within the provided array
        /// </summary>
        /// <param name="currentarray"></param>
        /// <param name="index"></param>
        /// <param name="goright"></param>
        /// <returns></returns>
        public int SetModel(GameObject[] currentarray, int index, bool goright)
        {
            // Hides the current variant, moves the index with wrap-around, and shows the new one.
            // With three helmets, index 2 going right becomes 0, and index 0 going left becomes 2.
            // With one element, the same object is hidden and shown again. The caller must store
            // the returned index, because the array's index field is not updated here.
            currentarray[index].SetActive(false);
            if (goright)
            {
                if (index == currentarray.Length - 1)
                {
                    index = 0;
                }
                else
                {
                    index++;
                }
            }
            else
            {
                if (index == 0)
                {
                    index = currentarray.Length - 1;
                }
                else
                {
                    index--;
                }
            }
            currentarray[index].SetActive(true);
            _ActiveItem = currentarray[index];
            transform.Find("PersistentCustomMenu/PartModel").GetComponent<UILabel>().text = _ActiveItem.name;
            return index;
        }

        /// <summary>
        /// Updates all colors of the active item, skipping hands on arms and shoes on legs.
        /// </summary>
        public void UpdateColors()
        {
            // Lerp from 0 to 1 clamps its parameter to [0, 1], so each channel is the slider value
            // limited to that range. Alpha keeps the Color default of 1.
            float red = Mathf.Lerp(0f, 1f, _RedSlider.value);
            float green = Mathf.Lerp(0f, 1f, _GreenSlider.value);
            float blue = Mathf.Lerp(0f, 1f, _BlueSlider.value);
            _CurrentColor = new Color(red, green, blue);
            _ColorPreview.color = _CurrentColor;
            // Recolors every MeshRenderer under the active item, not just its root, so multi-mesh
            // parts get one uniform color.
            foreach(MeshRenderer renderer in _ActiveItem.GetComponentsInChildren<MeshRenderer>())
            {
                if (_CurrentCategory != null)
                {
                    // Hands under the arms and shoes under the legs keep their own color, so that
                    // editing arms or legs does not overwrite gloves or shoes.
                    if ((_CurrentCategory.Equals("Arms") && renderer.name.Contains("Hand")) || (_CurrentCategory.Equals("Legs") && renderer.name.Contains("Shoe")))
                    {
                        continue;
                    }
                    renderer.material.color = _CurrentColor;
                }
            }
        }

        /// <summary>
        /// Method simply animates transition to "select body category" UI and
        /// sets active object BACK to the body object.
        /// </summary>
        public void ReturnToSelectMenu()
        {
            transform.Find("PersistentCustomMenu").GetComponent<TweenAlpha>().PlayReverse();
            transform.Find("SelectMenu").GetComponent<TweenAlpha>().PlayForward();
            // Pointing back at the whole astronaut makes a later UpdateSize scale the body instead
            // of the last edited part.
            _ActiveItem = _Astronaut;
        }

        /// <summary>
        /// Methods updates the size of the currently active item.
        /// </summary>
        public void UpdateSize()
        {
            // When a part is selected, sizing is relative to the part, using slider value + 0.5.
            // When the astronaut itself is active, the body's base scale of 250 is stretched by
            // the height and width sliders instead.
            if (_ActiveItem == null) return;
            Transform holdOScale;
            if (_ActiveItem != _Astronaut)
            {
                // Non-arm parts scale their parent container uniformly, clamped to 0.85–1.15. A
                // slider value of 0.5 gives 1.0, and a value of 1.0 gives 1.5, which is clamped to
                // 1.15.
                if (!_ActiveItem.transform.parent.name.Contains("Arms"))
                {
                    holdOScale = _ActiveItem.transform.parent; 
                    float size = _SizeSlider.value; 
                    float dynamicSize = Mathf.Clamp(size + 0.5f, 0.85f, 1.15f); 
                    holdOScale.localScale = Vector3.one * dynamicSize;
                } 
                else 
                {
                    // Arms scale each direct child of the arm variant instead, clamped to a wider
                    // 0.75–1.25. Any hands moved into the hand parents scale with these children.
                    foreach (Transform arm in _ActiveItem.transform)
                    {
                        float size = _SizeSlider.value;
                        float dynamicSize = Mathf.Clamp(size + 0.5f, 0.75f, 1.25f);
                        arm.localScale = Vector3.one * dynamicSize;
                    }
                }
            }
            else
            {
                holdOScale = _ActiveItem.transform;
                float size = _SizeSlider.value;
                // The x axis stays at 250. y is scaled by the height slider + 0.5, clamped to
                // 0.75–1.25. z is scaled by the width slider + 0.5 with no clamp. For example,
                // height 0.5 and width 0.2 give (250, 250, 175).
                Vector3 pUIMax = 250 * Vector3.one;
                pUIMax.y = pUIMax.y * Mathf.Clamp(transform.Find("SelectMenu/HeightSlider").GetComponent<UISlider>().value + 0.5f, 0.75f, 1.25f);
                pUIMax.z = pUIMax.z * (transform.Find("SelectMenu/WidthSlider").GetComponent<UISlider>().value + 0.5f);
                holdOScale.localScale = pUIMax;
            }

        }

        public void SaveAstronaut()
        {
            // Height and Width are stored as the raw slider values, without the +0.5 offset used
            // for scaling.
            AstronautProperties ap = new AstronautProperties();
            ap.Height = transform.Find("SelectMenu/HeightSlider").GetComponent<UISlider>().value;
            ap.Width = transform.Find("SelectMenu/WidthSlider").GetComponent<UISlider>().value;
            // The helmet type comes from the variant index in the same order as _Helmets. The
            // color is read from the matching object, whether or not it is the visible one. An
            // index outside 0–2 leaves both fields at their defaults.
            switch (_HelmetsIndex) 
            { 
                case 0: 
                    ap.HelmetType = AstronautProperties.HelmetTypeEnum.Default; 
                    ap.HelmetColor = GetColor(_Astronaut.transform.Find("Helmet/Default").gameObject); 
                    break; 
                case 1: 
                    ap.HelmetType = AstronautProperties.HelmetTypeEnum.AlanShepard; 
                    ap.HelmetColor = GetColor(_Astronaut.transform.Find("Helmet/AlanShepard").gameObject); 
                    break; 
                case 2: 
                    ap.HelmetType = AstronautProperties.HelmetTypeEnum.MKIII001; 
                    ap.HelmetColor = GetColor(_Astronaut.transform.Find("Helmet/MKIII001").gameObject); 
                    break; 
            }
            // Every other category has only its Default variant, so colors are read from those
            // objects directly.
            ap.TorsoColor = GetColor(_Astronaut.transform.Find("Torso/Default").gameObject);
            ap.BackpackColor = GetColor(_Astronaut.transform.Find("Backpack/Default").gameObject);
            ap.ArmColor = GetColor(_Astronaut.transform.Find("Arms/Default").gameObject);
            ap.LegColor = GetColor(_Astronaut.transform.Find("Legs/Default").gameObject);
            ap.AccessoriesColor = GetColor(_Astronaut.transform.Find("Helmet/HelmetAccessories/Default").gameObject);
            // The left glove may sit under the gloves object or under the arm's hand parent,
            // depending on the last SetItem call, so both locations are tried. The check relies on
            // Unity's bool conversion, which is false for a missing Transform. The shoe lookup on
            // the next line uses the same pattern.
            ap.GloveColor = _Astronaut.transform.Find("Gloves/Default/DefaultLeftHand") ? GetColor(_Astronaut.transform.Find("Gloves/Default/DefaultLeftHand").gameObject) : GetColor(_Astronaut.transform.Find("Arms/Default/LeftArmParent/LeftHandParent/DefaultLeftHand").gameObject);
            ap.ShoeColor = _Astronaut.transform.Find("Shoes/Default/DefaultLeftShoe") ? GetColor(_Astronaut.transform.Find("Shoes/Default/DefaultLeftShoe").gameObject) : GetColor(_Astronaut.transform.Find("Legs/LeftFootParent/DefaultLeftShoe").gameObject);
            // All part sizes are saved as a fixed 1 rather than taken from the size slider.
            ap.HelmetSize = 1;
            ap.TorsoSize = 1;
            ap.BackpackSize = 1;
            ap.ArmSize = 1;
            ap.LegSize = 1;
            ap.HelmetAccessoriesSize = 1;
            // Records the event pair in the player's history before switching to the scene named
            // "SolarSystem" through the main camera's SceneController.
            IOController.Player.AddEventToHistory(Enumerations.EventType.CampaignSelect, Enumerations.EventType.Introduction);
            Camera.main.GetComponent<SceneController>().SwitchSceneName("SolarSystem");
        }
    }

    /// <summary>
    /// Plain serializable record of one customization. SaveAstronaut fills it, and each color array
    /// holds r, g, b as produced by GetColor.
    /// </summary>
    [Serializable]
    public class AstronautProperties
    {
        public float Height;
        public float Width;
        /// <summary>
        /// The declared order must match both the _Helmets array order and the index cases in
        /// SaveAstronaut.
        /// </summary>
        public enum HelmetTypeEnum { Default, AlanShepard, MKIII001}
        public HelmetTypeEnum HelmetType;
        public float HelmetSize;
        public float TorsoSize;
        public float BackpackSize;
        public float ArmSize;
        public float LegSize;
        public float HelmetAccessoriesSize;

        /// <summary>
        /// These preallocated arrays hold zeros until SaveAstronaut replaces each one with the new
        /// array returned by GetColor.
        /// </summary>
        public float[] HelmetColor = new float[3];
        public float[] TorsoColor = new float[3];
        public float[] BackpackColor = new float[3];
        public float[] ArmColor = new float[3];
        public float[] GloveColor = new float[3];
        public float[] LegColor = new float[3];
        public float[] ShoeColor = new float[3];
        public float[] AccessoriesColor = new float[3];
    }
}
