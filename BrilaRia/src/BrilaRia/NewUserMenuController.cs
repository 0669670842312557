/*
 * Runs a two-step new-account dialog. In the Email state the player types an address twice. When
 * both entries match and pass UtilityMethods.IsEmail, the trimmed address is kept and the state
 * moves to Pin. There the player must retype a random four-digit code shown on a label. A correct
 * code creates the player through IOController under a time-based tag and closes the dialog. Close
 * resets the state to Email and draws a new code. The Accept button and the Return key both go
 * through Work.
 */
using UnityEngine;

namespace BrilaRia
{
    public class NewUserMenuController : MonoBehaviour
    {
        public UIInput EmailInput;
        public UIInput ConfirmEmailInput;
        public GameObject EmailUI;
        public UIInput CodeInput;
        public UILabel CodeLabel;
        public GameObject CodeUI;
        public UIEventTrigger AcceptButton;
        public UIEventTrigger CancelButton;

        private string _Code;
        private State _CurrentState;
        private string _Email;

        private char[] _BasicAlphaNum = new char[]{'a','b','c','d','e','f','g','h','i','j','k','l','m','n',
            'o','p','q','r','s','t','u','v','w','x','y','z','1','2','3','4','5','6','7','8','9','0'};
        private char[] _BasicNum = new char[] { '0','1','2','3','4','5','6','7','8','9' };
        public enum State
        {
            Email = 0,
            Pin = 2
        }

        public string Code
        {
            get
            {
                return _Code;
            }
        }

        /// <summary>
        /// Appends length characters, each picked with Random.Range(int, int), whose upper bound is
        /// exclusive, so every index of set can be drawn. Length 4 over _BasicNum gives a code such
        /// as "0472". It also clears CodeInput, so a new code never shows an old entry.
        /// </summary>
        private string GenerateRandomString( int length, char[] set)
        {
            CodeInput.value = string.Empty;
            var lBuilder = new System.Text.StringBuilder();

            for (int i = 0; i < length; i++)
            {
                lBuilder.Append(set[Random.Range(0, set.Length)]);
            }
            return lBuilder.ToString();
        }

        void Start()
        {
            _Code = GenerateRandomString(4, _BasicNum);

            CancelButton.Add("onClick", this, "Close", null);
            AcceptButton.Add("onClick", this, "Work", null);
        }

        void OnEnable()
        {
            // Clears the email fields on every enable but leaves the current state unchanged.
            EmailInput.value = string.Empty;
            ConfirmEmailInput.value = string.Empty;
            UpdateLabels();
        }

        void UpdateLabels()
        {
            switch (_CurrentState)
            {
                case State.Email:
                    CodeUI.SetActive(false);
                    EmailUI.SetActive(true);

                    // Gives keyboard focus to the field the player must fill next.
                    UICamera.selectedObject = EmailInput.gameObject;
                    break;
                case State.Pin:
                    CodeUI.SetActive(true);
                    EmailUI.SetActive(false);

                    CodeLabel.text = string.Format("Please type '{0}' below", Code);

                    UICamera.selectedObject = CodeInput.gameObject;
                    break;
                default:

                    Debug.LogError("Invalid state in NewUserMenuController!");
                    break;
            }
        }

        void Work()
        {
            switch (_CurrentState)
            {
                case State.Email:
                    DoEmail();
                    break;
                case State.Pin:
                    DoPin();
                    break;
                default:
                    break;
            }
        }

        void DoEmail()
        {
            if (EmailInput.value.Equals(ConfirmEmailInput.value))
            {
                if (!UtilityMethods.IsEmail(EmailInput.value.Trim()))
                {
                    ModalAlertMenuController.ShowAlert("Email address is not valid", "Close");
                    return;
                }

                if (EmailInput.value.Trim().Equals(string.Empty))
                {
                    return;
                }

                // Restores the near-white label colour in case an earlier mismatch had turned the
                // labels red.
                EmailInput.label.color = new Color(1f, 1f, 1f, 0.9606f);
                ConfirmEmailInput.label.color = new Color(1f, 1f, 1f, 0.9606f);

                _Email = EmailInput.value.Trim();

                _CurrentState = State.Pin;

                EmailInput.value = string.Empty;
                ConfirmEmailInput.value = string.Empty;

                UpdateLabels();
            }

            else
            {
                EmailInput.label.color = Color.red;
                ConfirmEmailInput.label.color = Color.red;
            }
        }

        void DoPin()
        {
            if (CodeInput.value.Trim().Equals(Code))
            {
                // The tag is made of month, day, two-digit year, hour, minute, second and
                // hundredths, so players created within the same hundredth of a second get the
                // same tag.
                string lPlayerTag = "Player" + System.DateTime.Now.ToString("MMddyyHHmmssff");

                IOController.CreatePlayer(lPlayerTag, _Email, MenuController.LoginMenuController.LoginWarning);

                UpdateLabels();
                Close();
            }

            else
            {
                EmailInput.label.color = Color.red;
                ConfirmEmailInput.label.color = Color.red;
            }
        }

        void Close()
        {
            _CurrentState = State.Email;
            _Code = GenerateRandomString(4, _BasicNum);
            UpdateLabels();

            MenuController.Instance.CloseMenu(gameObject);
        }

        void Update()
        {
            // Return is handled only while this dialog is the current menu. It closes the dialog
            // when the cancel button is selected, and otherwise advances the current step through
            // Work.
            if (MenuController.CurrentMenu != this.gameObject) return;

            if (Input.GetKeyDown(KeyCode.Return))
            {
                if (UICamera.selectedObject == CancelButton.gameObject)
                {
                    Close();
                }

                else
                {
                    Work();
                }
            }
        }
    }
}
