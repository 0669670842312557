/*
 * Runs a username entry step: the continue button or Enter sends a non-empty name to a uniqueness
 * check on the database, a yes/no popup confirms it, and confirming stores the name and switches
 * to the password scene. Update polls Enter every frame and routes it by whether a popup is open:
 * when one is open, Enter confirms and continues; when none is, Enter validates. Start wires the
 * input's change event and the button's click by method name, and StoreUsernameAndContinue later
 * rewires that click to StoreInfo. The language tabbing setup sets _LanguagesActive, which decides
 * whether confirming stores at once or waits for another continue click.
 */
using System.Collections.Generic;
using System.Collections;
using System;
using UnityEngine;
using Enumerations = BrilaRia.Enumerations;



namespace BrilaRia
{
    /// <summary>
    /// This class runs the player name select stage and database name validation
    /// </summary>
    public class UsernameSelectController : MonoBehaviour
    {
        
        //Objects exposed through inspector
        public UILabel UsernameTitleLabel;
        public Transform UsernameInputTweens;
        public UIInput UsernameInput;
        public Transform LanguageSection;
        public GameObject PrimaryLanguage;
        public GameObject SecondaryLanguage;
        public Transform ContinueButton;
        public Transform ContinueButtonLabel;
        public GameObject ErrorLabel;

        /// <summary>
        /// Set only by InitializeTabbingController; while false, confirming the name stores it
        /// immediately instead of waiting for a further continue click.
        /// </summary>
        private bool _LanguagesActive = false;
        /// <summary>
        /// Tracks whether the continue button widgets are already white, so Update recolors them
        /// once per empty-to-filled change rather than every frame.
        /// </summary>
        private bool _ColorsOn = false;

        /// <summary>
        /// Focus order for tabbing: primary language buttons, then secondary ones, then the
        /// continue button.
        /// </summary>
        private List<GameObject> _TabList = new List<GameObject>();

        
        
        void Start()
        {
            //Load Title
            UsernameTitleLabel.GetComponent<UILabel>().text = "Choose a new username";

            //Add input listiners
            UsernameInput.onChange.Add(new EventDelegate(this, "ClearErrorMessage"));
            // The handler is looked up by method name, so renaming ValidateUsername breaks this
            // click without a compile error.
            ContinueButton.GetComponent<UIEventTrigger>().Add("onClick", this, "ValidateUsername");
            
            // Focus starts in the text box so the player can type immediately.
            UICamera.selectedObject = UsernameInput.gameObject;

        }


        void Update()
        {
            // Enter while a popup is open is treated as confirming the yes/no prompt; Enter with
            // no popup is handled further down as validation.
            if(PlayerPressedEnter())
            {
                if(MenuController.CurrentPopUpMenu != null)
                {
                    StoreUsernameAndContinue();
                }
                
            }
          
            //Change colors to indicate questionnaire is complete
            UsernameInput.GetComponent<UIWidget>().alpha = 1f;

            if(UsernameInput.value == string.Empty)
            {

                foreach (UIButton child in ContinueButton.GetComponentsInChildren<UIButton>())
                {
                    child.enabled = false;
                }

                ContinueButton.GetComponent<UIButtonOffset>().enabled = false;

                // Widgets are greyed only while the button's alpha is above 0.5, so a faded button
                // keeps its colours.
                if (ContinueButton.GetComponent<UIWidget>().alpha > .5f)
                {
                    foreach (UIWidget child in ContinueButton.GetComponentsInChildren<UIWidget>())
                    {
                        child.color = Color.gray;
                    }
                }

                _ColorsOn = false;

            }
            else
            {

                foreach (UIButton child in ContinueButton.GetComponentsInChildren<UIButton>())
                {
                    child.enabled = true;
                }

                ContinueButton.GetComponent<UIButtonOffset>().enabled = true;
                if (!_ColorsOn)
                {
                    foreach (UIWidget child in ContinueButton.GetComponentsInChildren<UIWidget>())
                    {
                        child.color = Color.white;
                    }

                    _ColorsOn = true;
                }

            }

            //Let the player press enter to validate the username
            if (PlayerPressedEnter() && MenuController.CurrentPopUpMenu == null)
            {
                ValidateUsername();
            }

            //Fix the color of the button
            if ((ContinueButton.GetComponent<UIButton>().state == UIButtonColor.State.Hover) && !UICamera.selectedObject.name.Equals("ContinueButton"))
            {
                // A Hover state is reset to Normal whenever the selected object is not named
                // "ContinueButton", so the highlight follows keyboard focus rather than staying
                // stuck.
                ContinueButton.GetComponent<UIButton>().SetState(UIButtonColor.State.Normal, true);
            }

        }

        private bool PlayerPressedEnter()
        {
            return Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter);
        }

        private void ChangeTitle()
        {
            //Change the title of the question section
            UsernameTitleLabel.text = "Select your languages";

            foreach (UITweener tween in UsernameTitleLabel.GetComponents<UITweener>())
            {
                tween.PlayForward();
            }
        }

        //Sets up the focs to the right tabs
        private void InitializeTabbingController()
        {
            //Populate the tabbing list
            foreach (Transform child in PrimaryLanguage.transform.GetChild(0))
            {
                // The bool cast uses Unity's object existence test, so only children carrying a
                // LanguageButtonController join the tab list.
                if ((bool)child.GetComponent<LanguageButtonController>())
                {
                    _TabList.Add(child.gameObject);
                }
            }

            foreach (Transform child in SecondaryLanguage.transform.GetChild(0))
            {
                if ((bool)child.GetComponent<LanguageButtonController>())
                {
                    _TabList.Add(child.gameObject);
                }
            }

            _TabList.Add(ContinueButton.gameObject);

            // With no language buttons found, index 0 is the continue button, so the list is never
            // empty here.
            UICamera.selectedObject = _TabList[0];

            _LanguagesActive = true;

        }

        public void ShowValidationMenu()
        {
            MenuController.Instance.OpenPopUpMenu(MenuController.YesNoMenu);
            MenuController.YesNoMenuController.InitUsernameVerificationMenu(UsernameInput.value, this);
            // Typing is disabled while the prompt is up; CloseVerificationBox re-enables it.
            this.UsernameInput.enabled = false;
        }

        public void ShowErrorMessage()
        {
            UsernameInput.value = string.Empty;
            UICamera.selectedObject = UsernameInput.gameObject;

            // The label is shown after the text is cleared, so if clearing raises the change event
            // that runs ClearErrorMessage, the message still ends up visible.
            ErrorLabel.gameObject.SetActive(true);
        }

        /// <summary>
        /// Wired to every change of the input in Start, so any edit hides the error.
        /// </summary>
        public void ClearErrorMessage()
        {
            ErrorLabel.gameObject.SetActive(false);
        }

        public void ValidateUsername()
        {
            //If the player presses enter or clicks continue the name is validated
            if (UsernameInput.value != string.Empty)
            {
                // Empty input is ignored, so neither Enter nor the button queries the database
                // without a name.
                DatabaseController.Instance.CheckNewPlayerNameIsUnique(UsernameInput.value);
            }
        }

        public void StoreUsernameAndContinue()
        {
            // All click listeners are removed first so the button stops running ValidateUsername;
            // from here on it calls StoreInfo.
            ContinueButton.GetComponent<UIEventTrigger>().DestroyAllEvents();
            ContinueButton.GetComponent<UIEventTrigger>().Add("onClick", this, "StoreInfo");

            foreach (UITweener tween in UsernameInput.GetComponents<UITweener>())
            {
                tween.PlayReverse();
            }

            foreach (UITweener tween in UsernameTitleLabel.GetComponents<UITweener>())
            {
                tween.PlayReverse();
            }

            UsernameInputTweens.gameObject.SetActive(false);
            // Only the GameObject is hidden; UsernameInput.value is still read later by StoreInfo.
            UsernameInput.gameObject.SetActive(false);
            

            if(!_LanguagesActive)
            {
                // Without language selection set up there is nothing more to choose, so the name
                // is stored now.
                StoreInfo();
            }

        }

        //Reactivate the username input box if the player clicked no
        public void CloseVerificationBox()
        {
            this.UsernameInput.enabled = true;
            UsernameInput.isSelected = true;
        }

        //Stores the username in the database and moves to the next scene
        public void StoreInfo()
        {
            // Both the database column and the in-memory player record get the name; the history
            // entry records the move from this step to password selection.
            DatabaseController.Instance.UpdateNewPlayerColumn("PlayerId", UsernameInput.value);
            IOController.Player.Id = UsernameInput.value;
            IOController.Player.AddEventToHistory(Enumerations.EventType.UsernameLanguageSelect, Enumerations.EventType.PasswordSelect);

            StartCoroutine(LoadNextScene());
        }

        private IEnumerator LoadNextScene()
        {
            // Waiting until no database queries are running lets the PlayerId update finish before
            // the scene changes.
            yield return new WaitUntil(() => DatabaseController.Instance.QueriesRunning == 0);

            Camera.main.GetComponent<SceneController>().SwitchSceneName("PasswordSelect");
        }

    }
}
