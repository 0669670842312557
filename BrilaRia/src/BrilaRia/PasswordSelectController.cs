/*
 * Lets the player choose a password by typing it twice. Every frame, Update enables and tints the
 * continue button depending on whether both inputs match and are non-empty; Enter or a click calls
 * SetPassword. SetPassword stores the password locally or in the database depending on
 * IOController.Online, records a storyline event, and then LoadNextScene waits for database
 * queries to finish before loading the mini-game.
 */
using System.Collections;

using UnityEngine;

namespace BrilaRia
{
	public class PasswordSelectController : MonoBehaviour 
	{
		// UI Elements
		public GameObject InputField;
        public GameObject VerificationInput;
		public GameObject ContinueButton;
        public UILabel HeadingLabel;

        /// <summary>
        /// True once the button has been tinted white, so it is repainted white only once per
        /// change from mismatched to matched; gray is repainted every frame.
        /// </summary>
        private bool _ColorsOn;

		private void Start () 
		{
            // Puts keyboard focus on the first input when the screen opens.
            UICamera.selectedObject = InputField.gameObject;
            ContinueButton.GetComponent<UIEventTrigger>().Add("onClick", this, "SetPassword"); 
        }
		
		private void Update () 
		{
            // Setting the password
            var password = InputField.GetComponent<UIInput>().value;

            // Testing to see if the passwords match.
            if ((password == VerificationInput.GetComponent<UIInput>().value) && !string.IsNullOrEmpty(password))
            {
                // Enabling the button's script components.
                foreach (var widget in ContinueButton.GetComponentsInChildren<UIButton>())
                {
                    widget.GetComponent<UIButton>().enabled = true;
                }

                ContinueButton.GetComponent<UIButtonOffset>().enabled = true;

                if (!_ColorsOn)
                {
                    foreach (var widget in ContinueButton.GetComponentsInChildren<UIWidget>())
                    {
                        widget.GetComponent<UIWidget>().color = Color.white;
                    }

                    _ColorsOn = true;
                }
            }
            else
            {
                // Disabling the button's script components.
                foreach (var widget in ContinueButton.GetComponentsInChildren<UIButton>())
                {
                    widget.GetComponent<UIButton>().enabled = false;
                }

                ContinueButton.GetComponent<UIButtonOffset>().enabled = false;

                foreach (var widget in ContinueButton.GetComponentsInChildren<UIWidget>())
                {
                    widget.GetComponent<UIWidget>().color = Color.gray;
                }

                _ColorsOn = false;
            }

            // Enter calls SetPassword directly, whatever the button's enabled state, which is why
            // SetPassword repeats the match check.
            if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
            {
                SetPassword();
            }
		}

        public void SetPassword()
        {
            // Setting the password
            var password = InputField.GetComponent<UIInput>().value;

            // Checking to verify that the two INPUT fields match
            if (password == VerificationInput.GetComponent<UIInput>().value &&
                !string.IsNullOrEmpty(password))
            {
                if (!IOController.Online)
                {
                    IOController.SetPlayerPasswordLocal(password);
                }
                else
                {
                    // Online, the password goes through UtilityMethods.WeakEncryption before it is
                    // written to the Password column.
                    DatabaseController.Instance.UpdateNewPlayerColumn("Password", UtilityMethods.WeakEncryption(password));
                }
                SetPositionInStoryline();
                StartCoroutine(LoadNextScene());
            }
        }

        /// <summary>
        /// Records PasswordSelect with a second event chosen from the history. If the history has
        /// RnDMenuExplanation or FillContract, the second event is None. If it has only
        /// NavigationWalkThrough, it is RnDMenuExplanation; otherwise it is NavigationWalkThrough.
        /// </summary>
        public void SetPositionInStoryline()
        {
            if (IOController.Player.PreviousEvents.Contains(Enumerations.EventType.RnDMenuExplanation))
            {
                IOController.Player.AddEventToHistory(Enumerations.EventType.PasswordSelect, Enumerations.EventType.None);
            }
            else if (IOController.Player.PreviousEvents.Contains(Enumerations.EventType.FillContract))
            {
                IOController.Player.AddEventToHistory(Enumerations.EventType.PasswordSelect, Enumerations.EventType.None);
            }
            else if (IOController.Player.PreviousEvents.Contains(Enumerations.EventType.NavigationWalkThrough))
            {
                IOController.Player.AddEventToHistory(Enumerations.EventType.PasswordSelect, Enumerations.EventType.RnDMenuExplanation);
            }
            else
            {
                IOController.Player.AddEventToHistory(Enumerations.EventType.PasswordSelect, Enumerations.EventType.NavigationWalkThrough);
            }
        }

        IEnumerator LoadNextScene()
        {
            // The mini-game loads only after DatabaseController reports no running queries.
            yield return new WaitUntil(() => DatabaseController.Instance.QueriesRunning == 0);

            Camera.main.GetComponent<SceneController>().LoadMiniGame();
        }
	}
}
