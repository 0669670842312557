// LoginScreen and LoadingScreen.
using UnityEngine;

namespace BrilaRia.Start
{
    public static partial class Scenes
    {
        [Scene("LoginScreen")]
        public static void LoginScreen()
        {
            // The camera, the database and the video player come first, and the menus are added
            // under the Menus root.
            MainCamera(new Vector3(0f, 0f, -10f));
            Database();
            VideoPlayer();
            Transform menus = Menus().transform;

            GameObject loginMenu = Make("LoginMenu", menus);
            // The login menu gets its own collider and audio source.
            loginMenu.AddComponent<BoxCollider>();
            loginMenu.AddComponent<AudioSource>();
            LoginMenuController login = loginMenu.AddComponent<LoginMenuController>();
            Transform t = loginMenu.transform;
            login.Background = Make<UISprite>("Background", t);
            login.Title = Make<UISprite>("Title", t);
            login.SpaceFoundation = Label("SpaceFoundation", t);
            login.UserName = TextInput("UserName", t).gameObject;
            // The name and password inputs, like the checkbox, each carry a UIEventTrigger.
            login.UserName.AddComponent<UIEventTrigger>();
            login.Password = TextInput("Password", t).gameObject;
            login.Password.AddComponent<UIEventTrigger>();
            login.SaveCheckbox = Make<UIToggle>("SaveCheckbox", t).gameObject;
            login.SaveCheckbox.AddComponent<UIEventTrigger>();
            login.SaveCheckbox.AddComponent<BoxCollider>();
            login.NewUser = Trigger("NewUser", t);
            login.ForgotPassword = Trigger("ForgotPassword", t);
            login.LoginButton = Trigger("LoginButton", t);
            login.LoginButton.gameObject.AddComponent<UIButton>();
            // The hover animation is the login button's own sprite, not a separate object.
            login.LoginHoverAnimation = login.LoginButton.gameObject.AddComponent<UISprite>();
            login.LoginClickAnimator = Make<Animator>("LoginClickAnimation", t);
            // The click animator and the login warning start disabled. The offline warning alone
            // is given its text, "You are offline".
            login.LoginClickAnimator.enabled = false;
            login.LoginWarning = Label("LoginWarning", t);
            login.LoginWarning.enabled = false;
            login.OfflineWarning = Label("OfflineWarning", t, "You are offline");
            login.VersionLabel = Label("VersionLabel", t);
            login.HighscoresPanel = Make<UIPanel>("HighscoresPanel", t);
            login.HighscoresNames = Label("HighscoresNames", login.HighscoresPanel.transform);
            login.HighscoresScores = Label("HighscoresScores", login.HighscoresPanel.transform);
            login.ExitButton = Trigger("ExitButton", t);

            NewUserMenuController newUser = Menu("NewUserMenu", menus, typeof(NewUserMenuController)).GetComponent<NewUserMenuController>();
            // The email fields and the code fields are kept in separate child groups, EmailUI and
            // CodeUI.
            newUser.EmailUI = Make("EmailUI", newUser.transform);
            newUser.EmailInput = TextInput("EmailInput", newUser.EmailUI.transform);
            newUser.ConfirmEmailInput = TextInput("ConfirmEmailInput", newUser.EmailUI.transform);
            newUser.CodeUI = Make("CodeUI", newUser.transform);
            newUser.CodeLabel = Label("CodeLabel", newUser.CodeUI.transform);
            newUser.CodeInput = TextInput("CodeInput", newUser.CodeUI.transform);
            newUser.AcceptButton = Trigger("AcceptButton", newUser.transform);
            newUser.CancelButton = Trigger("CancelButton", newUser.transform);

            PasswordResetMenuController reset = Menu("PasswordResetMenu", menus, typeof(PasswordResetMenuController)).GetComponent<PasswordResetMenuController>();
            reset.EmailInput = TextInput("EmailInput", reset.transform);
            // The reset menu's email input also gets a sprite.
            reset.EmailInput.gameObject.AddComponent<UISprite>();
            reset.AcceptButton = Trigger("AcceptButton", reset.transform);
            reset.CancelButton = Trigger("CancelButton", reset.transform);

            // The alert is built last, and its return value is not used here.
            ModalAlert(menus);
        }

        /// <summary>The alert pop-up ModalAlertMenuController.ShowAlert opens.</summary>
        public static ModalAlertMenuController ModalAlert(Transform menus)
        {
            ModalAlertMenuController alert = Make<ModalAlertMenuController>("ModalAlertMenu", menus);
            alert.ContentLabel = Label("ContentLabel", alert.transform);
            alert.CloseButton = Make<UIButton>("CloseButton", alert.transform);
            // The close button gets a collider for clicks and a child label.
            alert.CloseButton.gameObject.AddComponent<BoxCollider>();
            Label("Label", alert.CloseButton.transform);
            return alert;
        }

        [Scene("LoadingScreen")]
        public static void LoadingScreen()
        {
            MainCamera(new Vector3(0f, 0f, -10f));
            // LoadingScreen sets up no database; it has only the camera, a Yes/No menu and the
            // loading menu.
            Transform menus = Menus().transform;
            YesNoMenu(menus);
            LoadingMenuController loading = Make<LoadingMenuController>("LoadingMenu", menus);
            UISprite fill = Make<UISprite>("LoadingBarFill", loading.transform);
            // The bar starts empty. Both private fields are filled through Set by their member
            // names.
            fill.fillAmount = 0f;
            Set(loading, "_LoadingBarFill", fill);
            Set(loading, "_LoadingBarText", Label("LoadingBarText", loading.transform));
        }
    }
}
