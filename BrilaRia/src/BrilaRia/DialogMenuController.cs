/*
 * Runs an in-game tutorial as a per-frame state machine on a single Unity object. Start reads the
 * saved player record and resets the saved step for events that cannot resume part way. It also
 * builds the audio lookup and gathers the dialog widgets into one toggle list. From then on Update
 * calls ShowStoryline every frame, which unlocks input, applies the current event's menu locks and
 * draws the text for the current step. Steps move on through ShowNextDialog, called by the
 * continue button, by Enter, or when a polled condition holds, such as the camera target, the open
 * menu, the scene name or inventory contents. The event and step live on IOController.Player, and
 * EventFinished hands moves between events to the player's history.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EventType = BrilaRia.Enumerations.EventType;
using SpaceObjectType = BrilaRia.Enumerations.SpaceObjectType;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace BrilaRia
{
    #region Class: DialogMenuController

    /// <summary>
    /// Drives the tutorial as a state machine keyed by the player's current dialog event and a step
    /// index. Update re-runs the whole state every frame, so each step must be safe to repeat.
    /// Steps that wait for a player action poll for it once per frame.
    /// </summary>
    public class DialogMenuController : MonoBehaviour
    {
        #region Internal Properties

        /// <summary>
        /// Mirrors the current event name so it shows in the inspector. Nothing in the logic reads
        /// it.
        /// </summary>
        [SerializeField]
        private string _CurrentEvent;

        /// <summary>
        /// Inspector mirror of the step index. The saved player record is what the code reads, so
        /// only the DialogLocation setter keeps the two in step.
        /// </summary>
        [SerializeField]
        private int _DialogLocation;

        /// <summary>
        /// The saved step within the current event. Reads always come from the player record, so a
        /// change made directly on the player is seen on the next frame.
        /// </summary>
        public int DialogLocation
        {
            // Nothing is cached for reads. A write made straight to Player.DialogLocation by other
            // code, such as the skip action, is seen on the very next read.
            get { return IOController.Player.DialogLocation; }
            set
            {
                // For example, SkipDialog writes Player.DialogLocation directly, so
                // _DialogLocation keeps its old value until the next write made through this
                // property.
                _DialogLocation = value;
                // Writing here does not persist the change by itself. Callers that need the step
                // to survive a reload call IOController.SavePlayer afterwards.
                IOController.Player.DialogLocation = value;
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The dialog panel root. EnableDialogBox moves it vertically for each size, for example to
        /// y -303 for Small and -325 for ExtraSmall. DisableDialogBox hides it along with the other
        /// widgets in the toggle list.
        /// </summary>
        public GameObject DialogBox;
        /// <summary>
        /// Resized for each layout but not in the toggle list, so hiding the dialog box leaves its
        /// active state alone. Small sets it to 636 by 105 and Square to 357 by 231.
        /// </summary>
        public GameObject DialogBackground;
        /// <summary>
        /// Its width is 1286 for every size except Square, which uses 365. Its height follows the
        /// size, from 127 for ExtraSmall up to 442 for Large.
        /// </summary>
        public GameObject DialogBorder;
        /// <summary>
        /// Needs a UILabel for the text and a UIWidget for sizing. EnableDialogBox fetches both
        /// with GetComponent on every call.
        /// </summary>
        public GameObject DialogLabel;
        /// <summary>
        /// Must carry a UIEventTrigger, which Start looks up to wire the click. Its active state
        /// also decides whether the Enter shortcut in Update does anything.
        /// </summary>
        public GameObject DialogNextButton;
        /// <summary>
        /// Steps change the speaker by setting spriteName on this sprite. ShowStoryline reads the
        /// same name at the top of each frame to work out isFalcon.
        /// </summary>
        public UISprite DialogCharacter;
        /// <summary>
        /// Shown, placed, rotated and scaled by EnableDialogBox from a packed Vector4. Some steps
        /// then move it again straight to a world or local position after that call.
        /// </summary>
        public GameObject DialogArrow;
        /// <summary>
        /// Clips are matched by asset name in ConstructDialogAudioDictionary. A clip whose name is
        /// not listed there is ignored.
        /// </summary>
        public List<AudioClip> NavigationAudioDialog;
        /// <summary>
        /// Same name matching as the navigation list. Only the three names listed in its section of
        /// ConstructDialogAudioDictionary become keys.
        /// </summary>
        public List<AudioClip> DeepSpaceAudioDialog;
        /// <summary>
        /// The keys built from this list include FAIntroduction, which step 0 of ContractMenu plays
        /// every frame through the repeat guard in PlayDialog.
        /// </summary>
        public List<AudioClip> PaycheckAudioDialog;
        /// <summary>
        /// Six clip names from this list are turned into keys. Any other clip placed here is loaded
        /// with the object but never reachable by key.
        /// </summary>
        public List<AudioClip> ContractAudioDialog;
        /// <summary>
        /// Supplies the RnDIcon key that step 0 of RnDMenuExplanation plays. Its section in the
        /// audio builder has no default case, so unmatched clips are simply skipped.
        /// </summary>
        public List<AudioClip> RnDAudioDialog;

        #endregion

        #region Private Properties

        /// <summary>
        /// Cached once in Start from the main camera. The steps that wait for a planet read
        /// _Camera.Target, while the rest of the code fetches the component from Camera.main each
        /// time it needs one.
        /// </summary>
        private CameraController _Camera;
        /// <summary>
        /// Built in Start and iterated by both DisableDialogBox and EnableDialogBox. Any widget
        /// added to this list is hidden and shown together with the rest.
        /// </summary>
        private List<GameObject> _DialogBox;

        /// <summary>
        /// Set while a delayed dialog coroutine is pending or after it has run for the current
        /// step. Steps that start WaitForAnimation check this flag, otherwise a new coroutine would
        /// start every frame. ShowNextDialog clears it so the next step can start its own.
        /// </summary>
        private bool _AnimationStarted;

        /// <summary>
        /// Fetched from this object in Start. Both PlayDialog overloads stop it and start it again.
        /// </summary>
        private AudioSource _AudioSource;
        /// <summary>
        /// Compared by reference in PlayDialog. It is set only when a clip starts and is never
        /// cleared, so once a clip has ended, calling PlayDialog with it again still does nothing.
        /// </summary>
        private AudioClip _LastPlayedClip;

        #endregion

        #region Dictionaries

        /// <summary>
        /// Maps short dialog keys to clips. Lookups with the indexer throw KeyNotFoundException if
        /// the key was never added. Add throws ArgumentException if two clips map to the same key.
        /// </summary>
        private Dictionary<string, AudioClip> _DialogAudioDictionary = new Dictionary<string, AudioClip>();

        #endregion

        #region Methods:Public

        /// <summary>
        /// Asks for confirmation before skipping. The tutorial state only changes if the player
        /// answers yes.
        /// </summary>
        public void SkipDialog()
        {
            // Handed to the yes/no pop-up before the menu opens, so the question is in place when
            // it appears.
            var yesNoText = "Are you sure you want to skip the tutorial?";

            // The order matters here. The finished event is recorded while CurrentDialog still
            // holds the event being skipped. Step 0 is then saved, and ShowStoryline runs at once
            // so menus are restored in this frame rather than the next.
            Action yesAction = () =>
            {
                EventFinished(EventType.None);
                // Written to the record rather than through DialogLocation, so the inspector
                // mirror keeps the old step after a skip until the next set made through the
                // property.
                IOController.Player.DialogLocation = 0;
                IOController.SavePlayer();
                ShowStoryline();
            };

            // The Action is wrapped in an NGUI EventDelegate for the pop-up to run on yes. Nothing
            // in this method runs yesAction itself.
            MenuController.YesNoMenuController.InitYesNoMenuText(yesNoText, new EventDelegate(() => yesAction()));
            // Opened last, after both the text and the yes handler have been set on the pop-up
            // controller.
            MenuController.Instance.OpenPopUpMenu(MenuController.YesNoMenu);
        }

        /// <summary>
        /// Always returns a zero vector whatever the target. A zero z means EnableDialogBox falls
        /// back to a scale of 10.
        /// </summary>
        public Vector4 GenerateArrowFromTarget(GameObject target)
        {
            // new Vector4() is (0, 0, 0, 0). Passed to EnableDialogBox, it puts the arrow at the
            // local origin with no rotation and, since z is 0, at scale 10.
            var arrowPosition = new Vector4();

            return arrowPosition;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Start restores the saved position in the tutorial. Some events can only resume from
        /// certain steps, and any other saved step restarts the event at 0.
        /// </summary>
        private void Start()
        {
            // NGUI calls ShowNextDialog by name through reflection, so renaming that method breaks
            // the continue button without a compile error.
            DialogNextButton.GetComponent<UIEventTrigger>().Add("onClick", this, "ShowNextDialog");

            // Copies the saved step into the inspector mirror.
            _DialogLocation = DialogLocation;
            // PlayDialog uses this source without checking it, so an AudioSource is expected on
            // this same object.
            _AudioSource = GetComponent<AudioSource>();
            // Runs once per Start. A second run on the same dictionary would call Add with keys
            // already present and throw.
            ConstructDialogAudioDictionary();
            // This list holds every object DisableDialogBox and EnableDialogBox toggle together.
            // DialogBackground and DialogBorder are not in it, so they keep whatever active state
            // they had.
            _DialogBox = new List<GameObject>() {DialogBox, DialogNextButton, DialogLabel, DialogCharacter.gameObject, DialogArrow};
            // Stays null when the main camera has no CameraController. Later code reads
            // _Camera.Target without a null check.
            _Camera = Camera.main.GetComponent<CameraController>() ? Camera.main.GetComponent<CameraController>() : null;

            // With no active event the step is forced to 0, so the EventType.None branch runs its
            // restore pass on the first frame.
            if (IOController.Player.CurrentDialog == EventType.None)
                DialogLocation = 0;

            // Only an event that is already in progress is adjusted here. The None case was given
            // step 0 just above.
            if (IOController.Player.CurrentDialog != EventType.None)
            {
                // Events that have no case in this switch keep whatever step was saved.
                switch (IOController.Player.CurrentDialog)
                {
                    // For example, a walkthrough saved at step 1 resumes at step 1, while one
                    // saved at step 2 resumes at step 0.
                    case EventType.NavigationWalkThrough:
                        // Step 2 of this event only appears through a delayed coroutine, and the
                        // _AnimationStarted flag does not survive a reload. Resuming there
                        // restarts the walkthrough from 0. Any other saved step is kept.
                        DialogLocation = DialogLocation == 2 ? 0 : DialogLocation;
                        break;
                    // A save at step 0 stays at step 0, and a save at step 2 resumes at step 2.
                    case EventType.RnDMenuExplanation:
                        // Keeps any step of 1 or more. Only a negative saved step resets to 0.
                        DialogLocation = DialogLocation >= 1 ? DialogLocation : 0;
                        break;
                    case EventType.InventoryMenuExplanation:
                        // Only steps 6 and up resume. For example, a save at step 4, which waits
                        // on cargo being loaded, restarts at 0.
                        DialogLocation = DialogLocation >= 6 ? DialogLocation : 0;
                        break;
                    // For example, a save at step 9 resumes at 9, while a save at step 3 restarts
                    // the contract walkthrough at step 0.
                    case EventType.ContractMenu:
                        // Steps 8 and up resume, otherwise the step resets to 0. Step 8 falls back
                        // to 7 by itself whenever the R&D menu is not open.
                        DialogLocation = DialogLocation >= 8 ? DialogLocation : 0;
                        break;
                    case EventType.BuyExplanation:
                        // This event always restarts from its first step after a reload.
                        DialogLocation = 0;
                        break;
                    // No step is changed for DeepSpace, so its saved step resumes as it was.
                    case EventType.DeepSpace:
                        // Hides the pointer until the DeepSpace steps decide whether to show it.
                        DialogArrow.SetActive(false);
                        break;
                }
            }
        }

        /// <summary>
        /// Runs the storyline every frame, then handles the keyboard shortcut for continue.
        /// </summary>
        private void Update()
        {
            // Refreshed before ShowStoryline runs, so the inspector shows the event as it stood at
            // the start of this frame, even if the storyline changes it below.
            _CurrentEvent = IOController.Player.CurrentDialog.ToString();
            // Runs before the Enter check. A step that hides the continue button during this frame
            // therefore blocks Enter in this same frame.
            ShowStoryline();

            //Enter = 13, Keypad enter = 271
            if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
            {
                // Enter only advances when the continue button is visible. Steps that wait on a
                // player action hide the button, so Enter cannot skip those steps.
                if (DialogNextButton.gameObject.activeInHierarchy)
                    ShowNextDialog();
            }
        }

        /// <summary>
        /// Advances one step and saves it at once, so a restart resumes at the new step. Clearing
        /// the flag lets the next step start its own delayed dialog.
        /// </summary>
        private void ShowNextDialog()
        {
            // Goes through the property, so the record and the inspector mirror both move on. For
            // example, step 3 becomes 4.
            DialogLocation++;
            IOController.SavePlayer();
            _AnimationStarted = false;
        }

        /// <summary>
        /// Records the move in the player's history. Changing CurrentDialog to nextEvent is left to
        /// AddEventToHistory, and the step index is not reset here.
        /// </summary>
        private void EventFinished(EventType nextEvent)
        {
            // CurrentDialog is read at call time. Callers that change the event themselves must
            // call this first, as SkipDialog does, or the wrong event is recorded as left.
            IOController.Player.AddEventToHistory(IOController.Player.CurrentDialog, nextEvent);
        }

        /// <summary>
        /// Enabling this object's BoxCollider lets it catch clicks, so clicks on what lies behind
        /// it do not get through. Camera orbit and gyro are turned off as well.
        /// </summary>
        private void DisableAllMouseClicks()
        {
            // Setting enabled to the same value every frame changes nothing, so the repeated calls
            // from ShowStoryline do not build up.
            GetComponent<BoxCollider>().enabled = true;

            // Checked because not every scene's main camera carries a CameraController. Without
            // one, only the collider is changed.
            if (Camera.main.GetComponent<CameraController>())
                Camera.main.GetComponent<CameraController>().EnableOrbitAndGyro = false;
        }

        /// <summary>
        /// Reverses DisableAllMouseClicks. ShowStoryline calls this every frame before the event
        /// branch, so an event that needs input blocked must call DisableAllMouseClicks again
        /// inside its own case.
        /// </summary>
        private void EnableAllMouseClicks()
        {
            // Turns the blocking collider off again, so clicks reach whatever lies behind this
            // object.
            GetComponent<BoxCollider>().enabled = false;
            // Same check as the disable path. Without a CameraController only the collider
            // changes.
            if (Camera.main.GetComponent<CameraController>())
                Camera.main.GetComponent<CameraController>().EnableOrbitAndGyro = true;
        }

        /// <summary>
        /// Each menu is checked for null because not every scene has every menu. The galaxy pop-up
        /// is also blocked, so zooming out cannot leave the tutorial's scene.
        /// </summary>
        private void DisableSolarSystemButtons()
        {
            if (MenuController.MainMenu != null)
                MenuController.Instance.DisableColliders(MenuController.MainMenu);

            if (MenuController.NavigationMenu != null)
                MenuController.Instance.DisableColliders(MenuController.NavigationMenu);

            if (MenuController.SolarSystemMenu != null)
                MenuController.Instance.DisableColliders(MenuController.SolarSystemMenu);

            // Runs even when none of the three menus exists, so the galaxy pop-up is still locked
            // in that case.
            DisableDeepSpacePopup();
        }

        /// <summary>
        /// Does not re-enable the galaxy pop-up. Callers that want it back call
        /// EnableDeepSpacePopup separately.
        /// </summary>
        private void EnableSolarSystemButtons()
        {
            // Each menu is unlocked only if it is present, matching the checks in the disable
            // path.
            if (MenuController.MainMenu != null)
                MenuController.Instance.EnableColliders(MenuController.MainMenu);

            if (MenuController.NavigationMenu != null)
                MenuController.Instance.EnableColliders(MenuController.NavigationMenu);

            if (MenuController.SolarSystemMenu != null)
                MenuController.Instance.EnableColliders(MenuController.SolarSystemMenu);
        }

        /// <summary>
        /// Only changed inside the solar system, where the main camera is expected to carry a
        /// CameraController. Elsewhere the flag is left as it was.
        /// </summary>
        private void DisableDeepSpacePopup()
        {
            if (MenuController.InSolarSystem)
                Camera.main.GetComponent<CameraController>().AllowGalaxyMenuPopUp = false;
        }

        /// <summary>
        /// Mirrors DisableDeepSpacePopup. Outside the solar system the flag keeps whatever value it
        /// had, so it only changes when this runs while InSolarSystem is true.
        /// </summary>
        private void EnableDeepSpacePopup()
        {
            if (MenuController.InSolarSystem)
                Camera.main.GetComponent<CameraController>().AllowGalaxyMenuPopUp = true;
        }

        /// <summary>
        /// Kept as calls in the tutorial flow but currently does nothing.
        /// </summary>
        private void DisableInputController()
        {
        }

        /// <summary>
        /// Paired with DisableInputController. ShowStoryline calls it in the None restore pass, and
        /// when the landing mini-game explanation runs outside the landing scene.
        /// </summary>
        private void EnableInputController()
        {
        }

        /// <summary>
        /// Unlocks only the sun and settings buttons of the navigation menu, plus the solar system
        /// menu when in that scene. Other navigation buttons stay as they were.
        /// </summary>
        private void EnableSolarSystemNavigation()
        {
            // Only unlocked inside the solar system, since the solar system menu is only expected
            // to be there.
            if (MenuController.InSolarSystem)
                MenuController.Instance.EnableColliders(MenuController.SolarSystemMenu);

            // The navigation controller is read with no null check, so the navigation menu and
            // both of its buttons must exist whenever this runs.
            var navMenu = MenuController.NavigationMenuController;
            navMenu.SolarSystemButton.GetComponent<Collider>().enabled = true;
            navMenu.SettingsButton.GetComponent<Collider>().enabled = true;
        }

        /// <summary>
        /// Hides the box, label, continue button, character and arrow together.
        /// </summary>
        private void DisableDialogBox()
        {
            // Each entry comes from an inspector field assigned in Start, so every one of them
            // must be set or this loop throws.
            foreach (var dialogbox in _DialogBox)
                dialogbox.SetActive(false);
        }

        /// <summary>
        /// arrowPosition packs the pointer transform as x and y for local position, z for uniform
        /// scale, and w for the z rotation in degrees. For example, (505, 185, 7, 0) puts the arrow
        /// at 505,185 with scale 7 and no rotation. A z of 0 gives the default scale of 10. A null
        /// value hides the arrow.
        /// </summary>
        private void EnableDialogBox(Size dialogBoxSize,
            bool displayNext,
            Vector4? arrowPosition = null,
            string dialog = "")
        {
            // The continue button is switched on here with the rest, then set to displayNext at
            // the end of this method.
            foreach (var dialogbox in _DialogBox)
                dialogbox.SetActive(true);

            // The default empty string clears the label. For example, a step that passes no text
            // shows an empty box.
            DialogLabel.GetComponent<UILabel>().text = dialog;

            // Tests HasValue. An explicit (0, 0, 0, 0) still counts as a value, so it shows the
            // arrow at the origin with scale 10.
            if (arrowPosition != null)
            {
                DialogArrow.SetActive(true);
                // The Vector4 converts implicitly to a Vector3 by dropping w, so z, the scale,
                // ends up as the arrow's local z position as well.
                DialogArrow.transform.localPosition = arrowPosition ?? new Vector3();
                // w is read as degrees about the z axis. For example, w 90 turns the arrow a
                // quarter turn from its unrotated direction, and w 180 a half turn.
                DialogArrow.transform.localRotation = Quaternion.Euler(0, 0, arrowPosition.Value.w);
                // For example, z 7 gives scale 7, while the (470, 210, 0, 0) vector used in
                // NavigationWalkThrough step 1 gets scale 10.
                var arrowScale = arrowPosition.Value.z == 0 ? 10 : arrowPosition.Value.z;
                // The z scale is 0, which flattens the arrow sprite on that axis only. This does
                // not change how it draws in 2D.
                DialogArrow.transform.localScale = new Vector3(arrowScale, arrowScale, 0);
            }
            else
                DialogArrow.SetActive(false);

            // Each size sets the box height and vertical offset. The label is drawn narrower (575
            // against 596) and shifted left when the continue button needs room beside it.
            switch (dialogBoxSize)
            {
                // Large puts the box at y -244, with a 1286 by 442 border and a 636 by 215
                // background. The label is 185 tall in both branches.
                case Size.Large:
                    DialogBox.transform.localPosition = new Vector3(0, -244f, 0);
                    DialogBorder.GetComponent<UIWidget>().SetDimensions(1286, 442);
                    DialogBackground.GetComponent<UIWidget>().SetDimensions(636, 215);

                    // The Large size never repositions the continue button. It stays wherever the
                    // last size put it.
                    if (displayNext)
                    {
                        DialogLabel.GetComponent<UIWidget>().SetDimensions(575, 185);
                        DialogLabel.transform.localPosition = new Vector3(-15, 96f, 0);
                    }
                    else
                    {
                        DialogLabel.GetComponent<UIWidget>().SetDimensions(596, 185);
                        DialogLabel.transform.localPosition = new Vector3(0, 96f, 0);
                    }
                    break;
                // Medium puts the box at y -280 and moves the button to (287.5, -40) when it
                // shows. Without continue, the button keeps its last position but is hidden at the
                // end of the method.
                case Size.Medium:
                    DialogBox.transform.localPosition = new Vector3(0, -280f, 0);
                    DialogBorder.GetComponent<UIWidget>().SetDimensions(1286, 300);
                    DialogBackground.GetComponent<UIWidget>().SetDimensions(636, 150);

                    if (displayNext)
                    {
                        DialogLabel.GetComponent<UIWidget>().SetDimensions(575, 115);
                        DialogLabel.transform.localPosition = new Vector3(-15, 57f, 0);

                        DialogNextButton.transform.localPosition = new Vector3(287.5f, -40f, 0);
                    }
                    else
                    {
                        DialogLabel.GetComponent<UIWidget>().SetDimensions(596, 115);
                        DialogLabel.transform.localPosition = new Vector3(0, 57f, 0);
                    }
                    break;
                // Small puts the box at y -303 with a 70-tall label. When continue shows, the
                // label moves 10 left instead of Medium's 15.
                case Size.Small:
                    DialogBox.transform.localPosition = new Vector3(0, -303f, 0);
                    DialogBorder.GetComponent<UIWidget>().SetDimensions(1286, 210);
                    DialogBackground.GetComponent<UIWidget>().SetDimensions(636, 105);

                    if (displayNext)
                    {
                        DialogLabel.GetComponent<UIWidget>().SetDimensions(575, 70);
                        DialogLabel.transform.localPosition = new Vector3(-10, 35f, 0);

                        DialogNextButton.transform.localPosition = new Vector3(287.5f, -20.5f, 0);
                    }
                    else
                    {
                        DialogLabel.GetComponent<UIWidget>().SetDimensions(596, 70);
                        DialogLabel.transform.localPosition = new Vector3(0, 35f, 0);
                    }

                    break;
                // ExtraSmall is the shortest layout: a 127-tall border and a 25-tall label, with
                // the button level at y 0.
                case Size.ExtraSmall:
                    DialogBox.transform.localPosition = new Vector3(0, -325f, 0);
                    DialogBorder.GetComponent<UIWidget>().SetDimensions(1286, 127);
                    DialogBackground.GetComponent<UIWidget>().SetDimensions(636, 64);

                    if (displayNext)
                    {
                        DialogLabel.GetComponent<UIWidget>().SetDimensions(575, 25);
                        DialogLabel.transform.localPosition = new Vector3(-10, 11f, 0);

                        DialogNextButton.transform.localPosition = new Vector3(287.5f, 0, 0);
                    }
                    else
                    {
                        DialogLabel.GetComponent<UIWidget>().SetDimensions(596, 25);
                        DialogLabel.transform.localPosition = new Vector3(0, 11f, 0);
                    }

                    break;
                // Square sets no label position and ignores displayNext for layout. Only the
                // button's visibility at the end still follows displayNext.
                case Size.Square:
                    // Square moves the button to (122, -65) even when displayNext is false. The
                    // button is then hidden at the end of this method.
                    DialogBox.transform.localPosition = new Vector3(0, -243f, 0);
                    DialogBorder.GetComponent<UIWidget>().SetDimensions(365, 235);
                    DialogBackground.GetComponent<UIWidget>().SetDimensions(357, 231);
                    DialogLabel.GetComponent<UIWidget>().SetDimensions(258, 167);

                    DialogNextButton.transform.localPosition = new Vector3(122f, -65f, 0);
                    break;
            }

            // Runs after the switch. Layouts that moved the button still leave it hidden when
            // displayNext is false.
            DialogNextButton.SetActive(displayNext);
        }

        /// <summary>
        /// Builds the key-to-clip lookup from the inspector clip lists. It must run before any
        /// PlayDialog that uses the indexer, or that lookup throws. Each null list is skipped.
        /// </summary>
        private void ConstructDialogAudioDictionary()
        {
            // Each list is scanned clip by clip. The asset name must match a case exactly, and the
            // key is the part after the first underscore.
            if (NavigationAudioDialog != null)
            {
                foreach (var clip in NavigationAudioDialog)
                {
                    // clip.name is read on every entry, so each list must not contain empty slots.
                    switch (clip.name)
                    {
                        case "Nav_Welcome":
                            _DialogAudioDictionary.Add("Welcome", clip);
                            break;
                        case "Nav_GoingToEarth":
                            _DialogAudioDictionary.Add("GoingToEarth", clip);
                            break;
                        case "Nav_SatellitesAroundEarth":
                            _DialogAudioDictionary.Add("SatellitesAroundEarth", clip);
                            break;
                        case "Nav_ClickReturnButton":
                            _DialogAudioDictionary.Add("ClickReturnButton", clip);
                            break;
                        case "Nav_GoToJupiter":
                            _DialogAudioDictionary.Add("GoToJupiter", clip);
                            break;
                        // This key is built from a clip with a different prefix, but it is only
                        // matched while scanning the navigation list, so that clip has to be
                        // placed in that list.
                        case "Extra_NiceJob":
                            _DialogAudioDictionary.Add("NiceJob", clip);
                            break;
                        case "Nav_NotThatOne":
                            _DialogAudioDictionary.Add("NotThatOne", clip);
                            break;
                        case "Nav_JupiterMoons":
                            _DialogAudioDictionary.Add("JupiterMoons", clip);
                            break;
                        case "Nav_DeepSpacePrompt":
                            _DialogAudioDictionary.Add("DeepSpacePrompt", clip);
                            break;
                        default:
                            break;
                    }
                }
            }

            // Three deep space clip names are mapped. Their keys drop the DS_ prefix.
            if (DeepSpaceAudioDialog != null)
            {
                foreach (var clip in DeepSpaceAudioDialog)
                {
                    switch (clip.name)
                    {
                        case "DS_MarvelAtThoseStars":
                            _DialogAudioDictionary.Add("MarvelAtThoseStars", clip);
                            break;
                        case "DS_HeadBack":
                            _DialogAudioDictionary.Add("HeadBack", clip);
                            break;
                        case "DS_ClickTheSun":
                            _DialogAudioDictionary.Add("ClickTheSun", clip);
                            break;

                        default:
                            break;
                    }
                }
            }

            // Seven clip names are mapped. Their keys drop the Paycheck_ prefix, so FAIntroduction
            // comes from Paycheck_FAIntroduction.
            if (PaycheckAudioDialog != null)
            {
                foreach (var clip in PaycheckAudioDialog)
                {
                    switch (clip.name)
                    {
                        case "Paycheck_FAIntroduction":
                            _DialogAudioDictionary.Add("FAIntroduction", clip);
                            break;
                        case "Paycheck_MaxionIntroduction":
                            _DialogAudioDictionary.Add("MaxionIntroduction", clip);
                            break;
                        case "Paycheck_AboutMaxion":
                            _DialogAudioDictionary.Add("AboutMaxion", clip);
                            break;
                        case "Paycheck_MaxionPartnership":
                            _DialogAudioDictionary.Add("MaxionPartnership", clip);
                            break;
                        case "Paycheck_PayPeriod":
                            _DialogAudioDictionary.Add("PayPeriod", clip);
                            break;
                        case "Paycheck_PayForfeit":
                            _DialogAudioDictionary.Add("PayForfeit", clip);
                            break;
                        case "Paycheck_Collect":
                            _DialogAudioDictionary.Add("Collect", clip);
                            break;
                        default:
                            break;
                    }
                }
            }

            // Six contract clip names are mapped in the same way. Their keys drop the Contract_
            // prefix.
            if (ContractAudioDialog != null)
            {
                foreach (var clip in ContractAudioDialog)
                {
                    switch (clip.name)
                    {
                        case "Contract_OpenContractMenu":
                            _DialogAudioDictionary.Add("OpenContractMenu", clip);
                            break;
                        case "Contract_Briefcase":
                            _DialogAudioDictionary.Add("Briefcase", clip);
                            break;
                        case "Contract_NASA":
                            _DialogAudioDictionary.Add("NASA", clip);
                            break;
                        case "Contract_RiskFree":
                            _DialogAudioDictionary.Add("RiskFree", clip);
                            break;
                        case "Contract_NoPenalties":
                            _DialogAudioDictionary.Add("NoPenalties", clip);
                            break;
                        case "Contract_ClickAccept":
                            _DialogAudioDictionary.Add("ClickAccept", clip);
                            break;
                        default:
                            break;
                    }
                }
            }

            // Two clip names are mapped. A clip matching neither simply skips the switch.
            if (RnDAudioDialog != null)
            {
                foreach (var clip in RnDAudioDialog)
                {
                    switch (clip.name)
                    {
                        // The resulting key begins with a digit. That is valid because keys are
                        // plain strings.
                        case "RnD_5RnDPoints":
                            _DialogAudioDictionary.Add("5RnDPoints", clip);
                            break;
                        case "RnD_RnDIcon":
                            _DialogAudioDictionary.Add("RnDIcon", clip);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing if the same clip was the last one started, so per-frame calls from a step
        /// play it only once. PlayOneShot does not set _AudioSource.clip, and Stop ends the
        /// one-shot clips too.
        /// </summary>
        private void PlayDialog(AudioClip audioclip)
        {
            //only plays if the clip being passed is not already active
            if (_LastPlayedClip != audioclip)
            {
                //stops the last played audio clip if it is still playing
                if (_AudioSource.isPlaying)
                    _AudioSource.Stop();

                //sets the clip to be played and plays it
                _AudioSource.PlayOneShot(audioclip);
                _LastPlayedClip = audioclip;
            }
        }

        /// <summary>
        /// Same guard as the other overload, but plays through the source's main clip with a start
        /// delay.
        /// </summary>
        private void PlayDialog(AudioClip audioclip, float delaytime)
        {
            //only plays if the clip being passed is not already active
            if (_LastPlayedClip != audioclip)
            {
                //stops the last played audio clip if it is still playing
                if (_AudioSource.isPlaying)
                    _AudioSource.Stop();

                //sets the clip to be played and plays it
                _AudioSource.clip = audioclip;
                // AudioSource.Play(ulong) takes its delay in samples, counted here at a fixed rate
                // of 44100 per second. For example, a delaytime of 0.5 gives 22050 samples, about
                // half a second. Clips at another sample rate would change the real delay.
                _AudioSource.Play((ulong) (delaytime*44100));
                // Shares _LastPlayedClip with the one-shot overload. A clip started by either
                // overload therefore blocks that same clip in the other one.
                _LastPlayedClip = audioclip;
            }
        }

        #endregion

        #region Coroutines

        /// <summary>
        /// Hides the box, waits waitTime seconds, then shows the given dialog. The flag is set
        /// before the wait so per-frame callers skip starting it again.
        /// </summary>
        private IEnumerator WaitForAnimation(float waitTime,
            Size dialogBoxSize,
            bool displayNext,
            Vector4? arrowPosition = null,
            string dialogText = "")
        {
            _AnimationStarted = true;
            // ShowStoryline runs every frame during the wait. Unless the current step itself hides
            // or shows the box, the box can be redrawn before this coroutine ends.
            DisableDialogBox();
            // WaitForSeconds counts scaled game time. It stretches if Time.timeScale is lowered
            // and never finishes while the scale is 0.
            yield return new WaitForSeconds(waitTime);
            // Runs once after the wait and leaves _AnimationStarted set, so the step will not
            // start another coroutine until ShowNextDialog clears the flag. If this object is
            // deactivated during the wait, Unity stops the coroutine and this line never runs.
            EnableDialogBox(dialogBoxSize, displayNext, arrowPosition, dialogText);
        }

        #endregion

        #region StoryLine Events

        #region Menu Shown

        /// <summary>
        /// Runs every frame. It applies the locks and the dialog for the current event and step,
        /// and it moves forward once a condition the step polls for becomes true.
        /// </summary>
        private void ShowStoryline()
        {
            // True when the character sprite matches that one sprite name. Several steps pick
            // their text and arrow position by this.
            var isFalcon = DialogCharacter.spriteName == "Kelly";

            // While launching, the tutorial is forced back to no event at step 0. It restarts from
            // the restore pass each frame until the flag clears.
            if (IOController.Player.IsLaunching)
            {
                // Goes through the property, so the mirror is reset as well. The step is not saved
                // here.
                DialogLocation = 0;
                // Sets the event directly, so no history entry is added for this reset.
                IOController.Player.CurrentDialog = EventType.None;
            }

            // Input is unlocked at the top of every frame. Events that keep clicks blocked call
            // DisableAllMouseClicks again inside their own case.
            EnableAllMouseClicks();

            // Steps past 12 are treated as the end of the current event and recorded as finished
            // with no next event.
            if (DialogLocation > 12)
                EventFinished(EventType.None);

            // Events with no case here do nothing more this frame beyond the unlock and the step
            // check above.
            switch (IOController.Player.CurrentDialog)
            {
                    #region First Dialog

                case EventType.None:
                    // Only step 0 does any work. At step 1 or higher, the None event leaves
                    // everything as it is on every frame.
                    switch (DialogLocation)
                    {
                        // This one-time pass restores full input and menus after an event ends or
                        // is skipped. It then moves to step 1, so the restore does not repeat
                        // every frame.
                        case 0:
                            // Hides whatever dialog the finished event left on screen.
                            DisableDialogBox();
                            EnableAllMouseClicks();
                            // In the landing scene, or while launching, the three solar system
                            // menus keep the collider state they already had.
                            if (!MenuController.InLandingScene && !IOController.Player.IsLaunching)
                                EnableSolarSystemButtons();

                            EnableDeepSpacePopup();
                            EnableInputController();
                            // Lets the solar system set camera targets again after events that
                            // blocked it, such as NavigationWalkThrough.
                            SolarSystemController.AllowSetTarget = true;

                            // While launching, menus stay as the launch flow set them.
                            if (!IOController.Player.IsLaunching)
                                MenuController.Instance.EnableAllMenus();

                            // Closes the yes/no pop-up, so a skip question left open does not stay
                            // on screen once the tutorial ends.
                            MenuController.Instance.DisableMenu(MenuController.YesNoMenu);
                            // Several events turn hover events off. This turns them back on.
                            MenuController.Instance.SetSolarSystemHoverOverEvents(true);

                            // Runs after EnableAllMenus, so in the landing scene the navigation
                            // menu ends up disabled.
                            if (MenuController.InLandingScene)
                                MenuController.Instance.DisableMenu(MenuController.NavigationMenu);

                            // LaunchMenu is tested as a Unity object, so an unassigned or
                            // destroyed menu skips this. It is disabled only outside the launch
                            // scene and only while not launching.
                            if (MenuController.LaunchMenu && !IOController.Player.IsLaunching && !MenuController.InLaunchScene)
                                MenuController.Instance.DisableMenu(MenuController.LaunchMenu);

                            DialogLocation = 1;
                            break;
                    }
                    break;

                    #endregion

                    #region Introduction

                // The first event of the tutorial. Step 0 records the move to the navigation
                // walkthrough on the same frame it runs.
                case EventType.Introduction:
                    // Outside that scene this returns before anything is changed.
                    if (SceneManager.GetActiveScene().name != "SolarSystem")
                        return;

                    DisableAllMouseClicks();
                    DisableDialogBox();
                    // LaunchMenu is read with no null check here, so it must exist in the solar
                    // system scene.
                    MenuController.LaunchMenu.SetActive(false);

                    // Step 1 has no case. At that step only the hidden box and the locks above
                    // apply.
                    switch (DialogLocation)
                    {
                        case 0:
                            // The step index is left as it is. Start and the next event's own
                            // cases decide which step shows.
                            EventFinished(EventType.NavigationWalkThrough);
                            break;
                        case 2:
                            // Turns off the speaker sprite, so this box shows without a character
                            // until another event turns it back on.
                            DialogCharacter.GetComponent<UISprite>().enabled = false;
                            EnableDialogBox(Size.Large, true, null, "Dialog");
                            break;
                    }
                    break;

                    #endregion

                    #region Dialog Menu

                // Introduces the speaker and leads into SolarSystemMenu. Every step here keeps the
                // solar system buttons locked.
                case EventType.DialogMenu:
                    // The history records the end, but this frame still goes on to run the rest of
                    // this case.
                    if (!MenuController.InSolarSystem)
                        EventFinished(EventType.None);

                    // Set every frame, so any other change to the sprite name is overwritten while
                    // this event is current.
                    DialogCharacter.GetComponent<UISprite>().spriteName = "AstronautMae";

                    // Locks the main, navigation and solar system menus and the galaxy pop-up, so
                    // only the continue button moves the dialog on.
                    DisableSolarSystemButtons();
                    switch (DialogLocation)
                    {
                        case 0:
                            // The arrow sits at (364.3, -275.7), scale 7, turned -163.4 degrees.
                            EnableDialogBox(Size.Small, true, new Vector4(364.3f, -275.7f, 7f, (float) -163.4),
                                "Welcome to BrilaRia.  You can call me Astronaut Mae. I'm here to show you around and teach you all about the universe! Press the continue button here to advance the dialog.");
                            break;

                        case 1:
                            // No arrow is shown here, so EnableDialogBox hides it.
                            EnableDialogBox(Size.ExtraSmall, true, null,
                                "Let me show you how to navigate the Solar System.");

                            break;
                        case 2:
                            // Step 2 shows nothing of its own. It only records the move to
                            // SolarSystemMenu.
                            EventFinished(EventType.SolarSystemMenu);
                            break;
                    }
                    break;

                    #endregion

                    #region Solar System Menu

                // Teaches the solar system menu. A player outside the solar system has the end of
                // this event recorded each frame.
                case EventType.SolarSystemMenu:
                    if (!MenuController.InSolarSystem)
                        EventFinished(EventType.None);

                    DialogCharacter.GetComponent<UISprite>().spriteName = "AstronautMae";

                    DisableSolarSystemButtons();
                    switch (DialogLocation)
                    {
                        case 0:
                            // (480, -30, 10, 0) puts the arrow at 480, -30 at scale 10 with no
                            // rotation.
                            EnableDialogBox(Size.Small, true, new Vector4(480f, -30f, 10, 0),
                                "The buttons along the right side of the screen make up your Solar System navigation menu.  From there, you can travel to any planet or moon within our Solar System.");
                            break;
                        case 1:
                            // displayNext is false, so reaching the target is the only way to
                            // leave this step.
                            EnableDialogBox(Size.ExtraSmall, false, new Vector4(505f, 185f, 7, 0),
                                "We can start off by going to Earth.");
                            // Unlocks only the solar system menu after DisableSolarSystemButtons
                            // locked it above, so its planet buttons are the way forward.
                            MenuController.Instance.EnableColliders(MenuController.SolarSystemMenu);
                            // The pointer only shows once the camera has finished travelling and
                            // the solar system menu is the current one, so it never points at a
                            // menu that is not shown.
                            if (((MenuController.CurrentMenu == MenuController.SolarSystemMenu) &&
                                 Camera.main.GetComponent<CameraController>().CompletedTravel)
                                )
                                DialogArrow.SetActive(true);
                            else
                                DialogArrow.SetActive(false);

                            // Advances as soon as the camera target is Earth. The check repeats
                            // each frame until it passes.
                            if (_Camera.Target != null)
                                if (_Camera.Target.name == "Earth")
                                    ShowNextDialog();

                            break;

                        case 2:
                            // Continue shows again here, since the target has been reached.
                            EnableDialogBox(Size.Small, true, null,
                                "Wow. Check out all those satellites flying around Earth. Soon enough, you will be launching your own into orbit, but we'll get to that later.");
                            // Keeps the solar system menu usable while the satellites text shows.
                            MenuController.Instance.EnableColliders(MenuController.SolarSystemMenu);

                            break;
                        case 3:
                            // Hands over to the country menu lesson.
                            EventFinished(EventType.CountryMenu);
                            break;
                    }
                    break;

                    #endregion

                    #region Country Menu

                // Teaches the country list. Steps 2 to 4 each wait for one label text.
                case EventType.CountryMenu:
                    if (!MenuController.InSolarSystem)
                        EventFinished(EventType.None);

                    DialogCharacter.GetComponent<UISprite>().spriteName = "AstronautMae";

                    DisableSolarSystemButtons();
                    // Unlocked for the whole event, unlike SolarSystemMenu, where only some steps
                    // unlock it.
                    MenuController.Instance.EnableColliders(MenuController.SolarSystemMenu);
                    switch (DialogLocation)
                    {
                        case 0:
                            // Continue shows, so the first two steps move on by button only.
                            EnableDialogBox(Size.Small, true, null,
                                "Did you know that our planet, Earth, has almost 200 countries and territories? Let's check some of them out.");
                            break;
                        case 1:
                            EnableDialogBox(Size.Small, true, null,
                                "Hover over the Country Menu and use the scroll wheel on your mouse to go through the list. Click on the name of the country to center the Earth on it.");
                            break;
                        case 2:
                            EnableDialogBox(Size.ExtraSmall, false, null, "See if you can find Turkey.");

                            // Advances when the country label reads exactly this name. The
                            // comparison is case-sensitive and must match the label text character
                            // for character.
                            if (MenuController.CountrySubMenu.GetComponent<CountrySubMenuController>()
                                    .CountryNameLabel.text == "Turkey")
                                ShowNextDialog();

                            break;
                        case 3:
                            // Same exact text match as step 2, with a different target name.
                            EnableDialogBox(Size.ExtraSmall, false, null, "Good Job.  Now see if you can locate Nicaragua.");

                            if (MenuController.CountrySubMenu.GetComponent<CountrySubMenuController>()
                                    .CountryNameLabel.text == "Nicaragua")
                                ShowNextDialog();

                            break;

                        case 4:
                            // Same label polling as steps 2 and 3. A match moves on to step 5.
                            EnableDialogBox(Size.ExtraSmall, false, null, "You're doing great. Last one. How about East Timor?");

                            if (MenuController.CountrySubMenu.GetComponent<CountrySubMenuController>()
                                    .CountryNameLabel.text == "East Timor")
                                ShowNextDialog();

                            break;

                        case 5:
                            // Continue comes back once all three countries are found.
                            EnableDialogBox(Size.ExtraSmall, true, null, "I think you've gotten the hang of it!");
                            break;

                        case 6:
                            // Hands over to the moon lesson.
                            EventFinished(EventType.MoonMenu);
                            break;
                    }
                    break;

                    #endregion

                    #region Moon Menu

                // Takes the player from Earth to the Sun and then through moons, polling the
                // camera target each time.
                case EventType.MoonMenu:
                    if (!MenuController.InSolarSystem)
                        EventFinished(EventType.None);

                    DialogCharacter.GetComponent<UISprite>().spriteName = "AstronautMae";

                    DisableSolarSystemButtons();
                    // Unlocked for every step, although steps 0 and 1 lock the three menus again
                    // straight after.
                    MenuController.Instance.EnableColliders(MenuController.SolarSystemMenu);
                    switch (DialogLocation)
                    {
                        case 0:
                            EnableDialogBox(Size.ExtraSmall, true, null, "How about we check out some other planets now?");
                            // Repeats the lock already applied above for this event.
                            DisableSolarSystemButtons();

                            break;
                        case 1:
                            // (445, 247, 7, 45) puts the arrow at scale 7, turned 45 degrees.
                            EnableDialogBox(Size.ExtraSmall, false, new Vector4(445f, 247f, 7, 45),
                                "Click on the Return button to go back to the Sun.");
                            DisableSolarSystemButtons();
                            // A null target skips the name check, so the step waits until
                            // something is targeted.
                            if (_Camera.Target != null)
                                if (_Camera.Target.name == "Sun")
                                    ShowNextDialog();

                            break;
                        case 2:
                            // No arrow and no continue, so the player must pick the planet alone.
                            EnableDialogBox(Size.ExtraSmall, false, null, "Let's go to Jupiter. Do you know which symbol it is?");
                            if (_Camera.Target != null)
                                if (_Camera.Target.name == "Jupiter")
                                    ShowNextDialog();

                            break;
                        case 3:
                            // Continue shows once the planet is reached.
                            EnableDialogBox(Size.ExtraSmall, true, null, "Nice work!");
                            break;

                        case 4:
                            EnableDialogBox(Size.Small, true, null,
                                "Jupiter has always been my favorite. It has so many interesting moons orbiting it. How about we take a look at some?");
                            break;

                        case 5:
                            // Same camera-target polling as the earlier steps, with a moon as the
                            // target.
                            EnableDialogBox(Size.ExtraSmall, false, null, "Go to Callisto.");
                            if (_Camera.Target != null)
                                if (_Camera.Target.name == "Callisto")
                                    ShowNextDialog();

                            break;
                        case 6:
                            EnableDialogBox(Size.Small, true, null,
                                "Awesome! You can also orbit around the environment by clicking and dragging the left mouse button.");
                            break;
                        case 7:
                            // Reaching the named moon moves on to step 8.
                            EnableDialogBox(Size.ExtraSmall, false, null, "Now, can you find Io?");
                            if (_Camera.Target != null)
                                if (_Camera.Target.name == "Io")
                                    ShowNextDialog();


                            break;
                        case 8:
                            // A continue-only step before the event ends at step 9.
                            EnableDialogBox(Size.Small, true, null,
                                "Excellent!  Now that you know your way around the Solar System, let's take a look at our galaxay, the Milky Way.");

                            break;
                        case 9:
                            // Hands over to StarMenu.
                            EventFinished(EventType.StarMenu);
                            break;
                    }
                    break;

                    #endregion

                    #region Star Menu

                // Has no InSolarSystem check, so this event keeps running in deep space, where
                // step 1 waits.
                case EventType.StarMenu:

                    DialogCharacter.GetComponent<UISprite>().spriteName = "AstronautMae";

                    DisableSolarSystemButtons();
                    switch (DialogLocation)
                    {
                        case 0:
                            DisableSolarSystemButtons();
                            // Unlocks only the sun button so the player can take the intended
                            // route back.
                            MenuController.NavigationMenu.GetComponent<NavigationMenuController>().SolarSystemButton
                                .GetComponent<Collider>().enabled = true;
                            // The solar system menu stays usable alongside the sun button.
                            MenuController.Instance.EnableColliders(MenuController.SolarSystemMenu);
                            // The arrow sits at (-492, -265), scale 7, turned -150 degrees.
                            EnableDialogBox(Size.Small, false, new Vector4(-492, -265, 7, -150),
                                "You can click on the sun button to go directly back to the center of the solar system.");
                            if (_Camera.Target != null)
                                if (_Camera.Target.name == "Sun")
                                    ShowNextDialog();

                            break;

                        case 1:
                            EnableDialogBox(Size.Small, false, null,
                                "Next, use the scroll wheel on your mouse to back out as far as you can. Then, you will be prompted to go to switch to the Galaxy View, which will take you into Deep Space.");
                            // Turns the galaxy pop-up back on after the lock at the top of this
                            // event. Zooming out can reach deep space on this step and on steps 2
                            // and 3.
                            EnableDeepSpacePopup();
                            // Advances once the deep space view is active.
                            if (MenuController.InDeepSpace)
                                ShowNextDialog();
                            break;


                        case 2:
                            EnableDialogBox(Size.Small, true, null,
                                "Our Sun is just one of many stars in the Milky Way. There are others that are much brighter and larger than ours. See if you can find some.");
                            // Keeps the pop-up on while the player looks around deep space.
                            EnableDeepSpacePopup();
                            // Locks the sun button again after step 0 opened it, so it cannot be
                            // used while the continue steps run.
                            MenuController.NavigationMenu.GetComponent<NavigationMenuController>().SolarSystemButton
                                .GetComponent<Collider>().enabled = false;
                            break;

                        case 3:
                            EnableDialogBox(Size.Small, true, null,
                                "Let's head back to our Solar System now and I will introduce you to someone who will be crucial in helping you shoot for the stars.");
                            EnableDeepSpacePopup();
                            MenuController.NavigationMenu.GetComponent<NavigationMenuController>().SolarSystemButton
                                .GetComponent<Collider>().enabled = false;
                            break;

                        case 4:

                            // Same arrow placement as step 0, pointing at the sun button.
                            EnableDialogBox(Size.ExtraSmall, false, new Vector4(-492f, -265, 7, -150),
                                "Click the Sun icon in the main Navigation menu to return.");
                            // Unlocked again so the player can take this route back.
                            MenuController.NavigationMenu.GetComponent<NavigationMenuController>().SolarSystemButton
                                .GetComponent<Collider>().enabled = true;

                            // Only ends once the player is back in the solar system. Until then
                            // this step keeps showing every frame.
                            if (MenuController.InSolarSystem)
                                EventFinished(EventType.ContractMenu);
                            break;
                    }
                    break;

                    #endregion

                    #region Main Menu

                // Explains game time in three continue steps. Leaving the solar system records
                // this event's end.
                case EventType.MainMenu:
                    if (!MenuController.InSolarSystem)
                        EventFinished(EventType.None);

                    DialogCharacter.GetComponent<UISprite>().spriteName = "AstronautMae";

                    DisableSolarSystemButtons();
                    switch (DialogLocation)
                    {
                        case 0:
                            // Continue only. Steps 0 to 2 have no polling.
                            EnableDialogBox(Size.Small, true, null,
                                "In BrilaRia, this universe moves a little faster.  24 times faster to be exact, so one hour out there is actually on day in here");
                            break;

                        case 1:
                            EnableDialogBox(Size.Small, true, null,
                                "It only takes about three hours in your world for a rocket to reach the moon while in here 3 days will pass as the rocket makes its 400km journey to the lunar surface.");
                            break;

                        case 2:
                            EnableDialogBox(Size.Small, true, null,
                                "Explain timing control when speed stones used (advance players who started late or start over)");
                            break;

                        case 3:
                            // Ends by returning to the solar system menu event.
                            EventFinished(EventType.SolarSystemMenu);
                            break;
                    }
                    break;

                    #endregion

                    #region Contracts

                // The contract walkthrough. It locks each menu and then unlocks single buttons
                // step by step.
                case EventType.ContractMenu:
                    // Clicks and camera stay unlocked. Menus are gated one button at a time in the
                    // steps below.
                    EnableAllMouseClicks();
                    // Locks the galaxy pop-up for the whole event.
                    DisableDeepSpacePopup();
                    DisableSolarSystemButtons();

                    // This name is the one isFalcon compares against, so from the next frame on,
                    // events that test isFalcon take their first branch.
                    DialogCharacter.GetComponent<UISprite>().spriteName = "Kelly";

                    // Hover events stay off until the None restore pass turns them back on.
                    MenuController.Instance.SetSolarSystemHoverOverEvents(false);

                    switch (DialogLocation)
                    {
                        case 0:
                            // Throws if that key was never added to the audio dictionary.
                            PlayDialog(_DialogAudioDictionary["FAIntroduction"]);
                            // Continue shows, so the clip and the text stay up until the button or
                            // Enter.
                            EnableDialogBox(Size.Small, true, null,
                                "Hi, I'm Kelly and I'll be your financial advisor. I'm here to help you get your company off the ground and hopefully off to Mars someday.");
                            break;

                        case 1:
                            // Only the credits button is unlocked, so the contract menu is the one
                            // way forward.
                            MenuController.MainMenu.GetComponent<MainMenuController>().CreditsButton.GetComponent<Collider>()
                                .enabled = true;

                            // The arrow sits at (-193.1, 245.8), scale 7, turned 90 degrees.
                            EnableDialogBox(Size.Small, false, new Vector4(-193.1f, 245.8f, 7, 90),
                                "Let's see what kinds of contracts are available to you. You can open up the contract menu by clicking on the credits icon.");

                            // Compares GameObject references, so the contract menu itself must be
                            // current, not one of its sub-menus.
                            if (MenuController.CurrentMenu == MenuController.ContractMenu)
                                ShowNextDialog();
                            break;

                        case 2:
                            // The box waits 1 second so the contract menu can open first. The
                            // close and complete buttons are locked so the player cannot leave the
                            // step.
                            if (!_AnimationStarted)
                            {
                                // Locks the contract menu's close button. Step 3 locks the
                                // sub-menu's close button as well.
                                MenuController.ContractMenu.GetComponent<ContractMenuController>()
                                    .ContractCloseButton.GetComponent<Collider>().enabled = false;
                                MenuController.ContractMenu.GetComponent<ContractMenuController>()
                                    .CompleteContractsButton.GetComponent<Collider>().enabled = false;

                                // The Large layout with the arrow at (200.4, 221.3), scale 7, with
                                // no rotation.
                                StartCoroutine(WaitForAnimation(1f, Size.Large, false, new Vector4(200.4f, 221.3f, 7, 0),
                                    "It looks like there is only one contract available at the moment. This symbol indicated that this is a research and development contract and will require you to do some practice questions in order to satisfy the requirements and receive the reward. You can see a summary of the requirements and rewards on each contract but let's take a closer look and see what is going on."));
                            }

                            // Checked every frame, including during the 1 second wait. Opening the
                            // sub-menu early moves on before the delayed text appears.
                            if (MenuController.CurrentSubMenu == MenuController.ContractSubMenu)
                                ShowNextDialog();

                            break;

                        case 3:
                            // Only the sub-menu's own close button is locked here.
                            // RnDMenuExplanation unlocks it again.
                            MenuController.ContractSubMenu.GetComponent<ContractSubMenuController>()
                                .ContractSubMenuCloseButton.GetComponent<Collider>().enabled = false;

                            // A continue-only step. No arrow is given.
                            EnableDialogBox(Size.ExtraSmall, true, null, "It looks like Ball Aerospace needs your help!");
                            break;

                        case 4:
                            // The arrow is turned 160 degrees at (63.4, 77.5).
                            EnableDialogBox(Size.Small, true, new Vector4(63.4f, 77.5f, 7, 160),
                                "They need you to contribute 30 research and development points (:rnd) so they can finish the engineering of this communications satellite.");
                            break;

                        case 5:
                            // Uses the Medium layout for the longer text, with the arrow turned
                            // -30 degrees.
                            EnableDialogBox(Size.Medium, true, new Vector4(-73.5f, 15.7f, 7, -30),
                                "If you gather the necessary R&D points, you can check the box and get these rewards. Seventy-five-thousand credits (:crd) and five reputation points (:rep).");
                            break;

                        case 6:
                            // The last continue step before the player is sent to the R&D menu.
                            EnableDialogBox(Size.Small, true, null,
                                "More contracts will become available as your reputation around the world increases. Now let's go get some :rnd to help Ball build their satellite.");
                            break;

                        case 7:
                            // Unlocks only the R&D button on the main menu, so opening that menu
                            // is the way forward.
                            MenuController.MainMenu.GetComponent<MainMenuController>().RnDButton.GetComponent<Collider>()
                                .enabled = true;
                            // The arrow target changes with the open menu, since the R&D button
                            // sits in a different place while the contract menu is open.
                            if (MenuController.CurrentMenu == MenuController.ContractMenu)
                                EnableDialogBox(Size.Small, false, new Vector4(-271f, 243f, 7, 90),
                                    "You can win :rnd by opening the research and development menu from the main menu.");
                            else
                                EnableDialogBox(Size.Small, false, new Vector4(-68f, 243f, 7, 90),
                                    "You can win :rnd by opening the research and development menu from the main menu.");
                            // Reaching the R&D menu moves on to step 8 and clears
                            // _AnimationStarted.
                            if (MenuController.CurrentMenu == MenuController.RnDMenu)
                                ShowNextDialog();
                            break;

                        case 8:
                            // If the player leaves the R&D menu, the step falls back to 7 so the
                            // arrow points at the button again. This fallback is not saved until
                            // the next ShowNextDialog.
                            if (MenuController.CurrentMenu != MenuController.RnDMenu)
                                DialogLocation = 7;
                            else if (!_AnimationStarted)
                                StartCoroutine(WaitForAnimation(1f, Size.ExtraSmall, false, new Vector4(-173.4f, 176.8f, 7, 0),
                                    "Let's start with some quick and easy :rnd points here."));
                            break;
                    }
                    break;

                    #endregion

                    #region RnD Timed Test 5 Questions
                // A shorter R&D path that ends at FillContract once enough points are held.
                case EventType.RnDTimedTest:

                    // Uses the sprite isFalcon tests.
                    DialogCharacter.GetComponent<UISprite>().spriteName = "Kelly";

                    switch (DialogLocation)
                    {
                        case 0:
                            // A continue-only opening step.
                            EnableDialogBox(Size.ExtraSmall, true, null,
                                "Now let's get some RnD points to fill that contract.");
                            break;

                        case 1:
                            // The Vector4 sets rotation and scale. The position is then
                            // overwritten just below.
                            EnableDialogBox(Size.Small, false, new Vector4(-132.4f, 261.2f, 7, 45),
                                "Click the :rnd icon on your Main Menu at the top of your screen.");
                            // The button's world position is read fresh each frame, so the arrow
                            // keeps up if the button moves.
                            var rnDPos = MenuController.MainMenu.GetComponent<MainMenuController>().RnDButton
                                .transform.position;
                            // Sets the world position after EnableDialogBox set the local
                            // position, so the arrow follows the R&D button wherever it is. The
                            // offset is 0.1 left and 0.2 down in world units.
                            DialogArrow.transform.position = new Vector3(rnDPos.x - .1f, rnDPos.y - .2f, rnDPos.z);

                            // Opening the R&D menu moves on to step 2.
                            if (MenuController.CurrentMenu == MenuController.RnDMenu)
                                ShowNextDialog();
                            break;

                        case 2:
                            // Waits for a scene change. No arrow is given.
                            EnableDialogBox(Size.Small, false, null,
                                "Click on the one of the research and development buttons to go earn some R&D points.");

                            // Matches any scene whose name contains this text.
                            if (SceneManager.GetActiveScene().name.Contains("RnDTimedTest"))
                                ShowNextDialog();
                            break;

                        case 3:
                            // A continue-only step shown inside the test scene.
                            EnableDialogBox(Size.Small, true, null,
                                "You will be rewarded one research and development point for each correct answer. You need 5 to complete your first contract.");
                            break;

                        case 4:
                            // Hides the box while the player answers questions, and waits until at
                            // least 5 R&D points are held.
                            DisableDialogBox();

                            // Checked every frame while the box is hidden. For example, 4 points
                            // keeps waiting and 5 ends the event.
                            if (IOController.Player.RnD >= 5)
                                EventFinished(EventType.FillContract);

                            break;
                    }

                    break;

                #endregion

                #region Fill Contract
                // Leads the player back to the solar system and through the contract sub-menu.
                case EventType.FillContract:

                    DialogCharacter.GetComponent<UISprite>().spriteName = "Kelly";

                    switch (DialogLocation)
                    {
                        case 0:
                            // (-475, -310, 7, 180) turns the arrow half a turn at scale 7.
                            EnableDialogBox(Size.Small, false, new Vector4(-475f, -310f, 7, 180),
                                "Great! Now let's use those RnD points to fill that Ball Aerospace contract, but first, meet me back at the Solar System.");
                            // Advances once the active scene's name contains "SolarSystem".
                            if (SceneManager.GetActiveScene().name.Contains("SolarSystem"))
                                ShowNextDialog();
                            break;

                        case 1:
                            // No arrow, so the text alone guides the player to the sub-menu.
                            EnableDialogBox(Size.Small, false, null,
                                "Click on the :crd icon to revisit your contracts. Then click the Currrent tab to find the Ball Aerospace contract.");

                            // Opening the contract sub-menu moves on to step 2.
                            if (MenuController.CurrentSubMenu == MenuController.ContractSubMenu)
                                ShowNextDialog();
                            break;

                        case 2:
                            // Continue only. Filling the contract itself is not polled here.
                            EnableDialogBox(Size.ExtraSmall, true, null,
                                "Great. Now click the Fill button to your complete your contract.");
                            break;

                        case 3:
                            // Uses the Medium layout for the longer text.
                            EnableDialogBox(Size.Medium, true, null,
                                "Congratulations, you just filled your first contract. Notice how your reputation and experience points also increased in addition to your credits.");
                            break;

                        case 4:
                            // Hands over to SpaceNewsMenu.
                            EventFinished(EventType.SpaceNewsMenu);
                            break;
                    }
                    break;
                #endregion

                #region SpaceNews

                // Three continue-only steps, then a handover at step 3.
                case EventType.SpaceNewsMenu:

                    DialogCharacter.GetComponent<UISprite>().spriteName = "Kelly";

                    switch (DialogLocation)
                    {

                        case 0:
                            EnableDialogBox(Size.ExtraSmall, true, null,
                                "Wow. you made it to Space News!");
                            break;
                        case 1:
                            EnableDialogBox(Size.ExtraSmall, true, null,
                                "Space News is the leading source for information about the space industry.  Keep up the good work and you may be featured again!");
                            break;

                        case 2:
                            // Unlike most steps with an arrow, continue stays available here, so
                            // the player is not asked to click the icon.
                            EnableDialogBox(Size.ExtraSmall, true, new Vector4(90f, 290f, 7, 135),
                                "You can check Space News by clicking the :rep icon on your Main Menu.");
                            break;

                        case 3:
                            // Hands over to BuyMenu.
                            EventFinished(EventType.BuyMenu);
                            break;
                    }
                    break;

                #endregion

                #region Buy and Launch Falcon Rocket!!


                // Teaches buying and then opening the inventory. Steps 1, 4 and 6 wait on the
                // player.
                case EventType.BuyMenu:

                    DialogCharacter.GetComponent<UISprite>().spriteName = "Kelly";

                    switch (DialogLocation)
                    {
                        case 0:
                            EnableDialogBox(Size.Small, true, null,
                                "Now that you have built a reputation and earned some credits, Let me show you how to purchase a rocket.");
                            break;

                        case 1:
                            // The arrow sits at (-406, -250), turned -140 degrees.
                            EnableDialogBox(Size.ExtraSmall, false, new Vector4(-406f, -250, 7, -140),
                                "Click on the Shopping Cart in your Navigation Menu.");
                            // Equals is called on CurrentMenu, so this throws if no menu is
                            // current.
                            if (MenuController.CurrentMenu.Equals(MenuController.BuyMenu))
                                ShowNextDialog();

                            break;
                        case 2:
                            // A continue-only step.
                            EnableDialogBox(Size.Small, true, null,
                                "The Buy Menu items are able to be reordered however you want. Simply click and hold on an icon, drag it to the left, and move it to its new location.\n"
                                );
                            
                            break;
                        case 3:
                            // The arrow points at the filter buttons, turned 30 degrees.
                            EnableDialogBox(Size.Small, true, new Vector4(385f, 260f, 7, 30),
                                "The Buy Menu can be filtered to show only a particular type of item by using the buttons at the top of the menu."
                                );
                            break;
                        case 4:
                            // No arrow, and the step waits on the selected object.
                            EnableDialogBox(Size.Small, false, null,
                                "Click on the Falcon9 rocket to open the sub-menu which displays information about it and gives you the option to buy.");

                         
                            // Matches by the enum name of the selected object's type.
                            if (MenuController.CurrentSpaceObject != null)
                                if (MenuController.CurrentSpaceObject.SpaceObjectType.ToString() == "Falcon9")
                                    ShowNextDialog();
                            break;

                        case 5:
                            // Continue only. The purchase is not polled.
                            EnableDialogBox(Size.ExtraSmall, true, null, "Great. Now purchase the Falcon9. You can even rename it if you like.");

                            break;

                        case 6:
                            // The same kind of prompt as step 1, with the arrow at (-475, -250).
                            EnableDialogBox(Size.Small, false, new Vector4(-475, -250, 7, -140),
                                "How about we try launching your Falcon9? You can access your Inventory Menu by clicking the Buckey Ball icon in your Navigation Menu.");
                            // As in step 1, Equals is called on CurrentMenu.
                            if (MenuController.CurrentMenu.Equals(MenuController.InventoryMenu))
                                ShowNextDialog();
                            break;

                        case 7:
                            // A continue-only step before the handover at step 8.
                            EnableDialogBox(Size.ExtraSmall, true, null,
                                "Click on the Falcon9 in your Inventory Menu and hit the Launch button.");

                            break;

                        case 8:
                            // Moves on to the rocket launch dialogs.
                            EventFinished(EventType.RocketLaunchMenu);
                            break;
                    }
                    break;

                // Steps 0 to 4 each show the same Medium box with continue. Higher steps have no
                // case until the step passes 12 and the check at the top records the end.
                case EventType.RocketLaunchMenu:
                    switch (DialogLocation)
                    {
                        case 0:
                            EnableDialogBox(Size.Medium, true, null,
                                "Dialog");
                            break;
                        case 1:
                            EnableDialogBox(Size.Medium, true, null,
                                "Dialog");
                            break;
                        case 2:
                            EnableDialogBox(Size.Medium, true, null,
                                "Dialog");
                            break;
                        case 3:
                            EnableDialogBox(Size.Medium, true, null,
                                "Dialog");
                            break;
                        case 4:
                            EnableDialogBox(Size.Medium, true, null,
                                "Dialog");
                            break;

                    }
                    break;

                // Same layout as RocketLaunchMenu: five continue steps, then nothing until the
                // step passes 12.
                case EventType.FalconLandingMenu:
                    switch (DialogLocation)
                    {
                        case 0:
                            EnableDialogBox(Size.Medium, true, null,
                                "Dialog");
                            break;
                        case 1:
                            EnableDialogBox(Size.Medium, true, null,
                                "Dialog");
                            break;
                        case 2:
                            EnableDialogBox(Size.Medium, true, null,
                                "Dialog");
                            break;
                        case 3:
                            EnableDialogBox(Size.Medium, true, null,
                                "Dialog");
                            break;
                        case 4:
                            EnableDialogBox(Size.Medium, true, null,
                                "Dialog");
                            break;
                    }
                    break;

                // Same five-step pattern as the two events above.
                case EventType.InventoryMenu:
                    switch (DialogLocation)
                    {
                        case 0:
                            EnableDialogBox(Size.Medium, true, null,
                                "Dialog");
                            break;
                        case 1:
                            EnableDialogBox(Size.Medium, true, null,
                                "Dialog");
                            break;
                        case 2:
                            EnableDialogBox(Size.Medium, true, null,
                                "Dialog");
                            break;
                        case 3:
                            EnableDialogBox(Size.Medium, true, null,
                                "Dialog");
                            break;
                        case 4:
                            EnableDialogBox(Size.Medium, true, null,
                                "Dialog");
                            break;

                    }
                    break;

                #endregion


                    #region Satellite Contract
                // Every step shows continue and nothing is polled, so the player moves through all
                // nine steps by button.
                case EventType.SatelliteMission:

                    DialogCharacter.GetComponent<UISprite>().spriteName = "AstronautMae";
                    switch (DialogLocation)
                    {
                        case 0:
                            EnableDialogBox(Size.ExtraSmall, true, null,
                                "I see that you have accepted a Satellite Mission. How exciting!");
                            break;

                        case 1:
                            EnableDialogBox(Size.ExtraSmall, true, null,
                                "Let's see, you need to buy a Jason2 Satellite and launch it into orbit.");
                            break;

                        case 2:
                            EnableDialogBox(Size.Small, true, null,
                                "Go to your Buy Menu to purchase a Jason2, then open it up in your Inventory Menu.");
                            break;

                        case 3:
                            EnableDialogBox(Size.ExtraSmall, true, null,
                                "Good. Now for the next step, make sure you have a rocket.");
                            break;

                        case 4:
                            EnableDialogBox(Size.ExtraSmall, true, null,
                                "Now you need to load the Jason2 onto the rocket in order to launch it into space.");
                            break;

                        case 5:
                            EnableDialogBox(Size.Small, true, null,
                                "You can do that by opening your rocket's submenu, then dragging the satellite icon from your inventory menu into the loading window.");
                            break;

                        case 6:
                            EnableDialogBox(Size.ExtraSmall, true, null,
                                "Nice job!. Now, proceed with launching the rocket just like you did before.");
                            break;

                        case 7:
                            EnableDialogBox(Size.ExtraSmall, true, null,
                                "Now that your Jason2 is in orbit, fill your contract and receive your rewards.");
                            break;
                        case 8:
                            // Uses the Medium layout. Continue from here moves to step 9, which
                            // has no case.
                            EnableDialogBox(Size.Medium, true, null,
                                "Uh oh! It seems that you ran out of time to fill this contract.  Don't worry, though. You will have more chances in the future with other contracts.");
                            break;
                    }
                    break;

                    #endregion

                #region High Level Explanations

                // The main navigation lesson. It locks most input, lets the player travel to
                // chosen targets, and sends wrong picks to a retry step.
                case EventType.NavigationWalkThrough:
                    // Outside the solar system scene the end is recorded, yet the rest of this
                    // case still runs this frame.
                    if (SceneManager.GetActiveScene().name != "SolarSystem")
                        EventFinished(EventType.None);

                    // Blocks camera target changes through the solar system until step 4, where
                    // the player is sent to a chosen planet.
                    SolarSystemController.AllowSetTarget = false;

                    // Turns the speaker sprite back on after Introduction step 2 turned it off.
                    DialogCharacter.GetComponent<UISprite>().enabled = true;
                    // Repeats the unlock done at the top of the frame. The calls below narrow it
                    // again.
                    EnableAllMouseClicks();
                    // The galaxy pop-up stays locked for the whole walkthrough.
                    DisableDeepSpacePopup();
                    DisableSolarSystemButtons();
                    // Runs after DisableSolarSystemButtons, so the sun and settings buttons, plus
                    // the solar system menu inside that scene, come back.
                    EnableSolarSystemNavigation();

                    // Set after isFalcon was read at the top of this frame, so isFalcon reflects
                    // the sprite left from the previous frame or event.
                    DialogCharacter.spriteName = "AstronautMae";

                    // Hover events stay off while the walkthrough runs.
                    MenuController.Instance.SetSolarSystemHoverOverEvents(false);
                    // Orbit and gyro stay on here even though EnableAllMouseClicks already set
                    // them, so this event always allows orbiting.
                    Camera.main.GetComponent<CameraController>().EnableOrbitAndGyro = true;

                    switch (DialogLocation)
                    {
                        case 0:
                            // Locks the solar system menu again after EnableSolarSystemNavigation
                            // opened it, so only continue moves on from step 0.
                            MenuController.Instance.DisableColliders(MenuController.SolarSystemMenu);

                            // The isFalcon branch places the arrow at y -275.7, and the other
                            // branch at y -300. Both are turned -163.4 degrees.
                            if (isFalcon)
                                EnableDialogBox(Size.Small, true, new Vector4(364.3f, -275.7f, 7, (float) -163.4),
                                    "My name is Astronaut Kelly and this is BrilaRia. Let me start by showing you how to navigate the Solar System Menu.");
                            else
                                EnableDialogBox(Size.Small, true, new Vector4(364.3f, -300f, 7, (float) -163.4),
                                    "My name is Astronaut Mae and this is BrilaRia. Let me start by showing you how to navigate the Solar System Menu.");

                            break;

                        case 1:
                            // The non-isFalcon arrow has z 0, so it shows at the default scale of
                            // 10.
                            if (isFalcon)
                                EnableDialogBox(Size.ExtraSmall, false, new Vector4(505f, 185f, 7, 0),
                                    "Let's start by going to Earth.");
                            else
                                EnableDialogBox(Size.ExtraSmall, false, new Vector4(470f, 210f, 0, 0),
                                    "Let's start by going to Earth.");

                            // Runs before the arrow logic below, so the frame that reaches the
                            // target still finishes drawing the arrow for step 1.
                            if (_Camera.Target != null)
                                if (_Camera.Target.name == "Earth")
                                    ShowNextDialog();

                            // Read from the camera again rather than from _Camera, which points to
                            // the same component when it exists.
                            var completedTravel = Camera.main.GetComponent<CameraController>().CompletedTravel;

                            // Throws if no menu is current, because Equals is called on
                            // CurrentMenu.
                            var activeMenu = MenuController.CurrentMenu.Equals(MenuController.SolarSystemMenu);

                            // Runs after EnableDialogBox showed the arrow, so this decides what
                            // shows in the same frame.
                            if (activeMenu && completedTravel)
                                DialogArrow.SetActive(true);
                            else
                                DialogArrow.SetActive(false);

                            break;

                        // The coroutine hides the box for the wait, then shows the satellites text
                        // with continue.
                        case 2:
                            // Locks the country menu's back button while the satellites dialog is
                            // delayed, so the player stays at Earth.
                            MenuController.CountryMenu.GetComponent<CountryMenuController>().CountryMenuBackButton
                                .GetComponent<Collider>().enabled = false;
                            // Guards both the coroutine and the touch dialog, so each starts once
                            // per visit to this step.
                            if (!_AnimationStarted)
                            {
                                // isFalcon waits 5 seconds, the other sprite 3.5 seconds, before
                                // the box appears.
                                if (isFalcon)
                                    StartCoroutine(WaitForAnimation(5f, Size.Small, true, null,
                                        "Wow! Look at all of those satellites flying around Earth! Some day, you'll have a constellation of your own as well, but more on that later."));
                                else
                                    StartCoroutine(WaitForAnimation(3.5f, Size.Small, true, null,
                                        "Wow! Look at all of those satellites flying around Earth! You can also click on the country menu to rotate to a specific location."));

                                // On touch devices the touch dialog is shown at once. The
                                // coroutine started above then replaces it once its wait ends.
                                if (Input.touchSupported)
                                    EnableDialogBox(Size.Large, false, new Vector4(345.5f, 271.3f, 7, 45),
                                        "Wow! Look at all of those satellites flying around Earth! You can rotate around the planet by dragging your finger across the screen.");
                            }
                            break;

                        case 3:
                            // Unlocks the back button that step 2 locked, so the player can leave
                            // Earth.
                            MenuController.CountryMenu.GetComponent<CountryMenuController>().CountryMenuBackButton
                                .GetComponent<Collider>().enabled = true;
                            // ShowNextDialog from step 2 cleared the flag, so this block runs.
                            // Every action in step 3, including the Sun check, sits inside it.
                            if (!_AnimationStarted)
                            {
                                // Reopens the whole country menu, not only its back button.
                                MenuController.Instance.EnableColliders(MenuController.CountryMenu);
                                if (isFalcon)
                                    EnableDialogBox(Size.ExtraSmall, false, new Vector4(437.5f, 253.3f, 7, 35),
                                        "Let's head back now.");
                                else
                                    EnableDialogBox(Size.ExtraSmall, false, new Vector4(-502.7f, -280.5f, 7, -145),
                                        "Click here to go back to the Sun.");


                                // Reaching the Sun moves on to step 4.
                                if (_Camera.Target != null)
                                    if (_Camera.Target.name == "Sun")
                                        ShowNextDialog();
                            }
                            break;

                        case 4:
                            // Camera targets are allowed again from this step on.
                            SolarSystemController.AllowSetTarget = true;

                            // No arrow or continue, so only the camera target can move this step
                            // on.
                            EnableDialogBox(Size.Small, false, null,
                                "Now, let's go to Jupiter. Do you know which symbol it is?");

                            // Reaching Jupiter advances. Any other target except the Sun jumps to
                            // step 8, the retry step, and saves at once so a reload keeps the
                            // detour.
                            if (_Camera.Target != null)
                                if (_Camera.Target.name == "Jupiter")
                                    ShowNextDialog();
                                else if (_Camera.Target)
                                    if (_Camera.Target.name != "Sun")
                                    {
                                        DialogLocation = 8; // Go to the Move Around Lesson

                                        IOController.SavePlayer();
                                    }
                            break;

                        // Starts the delayed praise once. Continue in that box moves on to step 6.
                        case 5:
                            SolarSystemController.AllowSetTarget = true;
                            if (!_AnimationStarted)
                                StartCoroutine(WaitForAnimation(4f, Size.ExtraSmall, true, null,
                                    "Nice Job!"));
                            break;

                        // Never moves on by itself. The continue button, shown only when the
                        // target is the named moon, moves on to step 7.
                        case 6:
                            SolarSystemController.AllowSetTarget = true;
                            // With no target, neither dialog is drawn this frame and the box keeps
                            // its last state.
                            if (_Camera.Target != null)
                                if (_Camera.Target.name == "Triton")
                                    EnableDialogBox(Size.ExtraSmall, true, null,
                                        "Very good!");
                                else
                                    EnableDialogBox(Size.Small, false, null,
                                        "Now try and find Triton, I'll give you a hint, it's around Neptune.");
                            break;
                        // Step 7 only records the handover.
                        case 7:
                            SolarSystemController.AllowSetTarget = true;
                            // Hands over to DeepSpace without resetting the step here.
                            EventFinished(EventType.DeepSpace);
                            break;

                        case 8:
                            // Targets stay allowed during the retry.
                            SolarSystemController.AllowSetTarget = true;
                            // Step 8 returns to step 5 once Jupiter is reached. The pointer is
                            // hidden and the flag is cleared so step 5 starts its delayed praise.
                            if (_Camera.Target != null && _Camera.Target.name == "Jupiter")
                            {
                                DialogLocation = 5; //skip ahead for anyone who tried to skip the intro

                                IOController.SavePlayer();

                                // Hides the pointer, since step 5 shows no arrow and its coroutine
                                // hides the box first.
                                DialogArrow.SetActive(false);

                                _AnimationStarted = false;
                            }
                            else
                            {
                                // No arrow is passed, so this call hides the arrow before the
                                // branch below decides whether to show it.
                                EnableDialogBox(Size.ExtraSmall, false, null, "Oops, not that one. Try again.");

                                // While the camera is travelling the pointer is hidden. Once it
                                // stops, the pointer is placed for whichever menu is showing.
                                if (Camera.main.GetComponent<CameraController>().CompletedTravel)
                                {
                                    // The Unity object test runs before Equals, so a missing
                                    // current menu falls through to the last branch instead of
                                    // throwing.
                                    if (MenuController.CurrentMenu && MenuController.CurrentMenu.Equals(MenuController.MoonMenu))
                                    {
                                        // Uses the arrow's world z as its local z.
                                        DialogArrow.transform.localPosition = new Vector3(390, 240,
                                            DialogArrow.transform.position.z);
                                        // Turns the arrow a quarter turn, to 90 degrees, for the
                                        // moon menu.
                                        DialogArrow.transform.localRotation = Quaternion.Euler(0, 0, 90);
                                        DialogArrow.SetActive(true);
                                    }
                                    else if (MenuController.CurrentMenu && MenuController.CurrentMenu.Equals(MenuController.CountryMenu))
                                    {
                                        // Placement for the country menu: (305, 273.7), turned 35
                                        // degrees.
                                        DialogArrow.transform.localPosition = new Vector3(305, 273.7f,
                                            DialogArrow.transform.position.z);
                                        DialogArrow.transform.localRotation = Quaternion.Euler(0, 0, 35);
                                        DialogArrow.SetActive(true);
                                    }
                                    else
                                    {
                                        // Default placement when neither the moon menu nor the
                                        // country menu is open: (493, -145) with no rotation.
                                        DialogArrow.transform.localPosition = new Vector3(493, -145,
                                        DialogArrow.transform.position.z);
                                        DialogArrow.transform.localRotation = Quaternion.Euler(0, 0, 0);
                                        DialogArrow.SetActive(true);
                                    }
                                }
                                else
                                   DialogArrow.SetActive(false); 
                            }
                            break;

                    }
                    break;

                // Guides the player out to deep space and back. The step index moves on its own on
                // the first frame in the deep space scene.
                case EventType.DeepSpace:
                    // Locks the menus, although steps 0 and 3 and above reopen navigation through
                    // EnableSolarSystemNavigation.
                    DisableSolarSystemButtons();
                    EnableAllMouseClicks();
                    // The galaxy pop-up stays on so zooming out can reach deep space.
                    EnableDeepSpacePopup();

                    // Sets the name on the sprite field directly, as NavigationWalkThrough does.
                    DialogCharacter.spriteName = "AstronautMae";

                    MenuController.Instance.SetSolarSystemHoverOverEvents(false);

                    switch (DialogLocation)
                    {
                        case 0:
                            // Skipped when the moon menu is missing or destroyed, as it may be
                            // outside the solar system.
                            if(MenuController.MoonMenu)
                                MenuController.MoonMenu.GetComponent<MoonMenuController>()
                                .MoonSubMenuBackButton.GetComponent<Collider>().enabled = true;

                            var scene = SceneManager.GetActiveScene();
                            // Compares the exact scene name. Any other scene shows the prompt.
                            if (scene.name == "DeepSpace")
                            {
                                // Reaching deep space skips the prompt. The step is not saved
                                // here.
                                DialogLocation++;
                                // Clears the source's main clip. One-shot clips and
                                // _LastPlayedClip are left as they were.
                                _AudioSource.clip = null;
                            }
                            else
                            {

                                // The isFalcon text mentions the back button. The other text
                                // points to the navigation button.
                                if (isFalcon)
                                    EnableDialogBox(Size.Medium, false, new Vector4(-521.4f, -267.7f, 7, (float) -142.2),
                                        "How about we take a look at our galaxy, the Milky Way? Go ahead and click on the back button. Next, use your scroll wheel to zoom out as far as you can and you will be prompted to view things from deep space.");
                                else
                                    EnableDialogBox(Size.Medium, false, new Vector4(-510, -267.7f, 7, (float) -142.2),
                                        "How about we take a look at our galaxy, the Milky Way? Return to the sun with the navigation button. Then zoom out as far as you can and you will be prompted to view things from deep space.");

                                // On touch devices this text replaces the one set just above.
                                if (Input.touchSupported)
                                    EnableDialogBox(Size.Medium, false, new Vector4(-510, -267.7f, 7, (float) -142.2),
                                        "How about we take a look at our galaxy, the Milky Way? Return to the sun with the navigation button. Then zoom out as far as you can by unpinching your fingers, and you will be prompted to view things from deep space.");


                                // Reopens the sun and settings buttons each frame, after the lock
                                // at the top of this event.
                                EnableSolarSystemNavigation();
                            }
                            break;

                        case 1:
                            // Continue shows, so the player moves on by button.
                            if (isFalcon)
                                EnableDialogBox(Size.Small, true, null,
                                    "Very good. Now just marvel at all of those stars. You can also use your left mouse button to orbit around the environment.");
                            else
                                EnableDialogBox(Size.Small, true, null,
                                    "Very good. Now just marvel at all of those stars. You can use your left mouse button to orbit around the environment.");

                            // On touch devices this replaces the text set just above in the same
                            // frame.
                            if (Input.touchSupported)
                                EnableDialogBox(Size.Small, true, null,
                                    "Very good. Now, just marvel at all those stars. You can orbit around the environment by dragging your finger along the screen.");
                            break;

                        case 2:
                            // The 5 second wait starts once, and the box stays hidden in the
                            // meantime.
                            if (!_AnimationStarted)
                                StartCoroutine(WaitForAnimation(5f, Size.Small, true, null,
                                    "Let's head back to our solar system now, so I can introduce you to someone who will be crucial in helping you shoot for the stars."));
                            break;
                        // Any step from 3 on lands here. With that sprite only a pointer shows, at
                        // scale 7. Otherwise a dialog shows. The event ends once the solar system
                        // scene is active.
                        default:
                            // With the sprite isFalcon tests, the box is hidden and only the arrow
                            // shows, turned -90 degrees at (-583, -233).
                            if (isFalcon)
                            {
                                DisableDialogBox();
                                DialogArrow.transform.localPosition = new Vector3(-583, -233,
                                    DialogArrow.transform.position.z);
                                DialogArrow.transform.localRotation = Quaternion.Euler(0, 0, -90);
                                // Keeps the arrow's own z scale, unlike EnableDialogBox, which
                                // sets it to 0.
                                DialogArrow.transform.localScale =
                                    new Vector3(7, 7, DialogArrow.transform.localScale.z);

                                DialogArrow.SetActive(true);
                            }
                            else
                                EnableDialogBox(Size.Small, false, new Vector4(-510f, -270, 7, -145),
                                    "You can get there by clicking on the Sun icon in the Navigation menu.");

                            // Reopens navigation so the sun button can be clicked.
                            EnableSolarSystemNavigation();
                            // The exact scene name ends the event and hands over to SpaceXVideo.
                            if (SceneManager.GetActiveScene().name == "SolarSystem")
                                EventFinished(EventType.SpaceXVideo);
                            break;
                    }
                    break;

                // Explains the timed test and then checks the R&D total and the reputation.
                case EventType.FirstContractExplanation:
                    EnableAllMouseClicks();
                    DisableDeepSpacePopup();
                    DisableSolarSystemButtons();
                    // Repeats the locks above without the null checks, so both menus must exist
                    // while this event runs.
                    MenuController.Instance.DisableColliders(MenuController.NavigationMenu);
                    MenuController.Instance.DisableColliders(MenuController.MainMenu);

                    DialogCharacter.GetComponent<UISprite>().spriteName = "Kelly";

                    switch (DialogLocation)
                    {
                        case 0:
                            // Two continue steps before the check at step 3.
                            EnableDialogBox(Size.Small, true, null,
                                "This is the blackboard room. This is where we do our most intense mathematical research. Your goal it to answer these math questions as quickly as possible.");
                            break;
                        case 1:
                            // Uses the Medium layout for the longer text.
                            EnableDialogBox(Size.Medium, true, null,
                                "There is a 10 second penalty for each wrong answer and you will be rewarded bonus :rnd points for getting a top score, otherwise you just receive 1:rnd for each correct answer.");
                            break;
                        case 2:

                            // Step 2 has no dialog. It advances on the next frame by itself.
                            ShowNextDialog();

                            break;
                        // Reached on the frame after step 2. It stays until the contract menu
                        // opens.
                        case 3:

                            // 30 R&D points separates a retry from a pass. Both branches still
                            // advance once the contract menu opens.
                            if (IOController.Player.RnD < 30)
                                EnableDialogBox(Size.Small, false, null,
                                    "Oh no, it looks like you came up a little short, let's try again. Click ok after you have seen your results and then click start again.");
                            else
                            {
                                // The credits button is unlocked only when the total is 30 or
                                // more.
                                MenuController.MainMenu.GetComponent<MainMenuController>().CreditsButton
                                    .GetComponent<Collider>().enabled = true;
                                EnableDialogBox(Size.Small, false, null,
                                    "Great good, let's fill that contract! Go ahead and open back up the contract menu.");
                            }
                            // Either branch moves on once the contract menu is current.
                            if (MenuController.CurrentMenu == MenuController.ContractMenu)
                                ShowNextDialog();
                            break;

                        case 4:
                            // Kept unlocked each frame so the player can reopen contracts.
                            MenuController.MainMenu.GetComponent<MainMenuController>().CreditsButton.GetComponent<Collider>()
                                    .enabled = true;
                            // Outside the contract menu the box is hidden. Inside it, the short
                            // prompt appears after 1 second.
                            if (MenuController.CurrentMenu == MenuController.ContractMenu)
                            {
                                if (!_AnimationStarted)
                                    StartCoroutine(WaitForAnimation(1f, Size.ExtraSmall, false, new Vector4(192.1f, 229.5f, 7, 0),
                                        "Almost there!"));
                            }
                            else
                                DisableDialogBox();
                            // Opening the sub-menu moves on to step 5.
                            if (MenuController.CurrentSubMenu == MenuController.ContractSubMenu)
                                ShowNextDialog();

                            break;

                        case 5:
                            MenuController.MainMenu.GetComponent<MainMenuController>().CreditsButton.GetComponent<Collider>()
                                    .enabled = true;

                            // Hidden first each frame, so the box only shows while reputation is
                            // above 0.
                            DisableDialogBox();

                            // Any reputation above 0 counts as the contract being filled.
                            if (IOController.Player.Reputation > 0.0)
                            {
                                // z is 0 here, so the arrow shows at scale 10, turned -156
                                // degrees.
                                EnableDialogBox(Size.Small, false, new Vector4(-471.4f, -256.9f, 0, -156),
                                    "Fantastic! Now let's go back to the solar system so I can introduct you to someone else.");
                                // Unlocks the sun button so the player can return to the solar
                                // system.
                                MenuController.NavigationMenu.GetComponent<NavigationMenuController>().SolarSystemButton
                                    .GetComponent<Collider>().enabled = true;
                                // Hands over to SpaceXVideo once reputation is above 0.
                                EventFinished(EventType.SpaceXVideo);
                            }
                            break;
                    }
                    break;

                // Sends the player to the R&D test and ends at FillContract once enough points are
                // held.
                case EventType.RnDMenuExplanation:
                    EnableAllMouseClicks();
                    DisableDeepSpacePopup();
                    // Unlocks the three solar system menus and locks the galaxy pop-up.
                    EnableSolarSystemButtons();

                    DialogCharacter.GetComponent<UISprite>().spriteName = "Kelly";

                    switch (DialogLocation)
                    {
                        case 0:
                            // Unlocks the whole main menu, not only the R&D button.
                            MenuController.Instance.EnableColliders(MenuController.MainMenu);

                            // Reopens both close buttons that the contract steps locked, so the
                            // player can leave those menus.
                            MenuController.ContractSubMenu.GetComponent<ContractSubMenuController>()
                                    .ContractSubMenuCloseButton.GetComponent<BoxCollider>().enabled = true;
                            MenuController.ContractMenu.GetComponent<ContractMenuController>().ContractCloseButton
                                .GetComponent<BoxCollider>()
                                .enabled = true;

                            // The Vector4 sets rotation and scale. The position is overwritten
                            // below from the button's world position.
                            EnableDialogBox(Size.Small, false, new Vector4(-132.4f, 261.2f, 7, 45),
                                "You can get started by clicking on the :rnd icon at the top of your screen.");
                            // Throws if that key was never added to the audio dictionary.
                            PlayDialog(_DialogAudioDictionary["RnDIcon"]);
                            // Read each frame, so the arrow follows the button, offset 0.1 left
                            // and 0.2 down.
                            var rnDPos = MenuController.MainMenu.GetComponent<MainMenuController>().RnDButton
                                .transform.position;
                            DialogArrow.transform.position = new Vector3(rnDPos.x - .1f, rnDPos.y - .2f, rnDPos.z);

                            // Opening the R&D menu moves on to step 1.
                            if (MenuController.CurrentMenu == MenuController.RnDMenu)
                                ShowNextDialog();
                            break;

                        case 1:
                            DialogArrow.SetActive(false);
                            EnableDialogBox(Size.Small, false, null,
                                "Click on the one of the research and development buttons to go earn some R&D points.");

                            // Any scene whose name contains this text moves on to step 2.
                            if (SceneManager.GetActiveScene().name.Contains("RnDTimedTest"))
                                ShowNextDialog();
                            break;

                        case 2:
                            // A continue-only step inside the test scene.
                            EnableDialogBox(Size.Small, true, null,
                                "You will be rewarded one research and development point for each correct answer. You need 5 to complete your first contract.");
                            break;

                        case 3:
                            DisableDialogBox();

                            // For example, 4 points keeps waiting with the box hidden, and 5 hands
                            // over to FillContract.
                            if (IOController.Player.RnD >= 5)
                                EventFinished(EventType.FillContract);

                            break;
                    }
                    break;

                // Has no step cases. It only starts the movie or restores clicks, depending on the
                // scene.
                case EventType.KhanAcademyVideo:
                    // Plays the movie once in the timed test scene. The MoviePlaying check stops a
                    // restart every frame.
                    if (SceneManager.GetActiveScene().name == "RnDTimedTest")
                    {
                        DisableDialogBox();
                        // Reads the SceneController on the main camera, so that component must be
                        // there in this scene.
                        if (!Camera.main.GetComponent<SceneController>().MoviePlaying)
                            Camera.main.GetComponent<SceneController>().PlayMovieUMP();
                    }
                    else
                    {
                        // Outside the test scene the box stays hidden and clicks stay unlocked.
                        DisableDialogBox();
                        EnableAllMouseClicks();
                    }
                    break;

                // Teaches the inventory sub-menu and loading cargo, and ends in the launch scene.
                case EventType.InventoryMenuExplanation:
                    EnableAllMouseClicks();
                    DisableDeepSpacePopup();
                    EnableSolarSystemButtons();

                    switch (DialogLocation)
                    {
                        case 0:
                            // Continue only. The arrow this text refers to is not passed, so none
                            // shows.
                            EnableDialogBox(Size.Small, true, null,
                                "The Inventory Window opens up after buying & naming your purchase (You can click on the Buckey Ball in the bottom left, as shown by the arrow, to get back here at anytime)");
                            break;
                        case 1:
                            EnableDialogBox(Size.Small, true, null,
                                "Just like the Buy Menu, the Inventory can be filtered too. This will be helpful as you acquire more and more items.");
                            break;
                        case 2:
                            // Waits until the selected object has the named type.
                            EnableDialogBox(Size.ExtraSmall, false, null,
                                "Click on the Zenit in order to open the sub-menu.");

                            if (MenuController.CurrentSpaceObject != null)
                                if (MenuController.CurrentSpaceObject.SpaceObjectType.ToString() == "Zenit")
                                    ShowNextDialog();
                            break;

                        case 3:
                            EnableDialogBox(Size.Small, true, null,
                                "Here you are able to do many different things. You can perform actions like selling, and loading cargo onto Vehicles. \n");
                            break;

                        case 4:
                            EnableDialogBox(Size.Small, false, null,
                                "How about we load the Jason2 onto the Zenit? Just drag the Jason2 from the Inventory Menu into the drop window.");

                            // FindAll returns an empty list, never null, when nothing matches.
                            var rockets = IOController.SpaceObjectList.FindAll(x => x.SpaceObjectType.ToString() == "Zenit");
                            var satellites = IOController.SpaceObjectList.FindAll(x => x.SpaceObjectType.ToString() == "Jason2");

                            // Advances when any rocket of that type lists a satellite of that type
                            // among its assignees. Several matches call ShowNextDialog several
                            // times in one frame and skip steps.
                            if (rockets.Count > 0)
                                foreach (var rocket in rockets)
                                    foreach (var sat in satellites)
                                        if (rocket.Assignees.Contains(sat.ObjectId))
                                            ShowNextDialog();
                            break;
                        case 5:
                            // A continue-only step after loading.
                            EnableDialogBox(Size.Small, true, null,
                                "You can also remove any unwanted cargo by right-clicking the icon and pressing remove.\n");
                            break;

                        case 6:
                            // Reaching the launch scene ends the event. Until then the prompt
                            // shows.
                            if (SceneManager.GetActiveScene().name == "SeaLaunch")
                                EventFinished(EventType.None);
                            else
                                EnableDialogBox(Size.Small, false, null,
                                    "Press the Launch button and let's put the Jason2 into orbit!\n");
                            break;
                    }
                    break;

                // Teaches buying a rocket and a satellite, then hands over to
                // InventoryMenuExplanation.
                case EventType.BuyExplanation:

                    if (SceneManager.GetActiveScene().name != "SolarSystem")
                        EventFinished(EventType.None);
                    // Unlocks clicks and the solar system menus but keeps the galaxy pop-up
                    // locked.
                    EnableAllMouseClicks();
                    DisableDeepSpacePopup();
                    EnableSolarSystemButtons();
                    switch (DialogLocation)
                    {
                        case 0:
                            EnableDialogBox(Size.Small, false, null,
                                "Now that you've earned some credits, let's spend them on a Zenit rocket! Open the Buy Menu by clicking the shopping cart icon.");

                            // Equals is called on CurrentMenu, so a current menu must exist while
                            // this step runs.
                            if (MenuController.CurrentMenu.Equals(MenuController.BuyMenu))
                                ShowNextDialog();
                            break;
                        case 1:
                            // Two continue-only steps before the selection step.
                            EnableDialogBox(Size.Small, true, null,
                                "The Buy Menu items are able to be reordered however you want. Simply click and hold on an icon, drag it to the left, and move it to its new location.\n");
                            break;
                        case 2:
                            EnableDialogBox(Size.Small, true, null,
                                "The Buy Menu can be filtered to show only a type of item by using the buttons at the top of the menu.");
                            break;

                        case 3:
                            EnableDialogBox(Size.Small, false, null,
                                "Click on the Zenit rocket to open the sub-menu that displays information about it and the buy option.\n");
                            // Waits until the selected object's type name matches.
                            if (MenuController.CurrentSpaceObject != null)
                                if (MenuController.CurrentSpaceObject.SpaceObjectType.ToString() == "Zenit")
                                    ShowNextDialog();
                            break;

                        case 4:
                            EnableDialogBox(Size.ExtraSmall, false, null,
                                "Great! Now purchase the Zenit.\n");

                            // Counts every owned rocket of that type, so one bought earlier also
                            // meets the check.
                            var items = IOController.SpaceObjectList.FindAll(x => x.SpaceObjectType.ToString() == "Zenit");
                            if (items.Count > 0)
                            {
                                // Adds the credits every frame that at least one of these rockets
                                // exists while this step is current. The step then moves on in the
                                // same frame.
                                IOController.Player.Credits += 432000000;
                                ShowNextDialog();
                            }
                            break;
                        case 5:
                            EnableDialogBox(Size.Small, false, null,
                                "Now, go back to the buy menu and set the filter to Products and buy a Jason2 satellite (We'll give you a freebie for the purpose of this exercise).\n");

                            // Looks for any owned satellite of that type.
                            var items2 = IOController.SpaceObjectList.FindAll(x => x.SpaceObjectType.ToString() == "Jason2");
                            // Ends the event as soon as one exists, going straight to
                            // InventoryMenuExplanation.
                            if (items2.Count > 0)
                                EventFinished(EventType.InventoryMenuExplanation);
                            break;

                        case 6:
                            // Throws if that key was never added to the audio dictionary.
                            PlayDialog(_DialogAudioDictionary["NotThatOne"]);
                            break;
                    }
                    break;

                // Three continue steps, then the end is recorded with no next event at step 3.
                case EventType.LevelUpExplanation:
                    switch (DialogLocation)
                    {
                        case 0:
                            EnableDialogBox(Size.Medium, true, null,
                                "Go ahead and click on the experience bar on the left side of the main menu.\n");
                            break;
                        case 1:
                            EnableDialogBox(Size.Medium, true, null,
                                "This is a diagram of the different technologies you can level up with your research and development points.\n");
                            break;
                        case 2:
                            EnableDialogBox(Size.Medium, true, null,
                                "There are a number of strategies and it is up to you to decide where to place funding. For example, what type of satellite would you like to build?\n");
                            break;
                        case 3:
                            EventFinished(EventType.None);
                            break;
                    }
                    break;

                // Has a case but no actions, so only the unlock at the top applies.
                case EventType.Falcon9Landing:
                    break;

                case EventType.SpaceXVideo:
                    // Outside the solar system the event waits without doing anything.
                    if (MenuController.InSolarSystem)
                        switch (DialogLocation)
                        {
                            case 0:
                                DisableDialogBox();
                                DisableDeepSpacePopup();
                                DisableSolarSystemButtons();
                                // Hides all menus before the movie starts.
                                MenuController.Instance.HideAllMenus();
                                EnableAllMouseClicks();
                                // Tests for a VideoPlayerController anywhere under the camera, but
                                // plays through the SceneController on the camera itself.
                                if (Camera.main.GetComponentInChildren<VideoPlayerController>())
                                    Camera.main.GetComponent<SceneController>().PlayMovieUMP();
                                // Moves to step 1 so the movie is only started once. Step 1 has no
                                // case here, so nothing further happens inside this event.
                                DialogLocation = 1;
                                break;
                        }
                    break;

                // Introduces a new speaker and walks through the inventory, unlocking one control
                // at a time.
                case EventType.ElonIntroduction:

                    // Shows all menus every frame, then disables the launch menu and locks the two
                    // main menus.
                    MenuController.Instance.ShowAllMenus();
                    MenuController.Instance.DisableMenu(MenuController.LaunchMenu);
                    MenuController.Instance.DisableColliders(MenuController.NavigationMenu);
                    MenuController.Instance.DisableColliders(MenuController.MainMenu);
                    // The Unity object test skips the solar system menu when it is absent.
                    if (MenuController.SolarSystemMenu)
                        MenuController.Instance.DisableColliders(MenuController.SolarSystemMenu);
                    EnableAllMouseClicks();
                    DisableDeepSpacePopup();

                    // This sprite name differs from the one isFalcon tests.
                    DialogCharacter.GetComponent<UISprite>().spriteName = "GwynneShotwell";

                    // Read on every frame of this event, before any step runs, so the inventory
                    // menu controller must exist whenever this event is current.
                    var inventoryGrid = MenuController.InventoryMenuController.InventoryMenuGrid;

                    switch (DialogLocation)
                    {
                        case 0:
                            // Continue only. The inventory button is still locked at this step.
                            EnableDialogBox(Size.Small, true, null,
                                "Hi there! My name is Gwynne Shotwell and I am the President of SpaceX, the maker of that reusable rocket you just saw.");

                            break;

                        case 1:
                            // Unlocks only the inventory button on the navigation menu.
                            MenuController.NavigationMenu.GetComponent<NavigationMenuController>().InventoryButton
                                .GetComponent<Collider>().enabled = true;

                            EnableDialogBox(Size.Medium, false, new Vector4(-463.4f, -267.7f, 7, (float)-142.2),
                                "It is called the Falcon 9, and I would like you to help us launch and land more of them so we can colonize space. You can do this by clicking on the inventory button located in your navigation menu.");                               


                            // Equals is called on CurrentMenu, so a current menu must exist here.
                            if (MenuController.CurrentMenu.Equals(MenuController.InventoryMenu))
                                ShowNextDialog();

                            break;

                        case 2:
                        {
                            // The inventory button stays unlocked so the player can reopen the
                            // menu.
                            MenuController.NavigationMenu.GetComponent<NavigationMenuController>().InventoryButton
                                .GetComponent<Collider>().enabled = true;

                            // The first action button of every item is locked so the player reads
                            // the steps before launching.
                            foreach (var item in
                                inventoryGrid.GetComponentsInChildren<InventoryItemController>())
                            {
                                // Done every frame, so items added later are locked too.
                                item.ItemActionButton1.GetComponent<Collider>().enabled = false;
                            }

                            // Checks that the sub-menu has action buttons before index 0 is read.
                            if (MenuController.InventorySubMenu
                                    .GetComponent<InventorySubMenuController>().ActionButtons.Count > 0)
                                MenuController.InventorySubMenu
                                    .GetComponent<InventorySubMenuController>().ActionButtons[0].GetComponent<Collider>()
                                    .enabled = false;

                            // Continue shows, so the player moves on by button.
                            EnableDialogBox(Size.Medium, true, null,
                                "There are multiple ways to perform actions. You can open the inventory submenu by clicking on the icon image.");
                        }
                            break;

                        case 3:
                            // Kept unlocked, as in step 2.
                            MenuController.NavigationMenu.GetComponent<NavigationMenuController>().InventoryButton
                                .GetComponent<Collider>().enabled = true;

                            if (MenuController.InventorySubMenu
                                    .GetComponent<InventorySubMenuController>().ActionButtons.Count > 0)
                                MenuController.InventorySubMenu
                                    .GetComponent<InventorySubMenuController>().ActionButtons[0].GetComponent<Collider>()
                                    .enabled = false;

                            // A continue-only warning step.
                            EnableDialogBox(Size.Small, true, null,
                                "Be sure not to crash the rocket or you will have to wait longer for us to build another one.");
                            break;


                        case 4:
                            // If any of these objects is missing, the exception is caught and the
                            // event is recorded as finished with no next event.
                            try
                            {
                                MenuController.NavigationMenu.GetComponent<NavigationMenuController>().InventoryButton
                                    .GetComponent<Collider>().enabled = true;

                                // GetComponentInChildren returns the first item found, so only
                                // that item's first button is reopened.
                                inventoryGrid.GetComponentInChildren<InventoryItemController>().ItemActionButton1
                                    .GetComponent<Collider>().enabled = true;

                                if (MenuController.InventorySubMenu
                                        .GetComponent<InventorySubMenuController>().ActionButtons.Count > 0)
                                    MenuController.InventorySubMenu
                                        .GetComponent<InventorySubMenuController>().ActionButtons[0]
                                        .GetComponent<Collider>().enabled = true;

                                EnableDialogBox(Size.ExtraSmall, false, null,
                                    "Go ahead and launch the rocket!");
                                // Leaving the solar system ends the event.
                                if (!MenuController.InSolarSystem)
                                    EventFinished(EventType.None);
                            }
                            catch
                            {
                                // Any exception in the block above lands here, so a missing menu
                                // or item ends the event instead of stopping the frame.
                                EventFinished(EventType.None);
                            }
                            break;
                    }
                    break;

                // Only step 0 acts, by hiding the box. Steps 1 and 2 do nothing.
                case EventType.BuyMenuExplanation:
                    switch (DialogLocation)
                    {
                        case 0:
                            DisableDialogBox();
                            break;
                        case 1:
                            break;
                        case 2:
                            break;
                    }
                    break;

                case EventType.Falcon9MiniGameExplanation:
                    if (!MenuController.InLandingScene)
                    {
                        // Outside the landing scene this object deactivates itself, so Update
                        // stops running until something activates it again.
                        gameObject.SetActive(false);
                        // Runs in the same call as SetActive(false). Deactivation does not stop
                        // the method already running.
                        EnableSolarSystemButtons();
                        EnableAllMouseClicks();
                        EnableDeepSpacePopup();
                        EnableInputController();
                    }
                    else
                    {
                        // Sets this speaker on the sprite component for each frame inside the
                        // landing scene.
                        DialogCharacter.GetComponent<UISprite>().spriteName = "Elon";
                        // Blocks clicks and camera orbit while the explanation shows.
                        DisableAllMouseClicks();
                        DisableInputController();

                        // Depth 0 keeps the rocket's secondary camera below the dialog while the
                        // explanation shows. The last step sets it back to 2.
                        if (MenuController.LandingMenuController.Rocket)
                            MenuController.LandingMenuController.Rocket.SecondaryCamera.GetComponent<Camera>().depth = 0;

                        switch (DialogLocation)
                        {
                            case 0:
                                // The arrow sits at (373, -325), scale 7, turned half a turn.
                                EnableDialogBox(Size.Small, true, new Vector4(373f, -325f, 7, 180),
                                    "Welcome to the Falcon9 Landing mini-game where you will land the booster of a Falcon 9 onto a landing barge. \nClick on the button or (press enter) to continue.");
                                break;
                            case 1:
                                // Continue-only steps 1 to 4 explain the controls.
                                EnableDialogBox(Size.Small, true, null,
                                    "Use the spacebar to fire the main thruster in order to slow down the rocket.");
                                break;
                            case 2:
                                EnableDialogBox(Size.Small, true, null,
                                    "Use the arrow keys to control the horizontal thrusters and move the booster in that direction.");
                                break;
                            case 3:
                                // The arrow points right of centre with no rotation.
                                EnableDialogBox(Size.Small, true, new Vector4(516f, -190f, 7, 0),
                                    "But be careful not to run out of fuel, or else you will lose control of the thrusters!");
                                break;
                            case 4:
                                EnableDialogBox(Size.Small, true, null,
                                    "Pressing the W,A,S,D keys will tilt the landing fins of the booster. Make sure you are completely vertical or you will drift.\n");
                                break;
                            case 5:
                                // z 10 here equals the default scale, and w is -180.
                                EnableDialogBox(Size.Small, true, new Vector4(-430f, -318f, 10, (float) -180),
                                    "Your altitude in meters is shown here.");
                                // Turns off the speaker sprite from step 5 on. It stays off until
                                // something turns it back on, such as NavigationWalkThrough.
                                DialogCharacter.enabled = false;
                                break;
                            case 6:
                                // Continue only.
                                EnableDialogBox(Size.Small, true, null,
                                    "Your Velocity will be shown at the bottom of the screen.");
                                break;
                            case 7:
                                // The colour tags are NGUI inline markup. [ff0000] starts red text
                                // and [-] ends the colour.
                                EnableDialogBox(Size.Small, true, null,
                                    "The Velocity will appear in [ff0000]Red[-] if you exceed the safe landing speed, [00ff00]Green[-] if you are safe to land, [ffff00]Yellow[-] if you are going up, and [000000]Black[-] if you very close to 0 m/s ");
                                break;
                            case 8:
                                // The last text step before step 9 ends the event.
                                EnableDialogBox(Size.Small, true, null,
                                    "Don't forget to open the landing legs with the \"L\" key when you get close! Good luck!");
                                break;
                            case 9:
                                EventFinished(EventType.None);
                                // Expects the landing rocket to be present. Earlier steps only
                                // change its camera when the rocket exists.
                                MenuController.LandingMenuController.Rocket.SecondaryCamera.GetComponent<Camera>().depth =
                                    2;
                                break;
                        }
                    }
                    break;

                // A short explanation for the landing game, run without a scene check.
                case EventType.Falcon9TiltExplanation:
                    // Set every frame along with the input locks below.
                    DialogCharacter.GetComponent<UISprite>().spriteName = "Elon";
                    DisableAllMouseClicks();
                    DisableInputController();

                    // Lowers the camera depth only when a rocket exists, as the mini-game
                    // explanation does.
                    if (MenuController.LandingMenuController.Rocket)
                        MenuController.LandingMenuController.Rocket.SecondaryCamera.GetComponent<Camera>().depth = 0;

                    switch (DialogLocation)
                    {
                        case 0:
                            // Uses the Medium layout for both text steps.
                            EnableDialogBox(Size.Medium, true, null,
                                "The rocket is now tilted. This is not good if you want to land the rocket. When it is tilted, it will drift and will topple over if you try to land.");
                            break;

                        case 1:
                            EnableDialogBox(Size.Medium, true, null,
                                "In order to change the tilt, you will have to hold the Shift key and an arrow key. This will tilt the landing fins of the rocket and move the rocket. Make sure you are completely vertical or you will drift.\n");
                            break;

                        case 2:
                            // Records the end with no next event.
                            EventFinished(EventType.None);
                            // Sets the depth back to 2, the same value the mini-game explanation
                            // restores.
                            MenuController.LandingMenuController.Rocket.SecondaryCamera.GetComponent<Camera>().depth = 2;
                            break;
                    }
                    break;

                // Teaches a transport contract by polling owned objects and their last action.
                case EventType.TransportContractExplanation:
                    if (SceneManager.GetActiveScene().name != "SolarSystem")
                        EventFinished(EventType.None);

                    // Unlocks the solar system menus and clicks but locks the galaxy pop-up.
                    EnableSolarSystemButtons();
                    EnableAllMouseClicks();
                    DisableDeepSpacePopup();

                    switch (DialogLocation)
                    {
                        case 0:
                            // Continue only.
                            EnableDialogBox(Size.Small, true, null,
                                "This is a transportation contract and requires you to ship products from one location to another.\n");
                            break;

                        case 1:
                            EnableDialogBox(Size.Small, false, null,
                                "First, buy a Gold Mine and a Small Barge.\n");

                            // Find returns null when nothing matches, which the check below relies
                            // on.
                            var gm = IOController.SpaceObjectList.Find(x => x.SpaceObjectType.ToString() == "GoldMine");
                            var ba = IOController.SpaceObjectList.Find(x => x.SpaceObjectType.ToString() == "BargeSmall");

                            // Both objects must exist before the step moves on.
                            if (gm != null && ba != null)
                                ShowNextDialog();
                            break;
                        case 2:
                            // No continue, so selecting the right object is the only way on.
                            EnableDialogBox(Size.Small, false, null,
                                "Click on the Gold Mine from the Inventory Menu.\n");
                            // CurrentSpaceObject is read whenever the inventory submenu is
                            // current.
                            if (MenuController.CurrentSubMenu == MenuController.InventorySubMenu && MenuController.CurrentSpaceObject.SpaceObjectType.ToString() == "GoldMine")
                                ShowNextDialog();
                            break;
                        case 3:
                            // Continue only.
                            EnableDialogBox(Size.Small, true, null,
                                "Notice how Gold is mined over time. After some Gold has been mined, you can Collect from the mine and it will place the Gold into your Inventory.\n");
                            break;
                        case 4:
                            // Locks the solar system menus only while the inventory sub-menu is
                            // current.
                            if (MenuController.CurrentSubMenu == MenuController.InventorySubMenu)
                                DisableSolarSystemButtons();

                            // Continue shows. No gold is added by this code.
                            EnableDialogBox(Size.Small, true, null,
                                "For now, I'll give you Gold so we can complete the contract sooner.\n");
                            break;
                        case 5:
                            // Waits until a barge lists a gold object among its assignees.
                            EnableDialogBox(Size.ExtraSmall, false, null,
                                "Open the Small Barge sub-menu and load the Gold onto it.\n");
                            var barges = IOController.SpaceObjectList.FindAll(x => x.SpaceObjectType.ToString().Contains("Barge"));
                            // Collects gold objects by enum value. Barges are matched by a name
                            // containing "Barge".
                            var golds = IOController.SpaceObjectList.FindAll(x => x.SpaceObjectType == SpaceObjectType.Gold);

                            // Each barge is checked against each gold object.
                            if (barges.Count > 0)
                                foreach (var barge in barges)
                                    foreach (var gold in golds)
                                        if (barge.Assignees.Contains(gold.ObjectId))
                                            ShowNextDialog();
                            break;
                        case 6:
                            // No continue. Only a barge whose last action is Transport moves the
                            // step on.
                            EnableDialogBox(Size.Small, false, null,
                                "Press the Transport button and watch the barge go! The Gold will automatically be taken out of your inventory once the barge reaches its destination.\n");

                            var barges2 = IOController.SpaceObjectList.FindAll(x => x.SpaceObjectType.ToString().Contains("Barge"));
                            // Any barge whose last action was Transport sends the camera to Earth
                            // and advances. With several such barges, the step advances once per
                            // barge in the same frame.
                            foreach (var barge in barges2)
                                if (barge.LastAction == Enumerations.Action.Transport)
                                {
                                    // Points the camera at Earth through the CameraController on
                                    // the main camera.
                                    Camera.main.GetComponent<CameraController>().SetTarget(SolarSystemController.GetPlanet("Earth"));
                                    ShowNextDialog();
                                }
                            
                            break;
                        case 7:
                            // Continue only, before the end at step 8.
                            EnableDialogBox(Size.Small, true, null,
                                "You can hover the mouse over the Samll Barge in your inventory to see how long it has left to complete.\n");
                            break;

                        case 8:
                            // Records the end with no next event.
                            EventFinished(EventType.None);
                            break;
                    }
                    break;

                // Sends the player back to the contracts, then unlocks two buy items and hands
                // over.
                case EventType.FillContractExplanation2:
                    if (SceneManager.GetActiveScene().name != "SolarSystem")
                        EventFinished(EventType.None);

                    EnableAllMouseClicks();
                    EnableSolarSystemButtons();
                    DisableDeepSpacePopup();

                    DialogCharacter.GetComponent<UISprite>().spriteName = "Kelly";

                    switch (DialogLocation)
                    {
                        case 0:
                            // The box shows only while the scene name contains that text.
                            if (SceneManager.GetActiveScene().name.Contains("SolarSystem"))
                                EnableDialogBox(Size.Small, false, null,
                                    "Go back to your current contracts and use those R&D points to finish that NASA contract.\n");

                            // Advances once no contracts remain in the list.
                            if (ContractMenuController.Contracts.Count < 1)
                                ShowNextDialog();

                            break;

                        case 1:
                            // Unlocks the items the next event teaches and saves before recording
                            // the move, so the unlock is kept.
                            MenuController.BuyMenu.GetComponent<BuyMenuController>().UnlockItem("Zenit");
                            MenuController.BuyMenu.GetComponent<BuyMenuController>().UnlockItem("Jason2");
                            // Called after both unlocks, with false as its argument.
                            MenuController.BuyMenu.GetComponent<BuyMenuController>().DeterminePosition(false);
                            IOController.SavePlayer();
                            // Hands over to BuyExplanation after the save above.
                            EventFinished(EventType.BuyExplanation);
                            break;
                    }
                    break;

                // Hides the box, then turns the character object back on, so only the speaker
                // shows.
                case EventType.BillNye:
                    DisableDialogBox();
                    EnableDeepSpacePopup();
                    DialogCharacter.gameObject.SetActive(true);
                    break;

                // Like the other empty cases, these events do nothing beyond the per-frame unlock
                // at the top.
                case EventType.XPrizePick:
                    break;

                case EventType.FirstFalcon9Launch:
                    break;

                case EventType.TravelTimeExplanation:
                    break;


                // DisableDialogBox runs before the step's EnableDialogBox every frame, so the box
                // is hidden and shown again on each frame. Once the step passes its last case, the
                // box stays hidden.
                case EventType.SatelliteCommunicationExplanation:
                    EnableAllMouseClicks();
                    DisableDialogBox();
                    switch (DialogLocation)
                    {
                        case 0:
                            EnableDialogBox(Size.Small, true, null,
                                "Communication satellites are typically quite big because they require large amounts of energy to broadcast information over many transponders");
                            break;
                    }
                    break;

                // Same hide-then-show pattern across two continue steps.
                case EventType.SatelliteRemoteSensingExplanation:
                    EnableAllMouseClicks();
                    DisableDialogBox();
                    switch (DialogLocation)
                    {
                        case 0:
                            EnableDialogBox(Size.Small, true, null,
                                "Remote sensing satellites are typically not quite as big because optical technology has come a long ways in the last decade.");
                            break;
                        case 1:
                            EnableDialogBox(Size.Small, true, null,
                                "With the advent of cameras on modern smart phones, optical components have improved several orders of magnitude.");
                            break;
                    }
                    break;

                // One Medium step with the same hide-then-show pattern.
                case EventType.SatelliteThermalExplanation:
                    EnableAllMouseClicks();
                    DisableDialogBox();
                    switch (DialogLocation)
                    {
                        case 0:
                            EnableDialogBox(Size.Medium, true, null,
                                "Thermal sensing satellites are a specific type of remote sensing satellite that has instrumentation that shows thermal radiation instead of the optical spectrum.");
                            break;
                    }
                    break;


                case EventType.SatelliteDeepSpaceExplantion:
                    break;

                // Four continue steps. Steps 1 to 3 use the Large layout.
                case EventType.ResourceCollectionExplanation:
                    EnableAllMouseClicks();
                    DisableDialogBox();
                    switch (DialogLocation)
                    {
                        case 0:
                            EnableDialogBox(Size.Medium, true, null,
                                "Now let me show you something else that is a part of your inventory. Go ahead and click on the inventory button in the navigation menu to open up your full inventory.");
                            break;
                        case 1:
                            EnableDialogBox(Size.Large, true, null,
                                "Congratulations (in secondary language)! You found a new mineral not found anywhere on Earth that is extremely heavy but naturally occurring on the lunar surface due to millennia of solar radiation that has hardened lighter elements into strange compounds that would take too much energy to manufacture on Earth.");
                            break;
                        case 2:
                            EnableDialogBox(Size.Large, true, null,
                                "These new light-heavy elements we keep discovering will create a new 3D periodic table of elements that have extra electrons around the nucleus of the atom.");
                            break;
                        case 3:
                            EnableDialogBox(Size.Large, true, null,
                                "I’ll be showing you how to navigate your robot around the lunar surface.First of all, you’ll have to go out and find the appropriate resources… We must collect 600 kilos of lunar regolith.  This is actually only 100K on Earth.");
                            break;
                    }
                    break;

                case EventType.ConstructionExplanation:
                    break;

                case EventType.FactoryExplanation:
                    break;

                case EventType.EnergyExplanation:
                    break;

                // Same one-time movie start as SpaceXVideo, but it only runs inside the space
                // debris scene.
                case EventType.OrbitalDebrisExplanation:
                    if (MenuController.InSpaceDebris)
                        switch (DialogLocation)
                        {
                            case 0:
                                DisableDialogBox();
                                DisableDeepSpacePopup();
                                DisableSolarSystemButtons();
                                MenuController.Instance.HideAllMenus();
                                EnableAllMouseClicks();
                                if (Camera.main.GetComponentInChildren<VideoPlayerController>())
                                    Camera.main.GetComponent<SceneController>().PlayMovieUMP();
                                DialogLocation = 1;
                                break;
                        }
                    break;

                case EventType.NearEarthObjectsExplanation:
                    break;

                case EventType.SatelliteNavigationExplanation:
                    break;

                case EventType.LaboratoryExplanation:
                    break;

                case EventType.MilitaryContractsExplaniation:
                    break;

                case EventType.CharityContractExplanation:
                    break;

                case EventType.AntarcticContractExplanation:
                    break;

                case EventType.SpaceStation:
                    break;

                case EventType.FirstLunarRoboticMission:
                    break;

                case EventType.FirstWomenToTheMoonMission:
                    break;

                case EventType.MarsFlyByMission:
                    break;

                case EventType.FirstNASACenterOnMoon:
                    break;

                // Same one-time movie start as OrbitalDebrisExplanation.
                case EventType.SpaceDebrisLaser:
                    if (MenuController.InSpaceDebris)
                        switch (DialogLocation)
                        {
                            case 0:
                                DisableDialogBox();
                                DisableDeepSpacePopup();
                                DisableSolarSystemButtons();
                                MenuController.Instance.HideAllMenus();
                                EnableAllMouseClicks();
                                if (Camera.main.GetComponentInChildren<VideoPlayerController>())
                                    Camera.main.GetComponent<SceneController>().PlayMovieUMP();
                                DialogLocation = 1;
                                break;
                        }
                    break;

                    #endregion
            }
        }

        #endregion

        #endregion

        #region Enums

        /// <summary>
        /// Dialog box layouts. EnableDialogBox sets the position and dimensions for each one.
        /// </summary>
        private enum Size
        {
            /// <summary>
            /// Declared first, so it is the default value of Size, 0.
            /// </summary>
            Square,
            ExtraSmall,
            Small,
            Medium,
            /// <summary>
            /// Border heights grow in declaration order, from ExtraSmall at 127 up to Large at 442.
            /// </summary>
            Large
        }

        #endregion
    }

    #endregion
}
