/*
 * Drives a shared confirmation popup with a message, Yes and No buttons and an optional text
 * input. Each Init method first calls ResetToDefault to restore the labels, font size and input
 * visibility. It then clears the Yes button's handlers and adds its own, so only the latest setup
 * runs on Yes. Start gives the No button a close-popup handler, and only the self-destruct and
 * username setups replace it. While this popup is current, Update lets Return, keypad Enter or
 * Space fire the selected button's handlers.
 */
namespace BrilaRia
{
    using System.Collections.Generic;

    using UnityEngine;
    using UnityEngine.SceneManagement;

    /// <summary>
    /// The yes/no menu controller.
    /// </summary>
    public class YesNoMenuController : MonoBehaviour
    {
        /// <summary>
        /// The yes/no menu label.
        /// </summary>
        public UILabel YesNoMenuLabel;
        
        /// <summary>
        /// The yes button label/Event trigger.
        /// </summary>
        public UIEventTrigger YesButton;

        /// <summary>
        /// The no button label/Event trigger.
        /// </summary>
        public UIEventTrigger NoButton;

        /// <summary>
        /// The yes no input label.
        /// </summary>
        public GameObject YesNoInputLabel;

        /// <summary>
        /// A node in a two-element list of Yes then No; this class only ever sets it to the first
        /// node, so keyboard confirmation acts as Yes.
        /// </summary>
        private LinkedListNode<UIEventTrigger> _CurrentButton;

        /// <summary>
        /// The sprite saved from the selected button, so ResetToDefault can put it back before
        /// reselecting.
        /// </summary>
        private string _CurrentButtonNormalSprite;

        /// <summary>
        /// ResetToDefault restores this size after InitSplitYesNoMenu shrinks the text to 12.
        /// </summary>
        private int _DefaultFontSize = 30;

        #region Unity-Utilities
        void Awake()
        {
            var uiButtonList = new LinkedList<UIEventTrigger>();
            uiButtonList.AddLast(YesButton);
            uiButtonList.AddLast(NoButton);
            _CurrentButton = uiButtonList.First;

            _CurrentButtonNormalSprite = _CurrentButton.Value.GetComponent<UIButton>().normalSprite;
        }

        void Start()
        {
            // Registered once here. Setups other than self-destruct and username verification
            // leave the No handlers as the last setup that replaced them left them.
            NoButton.Add(EventDelegate.Parameter.onClick, MenuController.Instance, "ClosePopUpMenu", MenuController.YesNoMenu);

            YesNoInputLabel.SetActive(false);

            YesNoMenuLabel.fontSize = _DefaultFontSize;

            // The popup closes itself once started, so it stays hidden until something opens it.
            MenuController.Instance.ClosePopUpMenu(gameObject);
        }
        #endregion

        #region Initializers

        /// <summary>
        /// Initializes the yes no menu for the main part of the game.
        /// </summary>
        /// <param name="sceneName">The scene name.</param>
        public void InitYesNoMenu(string sceneName)
        {
            ResetToDefault();

            YesButton.onClick.Clear();

            // Only these two scene names get Yes handlers. Any other name leaves Yes empty and
            // keeps the previous message text, because ResetToDefault does not change the message.
            if (sceneName == "DeepSpace")
            {
                YesButton.Add(EventDelegate.Parameter.onClick, Camera.main.GetComponent<SceneController>(), "SwitchSceneName", sceneName);
                YesNoMenuLabel.text = "Switch to Galaxy View?";
            }

            if (sceneName == "SolarSystem")
            {
                var feedbackMenu = MenuController.FeedbackMenu;
                // Handlers run in the order they were added, so the feedback submenu opens before
                // StopGame receives the scene name.
                YesButton.Add(EventDelegate.Parameter.onClick, MenuController.Instance, "OpenSubMenu", feedbackMenu);

                YesButton.Add(EventDelegate.Parameter.onClick, feedbackMenu.GetComponent<FeedbackMenuController>(), "StopGame", sceneName);
                YesNoMenuLabel.text = "Quit Game?";
            }
        }

        /// <summary>
        /// Initializes YesNoMenuText with dynamic content and the action to run on yes
        /// </summary>
        /// <param name="body">The text to show.</param>
        /// <param name="action">The action run when yes is clicked.</param>
        public void InitYesNoMenuText(string body, EventDelegate action)
        {
            ResetToDefault();

            YesButton.onClick.Clear();

            // The caller's action runs first, and then a second handler closes the popup.
            YesButton.onClick.Add(action);

            YesButton.onClick.Add(new EventDelegate(() => { MenuController.Instance.ClosePopUpMenu(gameObject); }));

            YesNoMenuLabel.text = body;
        }

        /// <summary>
        /// Initializes the yes no menu for the InventoryItemController
        /// </summary>
        /// <param name="itemController">The item controller.</param>
        public void InitializeYesNoMenu(InventoryItemController itemController)
        {
            ResetToDefault();

            YesButton.onClick.Clear();

            // The item controller is stored as the handler's parameter and handed to
            // RemoveAssigneeFromParent on Yes.
            YesButton.Add(EventDelegate.Parameter.onClick, this, "RemoveAssigneeFromParent", itemController);

            YesNoMenuLabel.text = "Remove?";
        }

        /// <summary>
        /// Initializes the buy yes no menu.
        /// </summary>
        public void InitBuyYesNoMenu()
        {
            ResetToDefault();

            YesButton.onClick.Clear();

            YesButton.Add(EventDelegate.Parameter.onClick, MenuController.BuySubMenuController, "BuyProduct", null);

            YesNoMenuLabel.text = "Confirm Purchase?";
        }

        public void InitQuitMenu()
        {
            ResetToDefault();

            YesButton.onClick.Clear();

            YesButton.Add(EventDelegate.Parameter.onClick, MenuController.NavigationMenuController, "QuitGame", null);

            YesNoMenuLabel.text = "Quit Game?";
        }

        /// <summary>
        /// Initializes the sale yes no menu.
        /// </summary>
        public void InitSaleYesNoMenu()
        {
            ResetToDefault();

            YesButton.onClick.Clear();

            YesButton.Add(EventDelegate.Parameter.onClick, MenuController.InventorySubMenu.GetComponent<InventorySubMenuController>(), "SellInventoryItem", null);

            YesNoMenuLabel.text = "Confirm Sale?";
        }

        public void InitSelfDestruct()
        {
            ResetToDefault();

            YesNoMenuLabel.text = "Self-Destruct?";

            NoButton.onClick.Clear();
            NoButton.Add(EventDelegate.Parameter.onClick, MenuController.Instance, "ClosePopUpMenu", MenuController.YesNoMenu);

            YesButton.onClick.Clear();
            // The popup closes before the rocket's SelfDestruct runs; that second handler is added
            // only in the FalconLanding scene, so elsewhere Yes just closes the popup.
            YesButton.Add(EventDelegate.Parameter.onClick, MenuController.Instance, "CloseCurrentPopUpMenu", null);

            if (SceneManager.GetActiveScene().name.Equals("FalconLanding"))
            {
                var landingController = MenuController.LandingMenu.GetComponent<LandingMenuController>().Rocket;

                YesButton.Add(EventDelegate.Parameter.onClick, landingController, "SelfDestruct");
            }
        }

        /// <summary>
        /// Initializes the split yes no menu.
        /// </summary>
        public void InitSplitYesNoMenu(double massAmount, string mineralName)
        {
            ResetToDefault();

            YesNoInputLabel.SetActive(true);

            // Gives the input keyboard focus so the amount can be typed at once.
            UICamera.selectedObject = YesNoInputLabel;

            // The stated maximum is one below massAmount: 250 is passed to the formatter as 249.
            YesNoMenuLabel.text = "How many kg of " + mineralName + " do you want to split (Max " + TruncMethods.TruncLargeNum(massAmount - 1) + " kg available): ";

            YesNoMenuLabel.fontSize = 12;
            YesNoMenuLabel.MarkAsChanged();

            YesButton.transform.Find("YesButtonLabel").GetComponent<UILabel>().text = "Confirm";
            NoButton.transform.Find("NoButtonLabel").GetComponent<UILabel>().text   = "Exit";

            YesButton.onClick.Clear();

            // Submit runs before SplitMineral, so the input's value is submitted ahead of the
            // split handler.
            YesButton.Add(EventDelegate.Parameter.onClick, YesNoInputLabel.GetComponent<UIInput>(), "Submit");

            YesButton.Add(EventDelegate.Parameter.onClick, MenuController.InventorySubMenu.GetComponent<InventorySubMenuController>(), "SplitMineral");
        }

        /// <summary>
        /// Initializes the username verification menu.
        /// </summary>
        /// <param name="username">The username.</param>
        /// <param name="creationController">The creation controller.</param>
        public void InitUsernameVerificationMenu(string username, UsernameSelectController creationController)
        {
            ResetToDefault();

            YesNoInputLabel.SetActive(false);

            // The [FFFF00]…[-] markup colours the username yellow; the hidden input's label also
            // receives the username.
            YesNoMenuLabel.text = "Is [FFFF00]" + username + "[-] Correct?";
            YesNoInputLabel.GetComponent<UILabel>().text = username;

            YesNoMenuLabel.MarkAsChanged();

            YesButton.onClick.Clear();
            YesButton.Add(EventDelegate.Parameter.onClick, creationController, "StoreUsernameAndContinue");
            YesButton.Add(EventDelegate.Parameter.onClick, MenuController.Instance, "ClosePopUpMenu", MenuController.YesNoMenu);

            // No gets fresh handlers here too: it closes the popup and then calls
            // CloseVerificationBox.
            NoButton.onClick.Clear();
            NoButton.Add(EventDelegate.Parameter.onClick, MenuController.Instance, "ClosePopUpMenu", MenuController.YesNoMenu);
            NoButton.Add(EventDelegate.Parameter.onClick, creationController, "CloseVerificationBox");
        }

        #endregion

        /// <summary>
        /// Removes the InventoryObject from the parent space object
        /// </summary>
        /// <param name="item">The item.</param>
        public void RemoveAssigneeFromParent(InventoryItemController item)
        {
            // Breaks the link on both sides and saves each object: the item loses AssignedTo, and
            // the current space object drops the item's ObjectId from Assignees. The item then
            // returns to the inventory as a new icon, and its controller's object is destroyed
            // before the popup closes.
            item.InternalSpaceObject.AssignedTo = null;

            IOController.SaveSpaceObject(item.InternalSpaceObject);

            MenuController.CurrentSpaceObject.Assignees.Remove(item.InternalSpaceObject.ObjectId);
            
            IOController.SaveSpaceObject(MenuController.CurrentSpaceObject);

            MenuController.InventoryMenu.GetComponent<InventoryMenuController>().InsertInventoryIcon(item.InternalSpaceObject);
            Destroy(item.gameObject);

            MenuController.Instance.ClosePopUpMenu(gameObject);
        }

        void Update()
        {
            if (gameObject.Equals(MenuController.CurrentPopUpMenu))
            {
                if (Input.GetKeyUp(KeyCode.Return) || Input.GetKeyUp(KeyCode.KeypadEnter) || Input.GetKeyUp(KeyCode.Space))
                {
                    // The handlers are copied first, so any handler that changes onClick while
                    // running does not disturb the loop.
                    var delegates = _CurrentButton.Value.onClick.ToArray();

                    foreach (var dele in delegates)
                    {
                        dele.Execute();
                    }
                }
            }
        }

        /// <summary>
        /// Returns the popup to its plain Yes/No form: hidden input, Yes and No button texts and
        /// the default font size.
        /// </summary>
        private void ResetToDefault()
        {
            YesNoInputLabel.SetActive(false);

            YesButton.transform.Find("YesButtonLabel").GetComponent<UILabel>().text = "Yes";
            NoButton.transform.Find("NoButtonLabel").GetComponent<UILabel>().text   = "No";

            YesNoMenuLabel.fontSize = _DefaultFontSize;
            YesNoMenuLabel.MarkAsChanged();

            // If an Init method runs before Awake, the button list does not exist yet; calling
            // Awake here builds it so the lines below have a node.
            if (_CurrentButton == null)
            {
                Awake();
            }

            // Restores the selected button's original normal sprite, then reselects Yes and
            // records its sprite for the next reset.
            _CurrentButton.Value.gameObject.GetComponent<UIButton>().normalSprite = _CurrentButtonNormalSprite;

            _CurrentButton = _CurrentButton.List.First;
            _CurrentButtonNormalSprite = _CurrentButton.Value.GetComponent<UIButton>().normalSprite;
        }
    }
}
