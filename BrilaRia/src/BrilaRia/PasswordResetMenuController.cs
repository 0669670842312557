/*
 * Asks for an email address. If UtilityMethods.IsEmail accepts the trimmed text, it requests a
 * password reset through DatabaseController and closes the menu. Otherwise it shows a modal alert
 * and blinks the input's sprite red. Cancel closes the menu through MenuController.
 */
using System.Collections;
using UnityEngine;


namespace BrilaRia
{
    /// <summary>
    /// Password reset menu controller to handle dialogs pertaining to turning off the 
    /// password reset screen and requesting a password reset for an email address.
    /// </summary>
    public class PasswordResetMenuController : MonoBehaviour
    {
        public UIEventTrigger AcceptButton;
        public UIEventTrigger CancelButton;
        public UIInput EmailInput;

        /// <summary>
        /// Reference to coroutine for sending email
        /// </summary>
        private IEnumerator _SendEmail;

        /// <summary>
        /// Flashes the colour twice: colour, original, colour, original, with steps 0.25 seconds
        /// apart, about 0.75 seconds in all. It ends on the colour captured when it started.
        /// </summary>
        private IEnumerator EmailBlink(Color color)
        {
            UISprite lSprite = EmailInput.GetComponent<UISprite>();

            Color lStartColor = lSprite.color;

            lSprite.color = color;

            yield return new WaitForSeconds(0.25f);

            lSprite.color = lStartColor;

            yield return new WaitForSeconds(0.25f);

            lSprite.color = color;

            yield return new WaitForSeconds(0.25f);

            lSprite.color = lStartColor;
        }

        void Start()
        {
            AcceptButton.Add("onClick", this, "PasswordReset", null);
            CancelButton.Add("onClick", MenuController.Instance, "CloseMenu", MenuController.PasswordResetMenu);
        }

        public void PasswordReset()
        {
            // The same trimmed text is both validated and sent.
            if (UtilityMethods.IsEmail(EmailInput.value.Trim()))
            {
                DatabaseController.Instance.ResetPlayerPassword(EmailInput.value.Trim(), MenuController.LoginMenuController.LoginWarning);
                MenuController.Instance.CloseMenu(MenuController.PasswordResetMenu);
            }

            else
            {
                ModalAlertMenuController.ShowAlert("Email address is not valid", "Close");
                StartCoroutine(EmailBlink(Color.red));
            }
        }
    }
}
