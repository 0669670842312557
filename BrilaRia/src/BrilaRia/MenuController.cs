/*
 * Keeps one scene-wide menu manager for an NGUI interface. On Awake it reads the active scene name
 * into static flags, finds each menu as a named child of its own transform, caches the menu and
 * its controller in static fields, and then opens the scene's starting menu. It tracks at most one
 * current main menu, one sub menu and one pop-up. Opening one closes the one it replaces, and
 * opening a main menu usually closes the current sub menu and pop-up too. Menus open and close
 * through NGUI tweens and by raising or lowering draw depth by 10, so every raise needs a matching
 * lowering. All state is static, so other code reaches menus, controllers and flags without a
 * reference, but calls that go through Instance need a MenuController in the loaded scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace BrilaRia 
{

	/// <summary>
	/// Belongs on the object that parents every menu, because every lookup searches this
	/// transform's children by name.
	/// </summary>
	public class MenuController : MonoBehaviour 
	{
	
		/// <summary>
		/// Cached result of the lazy scene search in Instance. The static field outlives scene
		/// loads, and Unity's null comparison reports a destroyed object as null, so the next
		/// access searches again.
		/// </summary>
		private static MenuController _Instance;
		public Transform GalaxySystem;
		public Transform Inventory;
		/// <summary>
		/// Must be assigned in the Inspector for the solar system scene, because
		/// FindAndSetMenusAndControllers reads SolarSystemController from this transform.
		/// </summary>
		public Transform SolarSystem;
		
		/// <summary>
		/// SetActiveSceneVariables clears all of these and sets at most one from the active scene
		/// name. The flags decide which missing menus are logged as errors.
		/// </summary>
		private static bool _InPlayerCreation;
		private static bool _InSolarSystem;
		private static bool _InDeepSpace;
        private static bool _InLaunchScene;
        private static bool _InSurfaceScene;
        private static bool _InLandingScene;
        private static bool _InLoginScreen;
        private static bool _InSpaceDebris;

        /// <summary>
        /// Built in Start and used by the Disable, Enable, Hide and Show-all methods. It stays null
        /// until Start has run.
        /// </summary>
        private static List<GameObject> _AllMenus;
		/// <summary>
		/// Records menus whose sprites and labels were turned off by HideMenu or HideAllMenus.
		/// </summary>
		private static List<GameObject> _HiddenMenus;

		/// <summary>
		/// At most one of each is current. The Open methods set these and the Close methods reset
		/// them to null.
		/// </summary>
		private static GameObject _CurrentMenu;
		private static GameObject _CurrentSubMenu;
		private static GameObject _CurrentPopUpMenu;
		
		/// <summary>
		/// A single flag shared by every icon on this instance. While it is set, SelectIcon ignores
		/// all icons until DeselectIcon runs.
		/// </summary>
		private bool _IconSelected = false;
		
		public static SpaceObject CurrentSpaceObject;

        /// <summary>
        /// FindAndSetMenusAndControllers fills these with GetComponent on the matching menu object.
        /// A controller stays null when its menu child is absent or lacks that component. These
        /// static fields are only ever assigned, never cleared, so a field not found in the current
        /// scene keeps its value from an earlier scene.
        /// </summary>
        public static AstronautMenuController AstronautMenuController;
        public static BuyMenuController BuyMenuController;
        public static BuySubMenuController BuySubMenuController;
        public static CarMenuController CarMenuController;
        public static ContractMenuController ContractMenuController;
        public static ContractSubMenuController ContractSubMenuController;
        public static CountryMenuController CountryMenuController;
        public static CountrySubMenuController CountrySubMenuController;
        public static ConstructionMenuController ConstructionMenuController;
        public static DestinationMenuController DestinationMenuController;
        public static DialogMenuController DialogMenuController;
        public static DialogSubMenuController DialogSubMenuController;
        public static FeedbackMenuController FeedbackMenuController;
        public static HighScoreMenuController HighScoreMenuController;
        public static InventoryMenuController InventoryMenuController;
        public static InventorySubMenuController InventorySubMenuController;
        public static LaunchMenuController LaunchMenuController;
        public static LandingMenuController LandingMenuController;
        public static LoginMenuController LoginMenuController;
        public static MainMenuController MainMenuController;
        public static MissionMenuController MissionMenuController;
        public static MoonMenuController MoonMenuController;
        public static NameObjectMenuController NameObjectMenuController;
        public static NavigationMenuController NavigationMenuController;
        public static RnDMenuController RnDMenuController;
        public static SolarSystemMenuController SolarSystemMenuController;
        public static SolarSystemSubMenuController SolarSystemSubMenuController;
        public static SolarSystemController SolarSystemController;
        public static YesNoMenuController YesNoMenuController;

		/// <summary>
		/// Menu objects found by name under this transform, and they follow the same assign-only
		/// rule. Unity's implicit bool test, used in Start, is false for null and for destroyed
		/// objects alike.
		/// </summary>
		public static GameObject AstronautMenu;
		public static GameObject BuyMenu;
		public static GameObject BuySubMenu;
		public static GameObject CarMenu;
		public static GameObject ContractMenu;
		public static GameObject ContractSubMenu;
		public static GameObject ConstructionMenu;
		public static GameObject CountryMenu;
		public static GameObject CountrySubMenu;
		public static GameObject CraneMenu;
		public static GameObject DialogMenu;
		public static GameObject DialogSubMenu;
		public static GameObject DestinationMenu;
		public static GameObject ElementMenu;
		public static GameObject FeedbackMenu;
		public static GameObject HighscoreMenu;
		public static GameObject InventoryMenu;
		public static GameObject InventorySubMenu;
		public static GameObject LandingMenu;
		public static GameObject LaunchMenu;
		public static GameObject LoginMenu;
		public static GameObject MainMenu;
		public static GameObject MissionMenu;
		public static GameObject MoonMenu;
		public static GameObject NameObjectMenu;
		public static GameObject NavigationMenu;
		public static GameObject NewUserMenu;
		public static GameObject PasswordResetMenu;
		public static GameObject RnDMenu;
		public static GameObject RnDTimedTestMenu;
		public static GameObject SolarSystemMenu;
		public static GameObject SolarSystemSubMenu;
		public static GameObject SpaceNewsMenu;
		public static GameObject StarMenu;
        public static GameObject SunInformationSubMenu;
		public static GameObject YesNoMenu;
		
		/// <summary>
		/// The private constructor stops other code from calling new. Unity still creates the
		/// component when it is attached to an object.
		/// </summary>
		private MenuController() {}

        /// <summary>
        /// Singleton.
        /// </summary>
		public static MenuController Instance
		{
			// Searches the scene only while nothing usable is cached. Returns null if no
			// MenuController is loaded.
			get 
			{
				if (_Instance == null)
				{
					_Instance = FindObjectOfType(typeof(MenuController)) as MenuController;
				}
				return _Instance;
			}
		}

		public static List<GameObject> AllMenus {get { return _AllMenus; }}
		public static GameObject CurrentMenu { get { return _CurrentMenu; } }
		public static GameObject CurrentSubMenu { get	{ return _CurrentSubMenu; } }
		public static GameObject CurrentPopUpMenu { get	{ return _CurrentPopUpMenu; } }

		public static bool InPlayerCreation { get { return _InPlayerCreation; } }
		public static bool InSolarSystem { get { return _InSolarSystem; } }
		public static bool InDeepSpace { get { return _InDeepSpace; } }
		public static bool InLaunchScene { get { return _InLaunchScene; } }
		public static bool InLandingScene { get { return _InLandingScene;} }
        public static bool InSurfaceScene { get { return _InSurfaceScene; } }
        public static bool InLoginScreen { get { return _InLoginScreen; } }
        public static bool InSpaceDebris { get { return _InSpaceDebris; } }

        /// <summary>
        /// Unity call.
        /// </summary>
		void Awake()
		{
            // The flags must be set first, because the lookup uses them to choose between an
            // error, a warning or silence for a missing menu, and to decide whether to read the
            // solar system controller. Opening a menu here, before Start, works because OpenMenu
            // does not touch _AllMenus.
            SetActiveSceneVariables();
			FindAndSetMenusAndControllers();
			
			// Open the main solar system menu on scene start.
			if (InSolarSystem)
				OpenMenu(SolarSystemMenu);
			
			// In the deep space scene StarMenu becomes the current menu. CloseMenu reopens it
			// there after ContractMenu closes.
			if (InDeepSpace)
				OpenMenu(StarMenu);
		}

        /// <summary>
        /// Unity call.
        /// </summary>
		void Start()
		{
			// Runs after this object's Awake, so the menu fields are already filled. Only the
			// menus tested below are collected. CountryMenu, CountrySubMenu, ElementMenu,
			// NewUserMenu, PasswordResetMenu, SpaceNewsMenu, StarMenu and SunInformationSubMenu
			// are never added, so the all-menu methods leave them alone.
			_HiddenMenus = new List<GameObject>();
			_AllMenus = new List<GameObject>();
			
			// The bool test skips menus that are null or destroyed, so the list holds only objects
			// that are live at this moment.
			if (AstronautMenu)
				_AllMenus.Add(AstronautMenu);
				
			if (BuyMenu)
				_AllMenus.Add(BuyMenu);
		
			if (BuySubMenu)
				_AllMenus.Add(BuySubMenu);
		
			if (CarMenu) 
				_AllMenus.Add(CarMenu);
		
			if (ContractMenu)
				_AllMenus.Add(ContractMenu);
							
			if (CraneMenu)
				_AllMenus.Add(CraneMenu);
				
			if (ConstructionMenu)
				_AllMenus.Add(ConstructionMenu);
		
			if (ContractSubMenu)
				_AllMenus.Add(ContractSubMenu);
			
			if (DialogMenu)
				_AllMenus.Add(DialogMenu);
			
			if (DialogSubMenu)
				_AllMenus.Add(DialogSubMenu);
			
			if (DestinationMenu)
				_AllMenus.Add(DestinationMenu);
			
			if (FeedbackMenu)
				_AllMenus.Add(FeedbackMenu);
			
			if (HighscoreMenu)
				_AllMenus.Add(HighscoreMenu);
			
			if (InventoryMenu)
				_AllMenus.Add(InventoryMenu);
	
			if (InventorySubMenu)
				_AllMenus.Add(InventorySubMenu);
			
			if (MainMenu)
				_AllMenus.Add(MainMenu);
			
			if (MissionMenu)
				_AllMenus.Add(MissionMenu);
	
			if (MoonMenu)
				_AllMenus.Add(MoonMenu);
	
			if (NameObjectMenu)
				_AllMenus.Add(NameObjectMenu);

			if (NavigationMenu)
				_AllMenus.Add(NavigationMenu);

			if (LandingMenu)
				_AllMenus.Add(LandingMenu);

			if (LaunchMenu)
				_AllMenus.Add(LaunchMenu);

			if (LoginMenu)
				_AllMenus.Add(LoginMenu);
			
			if (RnDMenu)
				_AllMenus.Add(RnDMenu);
			
			if (RnDTimedTestMenu)
				_AllMenus.Add(RnDTimedTestMenu);
			
			if (SolarSystemMenu)
				_AllMenus.Add(SolarSystemMenu);
			
			if (SolarSystemSubMenu)
				_AllMenus.Add(SolarSystemSubMenu);
						
			if (YesNoMenu)
				_AllMenus.Add(YesNoMenu);
		}

        private void SetActiveSceneVariables()
        {
            // Every flag is cleared first so that at most one ends up true. A scene name that
            // matches no case leaves all flags false, and InMiniGame reads that as a mini game.
            _InPlayerCreation = false;
            _InSolarSystem = false;
            _InDeepSpace = false;
            _InLaunchScene = false;
            _InSurfaceScene = false;
            _InLandingScene = false;
            _InLoginScreen = false;
            _InSpaceDebris = false;
            string lActiveSceneName = SceneManager.GetActiveScene().name;
            switch (lActiveSceneName)
            {
                case "LoginScreen":
                    _InLoginScreen = true;
                    break;
                case "CreateUsername":
                case "PasswordSelect":
                case "CampaignSelect":
                    _InPlayerCreation = true;
                    break;
                case "SolarSystem":
                    _InSolarSystem = true;
                    break;
                case "DeepSpace":
                    _InDeepSpace = true;
                    break;
                case "Wallops":
                case "BaikonurCosmodrome":
                case "SeaLaunch":
                case "Cape Canaveral":
                case "GuianaSpaceCentre":
                case "LC-39A":
                case "LC-40":
                case "NewShepardLaunch":
                    _InLaunchScene = true;
                    break;
                case "NewGlennLanding":
                case "FalconLanding":
                case "NewShepardLanding":
                case "DragonLanding":
                    _InLandingScene = true;
                    break;
                case "EarthSurface":
                case "MarsSurface":
                case "LunarSurface":
                    _InSurfaceScene = true;
                    break;
                // SpaceDebris sets its own flag, but InMiniGame never checks that flag, so this
                // scene also counts as a mini game.
                case "SpaceDebris":
                    _InSpaceDebris = true;
                    break;
            }
        }

        /// <summary>
        /// Each menu is a child of this transform found by exact name, and its controller comes
        /// from GetComponent on the same object. A missing child is reported by scene: an error
        /// where the current scene needs the menu, a warning where it is optional, a plain log for
        /// RnDTimedTestMenu, and nothing for ConstructionMenu, CraneMenu, ElementMenu and
        /// MissionMenu.
        /// </summary>
        private void FindAndSetMenusAndControllers()
        {
            // AstronautMenu has no controller read here. A missing one is an error only in surface
            // scenes.
            if (transform.Find("AstronautMenu") != null)
                AstronautMenu = transform.Find("AstronautMenu").gameObject;
            else if (_InSurfaceScene)
                Debug.LogError("Missing menu: AstronautMenu");

            if (transform.Find("BuyMenu") != null)
            {
                BuyMenu = transform.Find("BuyMenu").gameObject;
                BuyMenuController = BuyMenu.GetComponent<BuyMenuController>();
            }
            else
                Debug.LogWarning("Missing menu: BuyMenu");

            if (transform.Find("BuySubMenu") != null)
            {
                BuySubMenu = transform.Find("BuySubMenu").gameObject;
                BuySubMenuController = BuySubMenu.GetComponent<BuySubMenuController>();
            }
            else
                Debug.LogWarning("Missing menu: BuySubMenu");

            if (transform.Find("CarMenu") != null)
            {
                CarMenu = transform.Find("CarMenu").gameObject;
                CarMenuController = CarMenu.GetComponent<CarMenuController>();
            }
            else if (_InSurfaceScene)
                Debug.LogError("Missing menu: Car Menu");

            if (transform.Find("ConstructionMenu") != null)
            {
                ConstructionMenu = transform.Find("ConstructionMenu").gameObject;
                ConstructionMenuController = ConstructionMenu.GetComponent<ConstructionMenuController>();
            }

            if (transform.Find("ContractMenu") != null)
            {
                ContractMenu = transform.Find("ContractMenu").gameObject;
                ContractMenuController = ContractMenu.GetComponent<ContractMenuController>();
            }
            else
                Debug.LogWarning("Missing menu: ContractMenu");

            if (transform.Find("ContractSubMenu") != null)
            {
                ContractSubMenu = transform.Find("ContractSubMenu").gameObject;
                ContractSubMenuController = ContractSubMenu.GetComponent<ContractSubMenuController>();
            }
            else
                Debug.LogWarning("Missing menu: ContractSubMenu");

            if (transform.Find("CountryMenu") != null)
            {
                CountryMenu = transform.Find("CountryMenu").gameObject;
                CountryMenuController = CountryMenu.GetComponent<CountryMenuController>();
            }
            else if (InSolarSystem)
                Debug.LogError("Missing menu: CountryMenu");

            if (transform.Find("CountrySubMenu") != null)
            {
                CountrySubMenu = transform.Find("CountrySubMenu").gameObject;
                CountrySubMenuController = CountrySubMenu.GetComponent<CountrySubMenuController>();
            }
            else if (InSolarSystem)
                Debug.LogError("Missing menu: CountrySubMenu");

            if (transform.Find("CraneMenu") != null)
                CraneMenu = transform.Find("CraneMenu").gameObject;

            if (transform.Find("DestinationMenu") != null)
            {
                DestinationMenu = transform.Find("DestinationMenu").gameObject;
                DestinationMenuController = DestinationMenu.GetComponent<DestinationMenuController>();
            }
            else if (_InSolarSystem)
                Debug.LogError("Missing menu: DestinationMenu");

            if (transform.Find("DialogMenu") != null)
            {
                DialogMenu = transform.Find("DialogMenu").gameObject;
                DialogMenuController = DialogMenu.GetComponent<DialogMenuController>();
            }
            else
                Debug.LogWarning("Missing menu: DialogMenu");
            
            if (transform.Find("DialogSubMenu") != null)
            {
                DialogSubMenu = transform.Find("DialogSubMenu").gameObject;
                DialogSubMenuController = DialogSubMenu.GetComponent<DialogSubMenuController>();
            }
            else
                Debug.LogWarning("Missing menu: DialogSubMenu");

            if (transform.Find("ElementMenu") != null)
                ElementMenu = transform.Find("ElementMenu").gameObject;

            // FeedbackMenu is required only when InMiniGame is true.
            if (transform.Find("FeedbackMenu") != null)
            {
                FeedbackMenu = transform.Find("FeedbackMenu").gameObject;
                FeedbackMenuController = FeedbackMenu.GetComponent<FeedbackMenuController>();
            }
            else if (InMiniGame())
                Debug.LogError("Missing menu: FeedbackMenu");

            if (transform.Find("HighscoreMenu") != null)
            {
                HighscoreMenu = transform.Find("HighscoreMenu").gameObject;
                HighScoreMenuController = HighscoreMenu.GetComponent<HighScoreMenuController>();
            }
            else
                Debug.LogWarning("Missing menu: HighscoreMenu");

            if (transform.Find("InventoryMenu") != null)
            {
                InventoryMenu = transform.Find("InventoryMenu").gameObject;
                InventoryMenuController = InventoryMenu.GetComponent<InventoryMenuController>();
            }
            else
                Debug.LogWarning("Missing menu: InventoryMenu");

            if (transform.Find("InventorySubMenu") != null)
            {
                InventorySubMenu = transform.Find("InventorySubMenu").gameObject;
                InventorySubMenuController = InventorySubMenu.GetComponent<InventorySubMenuController>();
            }
            else
                Debug.LogWarning("Missing menu: InventorySubMenu");

            if (transform.Find("LandingMenu") != null)
            {
                LandingMenu = transform.Find("LandingMenu").gameObject;
                LandingMenuController = LandingMenu.GetComponent<LandingMenuController>();
            }
            else if (InLandingScene)
                Debug.LogError("Missing menu: LandingMenu");

            if (transform.Find("LaunchMenu") != null)
            {
                LaunchMenu = transform.Find("LaunchMenu").gameObject;
                LaunchMenuController = LaunchMenu.GetComponent<LaunchMenuController>();
            }
            else if (InLaunchScene || InSolarSystem)
                Debug.LogError("Missing menu: LaunchMenu");

            // MainMenu and its TweenPosition must exist wherever ContractMenu is opened or closed,
            // because OpenMenu and CloseMenu play that tween.
            if (transform.Find("MainMenu") != null)
            {
                MainMenu = transform.Find("MainMenu").gameObject;
                MainMenuController = MainMenu.GetComponent<MainMenuController>();
            }
            else if (!InMiniGame())
                Debug.LogWarning("Missing menu: MainMenu");

            if (transform.Find("MissionMenu") != null)
            {
                MissionMenu = transform.Find("MissionMenu").gameObject;
                MissionMenuController = MissionMenu.GetComponent<MissionMenuController>();
            }

            if (transform.Find("LoginMenu") != null)
            { 
                LoginMenu = transform.Find("LoginMenu").gameObject;
                LoginMenuController = LoginMenu.GetComponent<LoginMenuController>();
            }
            else if (InLoginScreen)
                Debug.LogError("Missing menu: LoginMenu");

            if (transform.Find("MoonMenu") != null)
            {
                MoonMenu = transform.Find("MoonMenu").gameObject;
                MoonMenuController = MoonMenu.GetComponent<MoonMenuController>();
            }
            else if (InSolarSystem)
                Debug.LogError("Missing menu: MoonMenu");

            if (transform.Find("NameObjectMenu") != null) 
            {
                NameObjectMenu = transform.Find("NameObjectMenu").gameObject;
                NameObjectMenuController = NameObjectMenu.GetComponent<NameObjectMenuController>();
            }
            else
                Debug.LogWarning("Missing menu: NameObjectMenu");

            if (transform.Find("NavigationMenu") != null)
            {
                NavigationMenu = transform.Find("NavigationMenu").gameObject;
                NavigationMenuController = NavigationMenu.GetComponent<NavigationMenuController>();
            }
            else
                Debug.LogWarning("Missing menu: NavigationMenu");

            // In the login screen these two children are required: the Find result is dereferenced
            // without a check, so an absent one throws here and stops the remaining lookups.
            if (InLoginScreen)
                NewUserMenu = transform.Find("NewUserMenu").gameObject;

            if (InLoginScreen)
                PasswordResetMenu = transform.Find("PasswordResetMenu").gameObject;

            if (transform.Find("RnDMenu") != null)
            {
                RnDMenu = transform.Find("RnDMenu").gameObject;
                RnDMenuController = RnDMenu.GetComponent<RnDMenuController>();
            }
            else
                Debug.LogWarning("Missing menu: RnDMenu");

            if (transform.Find("RnDTimedTestMenu") != null)
                RnDTimedTestMenu = transform.Find("RnDTimedTestMenu").gameObject;
            else if (InMiniGame())
                Debug.Log("Missing menu: RnDTimedTestMenu");

            // Reads the controller from the SolarSystem Transform field rather than from a child,
            // so that field must be set in the solar system scene.
            if (InSolarSystem)
                SolarSystemController = SolarSystem.GetComponent<SolarSystemController>();

            if (transform.Find("SolarSystemMenu") != null)
            {
                SolarSystemMenu = transform.Find("SolarSystemMenu").gameObject;
                SolarSystemMenuController = SolarSystemMenu.GetComponent<SolarSystemMenuController>();
            }
            else if (InSolarSystem)
                Debug.LogError("Missing menu: SolarSystemMenu");

            if (transform.Find("SolarSystemSubMenu") != null)
            {
                SolarSystemSubMenu = transform.Find("SolarSystemSubMenu").gameObject;
                SolarSystemSubMenuController = SolarSystemSubMenu.GetComponent<SolarSystemSubMenuController>();
            }
            else if (InSolarSystem)
                Debug.LogError("Missing menu: SolarSystemSubMenu");

            // Transform.Find accepts a slash path, so SpaceNewsMenu is looked up one level deeper,
            // under SpaceNewsCanvas.
            if (transform.Find("SpaceNewsCanvas/SpaceNewsMenu") != null)
                SpaceNewsMenu = transform.Find("SpaceNewsCanvas/SpaceNewsMenu").gameObject;
            else
                Debug.LogWarning("Missing menu: SpaceNewsMenu");

            if (transform.Find("StarMenu") != null)
                StarMenu = transform.Find("StarMenu").gameObject;
            else if (InDeepSpace)
                Debug.LogError("Missing menu: StarMenu");

            // YesNoMenu is expected in every scene except the login screen. This test compares the
            // scene name directly instead of using the flag.
            if (transform.Find("YesNoMenu") != null)
            {
                YesNoMenu = transform.Find("YesNoMenu").gameObject;
                YesNoMenuController = YesNoMenu.GetComponent<YesNoMenuController>();
            }
            else if (SceneManager.GetActiveScene().name != "LoginScreen")
                Debug.LogError("Missing menu: YesNoMenu");
        }

		/// <summary>
		/// True when none of the seven checked flags is set. That covers SpaceDebris, whose flag is
		/// not checked, and any scene name that SetActiveSceneVariables does not list.
		/// </summary>
		public static bool InMiniGame()
		{
			return 	!InLaunchScene && 
					!InLandingScene && 
					!InSolarSystem && 
					!InPlayerCreation && 
					!InDeepSpace && 
					!InSurfaceScene && 
					!_InLoginScreen;
		}	

		/// <summary>
		/// The handler is registered as the target object plus a method-name string, so the string
		/// must match OpenMenu exactly, and it runs on whatever Instance returns now.
		/// </summary>
		public static void CreateOpenMenuEvent(UIEventTrigger button, GameObject targetMenu)
		{
			button.Add("onClick", Instance, "OpenMenu", targetMenu);
		}
		
		public static void CreateOpenSubMenuEvent(UIEventTrigger button, GameObject targetSubMenu)
		{
			button.Add("onClick", Instance, "OpenSubMenu", targetSubMenu);
		}
		
		/// <summary>
		/// Hooks the button to SwitchSceneName on the SceneController attached to the main camera.
		/// A button without UIEventTrigger gets no handler, only an error log.
		/// </summary>
		public void CreateSwitchSceneEvent(GameObject button, string sceneName)
		{
			UIEventTrigger uiButton = button.GetComponent<UIEventTrigger>();
			if (uiButton)
			{
				uiButton.Add("onClick", Camera.main.GetComponent<SceneController>(), "SwitchSceneName", sceneName);
				return;
			}

			Debug.LogError("The button " + button.name + " does not have UIEventTrigger.");
		}
		
		/// <summary>
		/// Does nothing outside the solar system scene, the only scene where SolarSystemController
		/// is read.
		/// </summary>
		public void SetSolarSystemHoverOverEvents(bool setTo)
		{
			if (InSolarSystem)
				SolarSystemController.OpenInventoryOnHoverOver = setTo;
		}

		/// <summary>
		/// Reopening the current sub menu is ignored. Otherwise the previous sub menu is snapped
		/// shut with no animation (CloseSubMenu's default), and any pop-up is closed before the new
		/// sub menu animates in.
		/// </summary>
		public void OpenSubMenu(GameObject subMenu)
		{
			if (subMenu == _CurrentSubMenu)
				return;

			if (_CurrentSubMenu != null) 
				CloseSubMenu(_CurrentSubMenu);

			if (_CurrentPopUpMenu != null) 
				ClosePopUpMenu(_CurrentPopUpMenu);

			// Enable collider if there is one so that the sub menu can be closed by clicking outside its collider.
			if (subMenu.GetComponent<Collider>())
				subMenu.GetComponent<Collider>().enabled = true;

			// A PlayTweenGroups component, when present, handles the animation. Otherwise every
			// UITweener restarts from its beginning and every UIPlayTween is set to reset before
			// playing forward, so a sub menu left half-way always opens from its start pose.
			if (subMenu.GetComponent<PlayTweenGroups>())
			{
				subMenu.GetComponent<PlayTweenGroups>().ResetTweens();
				subMenu.GetComponent<PlayTweenGroups>().PlayForward();
			}				
			else
			{
				foreach (UITweener tweenAnimation in subMenu.GetComponents<UITweener>())
				{
					tweenAnimation.ResetToBeginning();
					tweenAnimation.PlayForward();
				}
								
				foreach (UIPlayTween playTween in subMenu.GetComponents<UIPlayTween>())
				{
					playTween.resetOnPlay = true;
					playTween.Play(true);
				}
			}

			_CurrentSubMenu = subMenu;
		}

		/// <summary>
		/// Unlike the closes triggered inside OpenSubMenu and OpenMenu, this one animates the sub
		/// menu out.
		/// </summary>
		public void CloseCurrentSubMenu()
		{
			CloseSubMenu(CurrentSubMenu, true);
		}
		
		/// <summary>
		/// With playTweens true the tweens run back to their start. With false they are reset, and
		/// the widget gets each tween's from value at once; for example, a TweenAlpha from 0 leaves
		/// the widget alpha at 0. _CurrentSubMenu is cleared no matter which sub menu is passed.
		/// </summary>
		public void CloseSubMenu(GameObject subMenu, bool playTweens=false)
		{
			if (subMenu == null)
				return;

			// Just disable the collider so that the menu can be opened again (unlike methods CloseMenu and CloseCurrentMenu).
			if (subMenu.GetComponent<Collider>())
				subMenu.GetComponent<Collider>().enabled = false;

			if (playTweens)
			{
				foreach (UITweener tweenAnimation in subMenu.GetComponents<UITweener>())
					tweenAnimation.PlayReverse();
			}
			else
			{
				foreach (UITweener tweenAnimation in subMenu.GetComponents<UITweener>())
					tweenAnimation.ResetToBeginning();

				// Each from value is copied only when both that tween type and a UIWidget are on
				// the sub menu object itself.
				if (subMenu.GetComponent<TweenAlpha>() && subMenu.GetComponent<UIWidget>())
					subMenu.GetComponent<UIWidget>().alpha = subMenu.GetComponent<TweenAlpha>().from;

				if (subMenu.GetComponent<TweenWidth>() && subMenu.GetComponent<UIWidget>())
					subMenu.GetComponent<UIWidget>().width = (int)subMenu.GetComponent<TweenWidth>().from;

				if (subMenu.GetComponent<TweenPosition>() && subMenu.GetComponent<UIWidget>())
					subMenu.GetComponent<UIWidget>().transform.localPosition = subMenu.GetComponent<TweenPosition>().from;
			}

			_CurrentSubMenu = null;
		}
		
		/// <summary>
		/// Selecting the current menu again is ignored, which also stops its depth from being
		/// raised twice.
		/// </summary>
		public void OpenMenu(GameObject menu)
		{
			if (menu == _CurrentMenu)
				return;

			// Opening ContractMenu slides MainMenu forward with its TweenPosition, and CloseMenu
			// plays that tween back.
			if (menu == ContractMenu)
				MainMenu.GetComponent<TweenPosition>().PlayForward();

			if (_CurrentMenu != null) 
				CloseMenu(_CurrentMenu);

			if (_CurrentSubMenu != null) 
			{
				// The current sub menu stays open only when it is ContractSubMenu and
				// InventoryMenu is being opened. Any other pair closes it without animation.
				if (CurrentSubMenu != ContractSubMenu || menu != InventoryMenu)
					CloseSubMenu(_CurrentSubMenu);
			}

			if (_CurrentPopUpMenu != null)
				ClosePopUpMenu(_CurrentPopUpMenu);
			
			// Raising every panel and widget, inactive ones included, by 10 draws the open menu
			// above the rest. CloseMenu subtracts the same 10, so depths stay balanced only while
			// each close matches an earlier open. For example, a widget at depth 3 draws at 13
			// while open and returns to 3 after closing.
			foreach (UIPanel panel in menu.GetComponentsInChildren<UIPanel>(true))
				panel.depth += 10;

			foreach (UIWidget widget in menu.GetComponentsInChildren<UIWidget>(true))
				widget.depth += 10;

			foreach (UITweener tweenAnimation in menu.GetComponents<UITweener>())
				tweenAnimation.PlayForward();

			_CurrentMenu = menu;
		}

		public void CloseCurrentMenu()
		{
			CloseMenu(CurrentMenu);
		}

		/// <summary>
		/// Null is ignored. Unlike OpenMenu, this does not check that menu is the current one, yet
		/// _CurrentMenu is cleared either way.
		/// </summary>
		public void CloseMenu(GameObject menu)
		{
			if (menu == null)
				return;

			foreach (UIPanel panel in menu.GetComponentsInChildren<UIPanel>(true))			
				panel.depth -= 10;

			foreach (UIWidget widget in menu.GetComponentsInChildren<UIWidget>(true)) 
				widget.depth -= 10;

			foreach (UITweener tweenAnimation in menu.GetComponents<UITweener>())
				tweenAnimation.PlayReverse();

			// Cleared before the ContractMenu branch. Otherwise OpenMenu(StarMenu) below would
			// still see ContractMenu as current, close it again and call back into this branch.
			_CurrentMenu = null;

			if (menu == ContractMenu)
			{
				MainMenu.GetComponent<TweenPosition>().PlayReverse();
				
				if (InDeepSpace)
					OpenMenu(StarMenu);
			}
		}

		/// <summary>
		/// Treats the menu as open when its TweenPosition value exactly equals the tween's to
		/// position, so a menu still moving counts as closed and gets opened. The menu must have a
		/// TweenPosition.
		/// </summary>
		public void ToggleMenu(GameObject menu)
		{
			if (menu.GetComponent<TweenPosition>().value.Equals(menu.GetComponent<TweenPosition>().to))
				CloseMenu(menu);
			else
				OpenMenu(menu);
		}

        /// <summary>
        /// Null is ignored. A different open pop-up is closed first. Asking for the pop-up that is
        /// already open replays its open animation without closing it.
        /// </summary>
        public void OpenPopUpMenu(GameObject popUpMenu)
        {
            if (popUpMenu == null)
                return;

            if (_CurrentPopUpMenu && !(_CurrentPopUpMenu.Equals(popUpMenu))) //If the menu isn't the same as the clicked menu, close this menu and open the new one
                ClosePopUpMenu(_CurrentPopUpMenu);

            // The first mechanism found wins: a UIPlayTween, else the first UITweener on the
            // object, else plain activation. ClosePopUpMenu checks in the same order, so each
            // close undoes the matching open.
            if (popUpMenu.GetComponent<UIPlayTween>())
				popUpMenu.GetComponent<UIPlayTween>().Play(true);
			else if (popUpMenu.GetComponent<UITweener>())
				popUpMenu.GetComponent<UITweener>().PlayForward();
			else
				popUpMenu.SetActive(true);

			_CurrentPopUpMenu = popUpMenu;
		}

		public void CloseCurrentPopUpMenu()
		{
            if (_CurrentPopUpMenu != null)
                ClosePopUpMenu(_CurrentPopUpMenu);
		}	

		/// <summary>
		/// _CurrentPopUpMenu is cleared even when the pop-up passed is not the current one.
		/// </summary>
		public void ClosePopUpMenu(GameObject popUpMenu)
		{
			if (popUpMenu == null)
				return;
			
			if (popUpMenu.GetComponent<UIPlayTween>())
				popUpMenu.GetComponent<UIPlayTween>().Play(false);
			else if (popUpMenu.GetComponent<UITweener>())
				popUpMenu.GetComponent<UITweener>().PlayReverse();
			else
				popUpMenu.SetActive(false);

			_CurrentPopUpMenu = null;
		}

		/// <summary>
		/// Plays the icon's tweens forward and raises its active child widgets by 10. PauseForTween
		/// later takes the 10 back off in two steps.
		/// </summary>
		public void SelectIcon(UIEventTrigger button)
		{
			//Don't increment depth if already selected
			if (_IconSelected)
				return;
			
			foreach (UITweener obj in button.GetComponents<UITweener>())
				obj.PlayForward();
			
			foreach (UIWidget widget in button.GetComponentsInChildren<UIWidget>())
				widget.depth += 10;

			_IconSelected = true;
		}

		/// <summary>
		/// Delays the depth change by the longest tween on the button. Both Time.time reads fall in
		/// the same frame, so their difference is zero. With durations 0.2 and 0.5 the delay is 0.5
		/// seconds, and with no tweeners it is 0.
		/// </summary>
		public void DeselectIcon(UIEventTrigger button)
		{
			float lTweenDuration = 0;
			float lTweenStartTime = Time.time;

			foreach (UITweener obj in button.GetComponents<UITweener>()) 
			{
				obj.PlayReverse();
				if (obj.duration > lTweenDuration)
				{
					lTweenDuration = obj.duration;
					lTweenStartTime = Time.time ;
				}
			}

			StartCoroutine(PauseForTween(button.gameObject, lTweenDuration - (Time.time - lTweenStartTime)));
			
			// The flag clears at once, so another icon can be selected before this one's depth has
			// fully dropped.
			_IconSelected = false;
		}

		/// <summary>
		/// Finds only colliders on active objects, because the child search excludes inactive ones
		/// by default. EnableColliders has the same limit.
		/// </summary>
		public void DisableColliders(GameObject menu)
		{
			foreach (Collider coll in menu.transform.GetComponentsInChildren<Collider>())
				coll.enabled = false;
		}

		public void EnableColliders(GameObject menu)
		{
			foreach (Collider coll in menu.transform.GetComponentsInChildren<Collider>())
				coll.enabled = true;
		}

		/// <summary>
		/// Unity's bool test skips menus that are null or destroyed.
		/// </summary>
		public void DisableMenu(GameObject menu)
		{
			if (menu)
				menu.SetActive(false);
		}

		public void EnableMenu(GameObject menu)
		{
			if (menu)
				menu.SetActive(true);
		}

		/// <summary>
		/// Needs Start to have run, because _AllMenus is created there.
		/// </summary>
		public void DisableAllMenus()
		{
			foreach (GameObject menu in _AllMenus)
				menu.SetActive(false);
		}

		public void EnableAllMenus()
		{
			foreach (GameObject menu in _AllMenus)
				menu.SetActive(true);
		}

		/// <summary>
		/// Turns off only the sprites and labels on active children. The objects stay active, so
		/// scripts and colliders keep working while the menu is invisible. A menu is recorded in
		/// _HiddenMenus only once.
		/// </summary>
		public void HideMenu(GameObject menu)
		{
			foreach (UISprite image in menu.GetComponentsInChildren<UISprite>())
				image.enabled = false;

			foreach (UILabel label in menu.GetComponentsInChildren<UILabel>())
				label.enabled = false;

			if (_HiddenMenus.Contains(menu) == false)
				_HiddenMenus.Add(menu);
		}

		public void ShowMenu(GameObject menu)
		{
			foreach (UISprite image in menu.GetComponentsInChildren<UISprite>())
				image.enabled = true;

			foreach (UILabel label in menu.GetComponentsInChildren<UILabel>())
				label.enabled = true;

			if (_HiddenMenus.Contains(menu))
				_HiddenMenus.Remove(menu);
		}

		/// <summary>
		/// Adds every collected menu to _HiddenMenus without HideMenu's duplicate check.
		/// ShowAllMenus empties the whole list.
		/// </summary>
		public void HideAllMenus()
		{
			foreach (GameObject menu in _AllMenus)
			{
				foreach (UISprite image in menu.GetComponentsInChildren<UISprite>())
					image.enabled = false;

				foreach (UILabel label in menu.GetComponentsInChildren<UILabel>())
					label.enabled = false;
			}

			foreach (GameObject menu in _AllMenus)	
				_HiddenMenus.Add(menu);
		}

		public void ShowAllMenus()
		{
			foreach (GameObject menu in _AllMenus)
			{
				foreach (UISprite image in menu.GetComponentsInChildren<UISprite>())
					image.enabled = true;

				foreach (UILabel label in menu.GetComponentsInChildren<UILabel>())
					label.enabled = true;
			}

			_HiddenMenus.Clear();
		}

		/// <summary>
		/// UIButton and UIButtonOffset are enabled only while the pointer is over the button, and
		/// ButtonHoverOut turns them off again.
		/// </summary>
		public void ButtonHoverOver(Transform button)
		{
			foreach (UIButton uiButton in button.GetComponentsInChildren<UIButton>())
				uiButton.enabled = true;

			foreach (UIButtonOffset uiButtonOffset in button.GetComponentsInChildren<UIButtonOffset>())
				uiButtonOffset.enabled = true;
		}

		public void ButtonHoverOut(Transform button)
		{
			foreach (UIButton uiButton in button.GetComponentsInChildren<UIButton>())
				uiButton.enabled = false;

			foreach (UIButtonOffset uiButtonOffset in button.GetComponentsInChildren<UIButtonOffset>())
				uiButtonOffset.enabled = false;
		} 

		/// <summary>
		/// Lowers the icon's widgets by 2 at once, then by the remaining 8 after the delay, which
		/// undoes SelectIcon's 10 in total. For example, depth 5 rises to 15 on select, drops to 13
		/// on deselect and returns to 5 when the wait ends.
		/// </summary>
		IEnumerator PauseForTween(GameObject icon, float lDuration)
		{
			float lStartTime = Time.time;
			
			int lInitialWidgetDepthChange = 2;
			foreach (UIWidget widget in icon.GetComponentsInChildren<UIWidget>())
				widget.depth -= lInitialWidgetDepthChange;

			// No yield comes before this line, so the elapsed term is zero and the wait equals
			// lDuration.
			yield return new WaitForSeconds(lDuration - (Time.time - lStartTime));

			foreach (UIWidget widget in icon.GetComponentsInChildren<UIWidget>())
				widget.depth -= (10 - lInitialWidgetDepthChange);
		}
	}
}
