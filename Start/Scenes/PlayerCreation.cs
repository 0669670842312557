// CreateUsername and PasswordSelect: the new player's name and languages, then password.
using UnityEngine;

namespace BrilaRia.Start
{
    public static partial class Scenes
    {
        [Scene("CreateUsername")]
        public static void CreateUsername()
        {
            MainCamera(new Vector3(0f, 0f, -10f));
            DatabaseController database = Database();
            Transform menus = Menus().transform;
            // ui is the parent of the menus object, so everything the username screen builds below
            // becomes a sibling of the menus rather than a child of them.
            Transform ui = menus.parent;

            // DatabaseController.CheckNewPlayerNameIsUnique finds it with GetComponentInChildren.
            UsernameSelectController select = Make<UsernameSelectController>("UsernameSelect", database.transform);
            // Each controller field is filled here from the object built for it, so a renamed or
            // missing object leaves the field as this scene sets it and nothing else.
            select.UsernameTitleLabel = Label("UsernameTitleLabel", ui);
            select.UsernameInputTweens = Make("UsernameInputTweens", ui).transform;
            select.UsernameInput = TextInput("UsernameInput", ui);
            select.UsernameInput.gameObject.AddComponent<UISprite>();
            select.ErrorLabel = Label("ErrorLabel", ui, "That username is already taken").gameObject;
            // The error label is created with its message already set, then deactivated, so it
            // stays hidden until something activates it.
            select.ErrorLabel.SetActive(false);

            select.LanguageSection = Make("LanguageSection", ui).transform;
            // Both choices get English and Spanish buttons; they differ only in the language their
            // label shows at the start (English for the primary choice, Spanish for the secondary
            // one).
            select.PrimaryLanguage = PlayerCreationLanguages("PrimaryLanguageLabel", select.LanguageSection, "English");
            select.SecondaryLanguage = PlayerCreationLanguages("SecondaryLanguageLabel", select.LanguageSection, "Spanish");

            select.ContinueButton = PlayerCreationContinueButton(ui).transform;
            // Find searches only the button's direct children by name, so this depends on
            // PlayerCreationContinueButton naming its label exactly "ContinueButtonLabel" and
            // placing it directly under the button.
            select.ContinueButtonLabel = select.ContinueButton.Find("ContinueButtonLabel");

            YesNoMenu(menus);
        }

        [Scene("PasswordSelect")]
        public static void PasswordSelect()
        {
            MainCamera(new Vector3(0f, 0f, -10f));
            Database();
            // This scene builds its own UI root with an orthographic camera that carries UICamera,
            // instead of using the menus object that CreateUsername builds.
            GameObject root = Make("UI Root");
            root.AddComponent<UIRoot>();
            Camera camera = Make<Camera>("Camera", root.transform);
            camera.orthographic = true;
            camera.gameObject.AddComponent<UICamera>();

            PasswordSelectController select = Make<PasswordSelectController>("PasswordSelect", root.transform);
            UIInput input = TextInput("PasswordInput", select.transform);
            input.label.text = "Password";
            // The controller is given the GameObjects of the two inputs, not their UIInput
            // components.
            select.InputField = input.gameObject;
            UIInput verification = TextInput("VerificationInput", select.transform);
            verification.label.text = "Repeat password";
            select.VerificationInput = verification.gameObject;
            // Unlike CreateUsername, this scene stores no reference to the button's label.
            select.ContinueButton = PlayerCreationContinueButton(select.transform);
        }

        /// <summary>A language choice: its label showing the current language, the language buttons under it.</summary>
        private static GameObject PlayerCreationLanguages(string name, Transform section, string current)
        {
            GameObject choice = Make(name, section);
            UILabel label = Label("CurrentLanguageLabel", choice.transform, current);
            foreach (string language in new[] { "English", "Spanish" })
            {
                // The buttons are parented to the label, not to the choice object, and are named
                // after their language, for example "SpanishButton".
                UIEventTrigger button = Trigger(language + "Button", label.transform);
                button.gameObject.AddComponent<UISprite>();
                TweenScale grow = button.gameObject.AddComponent<TweenScale>();
                grow.to = new Vector3(1.2f, 1.2f, 1f);
                // The scale tween targets 1.2 on x and y with z left at 1, and is disabled so it
                // stays idle until something enables it.
                grow.enabled = false;
                button.gameObject.AddComponent<LanguageButtonController>();
            }
            return choice;
        }

        /// <summary>The continue button the scripts grey out and light up, with its label.</summary>
        private static GameObject PlayerCreationContinueButton(Transform parent)
        {
            UIEventTrigger button = Trigger("ContinueButton", parent);
            button.gameObject.AddComponent<UISprite>();
            button.gameObject.AddComponent<UIButton>();
            button.gameObject.AddComponent<UIButtonOffset>();
            Label("ContinueButtonLabel", button.transform, "Continue");
            return button.gameObject;
        }
    }
}
