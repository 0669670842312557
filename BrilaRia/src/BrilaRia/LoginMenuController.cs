// Used: To manage login menu

using UnityEngine;
using System.Collections;
using UnityEngine.Video;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;

namespace BrilaRia {
public class LoginMenuController : MonoBehaviour
{
    // BrilaRia Phase 1 Game Versions
    public const bool SPACEBALL_GAME = true;
    /// <summary>
    /// With SPACEBALL_GAME above, these const flags mark which game this build is for. Because they
    /// are constants, any branch that tests them is fixed at compile time.
    /// </summary>
    public const bool FALCON_LANDING_GAME = false;
    public const bool BILL_NYE_GAME = false;
    // BrilaRia version
    public const string VERSION = "0.8.9";
    // Expiration date
    public const string EXPIRATIONDATE = "06/30/2018";

    /// <summary>
    /// ForcedOffline is static, so it keeps its value across scene loads. Awake shows
    /// OfflineMessage when it is set, and Start uses it to skip the intro movie. Start then clears
    /// it, so it affects only one appearance of this menu.
    /// </summary>
    public static bool ForcedOffline = false;
    public static string OfflineMessage = string.Empty;

    /// <summary>
    /// GameIsLoading is set true when a login starts. Update ignores input while it is true, and
    /// LoadGame's online branch waits until it is false again. This class only ever sets it to
    /// true.
    /// </summary>
    public static bool GameIsLoading;

    // Login Parts
    public UISprite Background, Title;
    public UILabel SpaceFoundation;
    public GameObject UserName, Password, SaveCheckbox;
    public UIEventTrigger NewUser, ForgotPassword;
    public UIEventTrigger LoginButton;
    public UISprite LoginHoverAnimation;
    public Animator LoginClickAnimator;
    public UILabel LoginWarning, OfflineWarning;
    public UILabel VersionLabel;
    private static AudioSource _Music;

    // High Scores
    public bool PlayIntroVideoAndHighScores = true;
    /// <summary>
    /// _HighScoresShowing is set by DisplayHighScore and never cleared in this class. Once the high
    /// scores begin, Update keeps returning early.
    /// </summary>
    private bool _HighScoresShowing = false;
    public UIPanel HighscoresPanel;
    public UILabel HighscoresNames, HighscoresScores;

    //exit
    public UIEventTrigger ExitButton;

    /// <summary>
    /// ShowHighScores is polled by Update. The coroutine that Update starts clears the flag before
    /// its first yield, so each time the flag is set, exactly one coroutine starts.
    /// </summary>
    [HideInInspector] public bool ShowHighScores;

    // Login Attempts
    private int _FailedLoginAttempts = 0;
    /// <summary>
    /// Used by FailedLoginAttempt. Because the counter is post-incremented, the lockout happens on
    /// the eleventh failure, not the tenth.
    /// </summary>
    private const int _MaxFailedLoginAttempts = 10;


#region MonoBehaviour Methods
    // Initialize the variables
    void Awake()
    {
        IOController.JustLoggedIn = true;

        // TrimEnd strips trailing '0' and '.' characters, so "0.8.9" shows as "Version 0.8.9",
        // while a value such as "1.0.0" would show as "Version 1".
        VersionLabel.text = "Version " + VERSION.TrimEnd(new char[] { '0', '.' });

        // Shows the reason for a forced offline start before Start resets the flag.
        if (ForcedOffline) {
            LoginWarning.text = OfflineMessage;
            LoginWarning.enabled = true;
        }
    }


    // Use this for initialization
    private void Start()
    {
        DatabaseController.Instance.TrackIpAndSetOnlineStatus();

        // Add triggers
        LoginButton.Add("onClick", this, "PerformAuthentication");
        LoginButton.Add("onHoverOver", this, "AnimateIcon");
        LoginButton.Add("onHoverOut", this, "StaticIcon");
        LoginButton.Add("onSelect", this, "AnimateIcon");
        LoginButton.Add("onDeselect", this, "StaticIcon");
        // Handlers are given as method-name strings that match public methods on the target
        // object. NewUser and ForgotPassword open their menus through the MenuController
        // singleton.
        NewUser.Add("onClick", MenuController.Instance, "OpenMenu", MenuController.NewUserMenu);
        ForgotPassword.Add("onClick", MenuController.Instance, "OpenMenu", MenuController.PasswordResetMenu);
        UserName.GetComponent<UIEventTrigger>().Add("onHoverOver", this, "PlayHoverOverSound");
        Password.GetComponent<UIEventTrigger>().Add("onHoverOver", this, "PlayHoverOverSound");
        SaveCheckbox.GetComponent<UIEventTrigger>().Add("onHoverOver", this, "PlayHoverOverSound");
        ExitButton.Add("onClick", this, "ExitGame");

        //Play intro video and wait to show high scores if high scores are toggled on
        PlayIntroVideoAndHighScores = true;
        // The movie plays only when the player is not forced offline. Otherwise background music
        // starts right away and this object's BoxCollider is turned off.
        if (PlayIntroVideoAndHighScores && !ForcedOffline)
            Camera.main.GetComponent<SceneController>().PlayMovieUMP();
        else
        {
            MusicManager.PlayMusic(Camera.main.GetComponent<SceneController>().BackgroundMusic, true);
            GetComponent<BoxCollider>().enabled = false;
        }

        // Check if save UserName and Password was cliked
        if (PlayerPrefs.GetString("SaveLogin") == "true")
        {
            // This restores the values that LoadGame wrote to PlayerPrefs the last time the save
            // box was ticked.
            UserName.GetComponent<UIInput>().value = PlayerPrefs.GetString("UserName");
            Password.GetComponent<UIInput>().value = PlayerPrefs.GetString("Password");
            SaveCheckbox.GetComponent<UIToggle>().value = true;
        }

        // Make sure the UICamera has nothing selected
        UICamera.selectedObject = null;

        // Clearing the flag here means a later return to this scene starts online unless someone
        // sets it again.
        ForcedOffline = false;
    }

    // Update is called once per frame
    private void Update()
    {
        //Show Highscore
        if (ShowHighScores)
        {
            // The intro path shows high scores before loading. The other path goes straight to the
            // click animation and the load.
            if (PlayIntroVideoAndHighScores)
                StartCoroutine(DisplayHighScore());
            else
                StartCoroutine(SkipHighScores());
        }

        //display warnings
        if (GameIsLoading || _HighScoresShowing || LoginClickAnimator.enabled)
            return;

        // This point is reached only when no load, high-score display or click animation is
        // running. The offline warning and the NewUser and ForgotPassword links follow
        // IOController.Online every frame.
        OfflineWarning.gameObject.SetActive(!IOController.Online);
        NewUser.gameObject.SetActive(IOController.Online);
        ForgotPassword.gameObject.SetActive(IOController.Online);

        // Do nothing if nothing is selected
        if (UICamera.selectedObject == null) {
            // Start clears the UI selection, so keyboard shortcuts do nothing until the player
            // selects a field or button.
            return;
        }

        // If enter is pressed while the UserName or password are selected
        if ((Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter)) && (UICamera.selectedObject == Password || UICamera.selectedObject == UserName)) {
            PerformAuthentication();
        }

        // If enter or space is pressed while save UserName button is selected
        if ((Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.KeypadEnter)) && UICamera.selectedObject == SaveCheckbox) {
            // Space or keypad Enter toggles the box, but the main Return key does not.
            SaveCheckbox.GetComponent<UIToggle>().value = !SaveCheckbox.GetComponent<UIToggle>().value;
        }

        // If enter, or space is pressed while login button is selected
        if ((Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Return)) && UICamera.selectedObject == LoginHoverAnimation.gameObject) {
            PerformAuthentication();
        }
    }
#endregion

    public void PlayHoverOverSound()
    {
        GetComponent<AudioSource>().Play();
    }

    /// <summary>
    /// AnimateIcon and StaticIcon swap between the hover sprite and the click animator's object.
    /// Only one of the two is visible at a time.
    /// </summary>
    public void AnimateIcon()
    {
        LoginClickAnimator.gameObject.SetActive(false);
        LoginHoverAnimation.enabled = true;
    }

    public void StaticIcon()
    {
        //for the app controll animation
        LoginClickAnimator.gameObject.SetActive(true);
        LoginHoverAnimation.enabled = false;
    }
#region Log In Methods
    // Authenticate that the user is real
    public void PerformAuthentication()
    {
        string userName = UserName.GetComponent<UIInput>().value;
        string password = Password.GetComponent<UIInput>().value;

        // Scramble Username and password if hacked
        if (userName.Contains(";") || password.Contains(";"))
        {
            // If either field contains a semicolon, both fields are blanked, so validation
            // receives empty strings.
            userName = "";
            password = "";
        }

        // Check if Online
        if (IOController.Online)
        {
            // On the online path, the validation result goes into LoginWarning. No load coroutine
            // is started here, unlike on the offline path.
            GameIsLoading = true;
            DatabaseController.Instance.ValidatePlayer(userName, password, LoginWarning);
            StaticIcon();
        }
        else
        {
            //check if this version has expired
            if (DateTime.Now > Convert.ToDateTime(EXPIRATIONDATE))
            {
                // Offline logins stop once the clock passes EXPIRATIONDATE. This return happens
                // before any failed attempt is counted.
                LoginWarning.enabled = true;
                LoginWarning.text = "Your copy of BrilaRia has expired.\nPlease contact support@vendor.example";
                return;
            }

            // A successful local load goes straight to SkipHighScores. A failure shows a warning
            // and counts toward the lockout.
            if (IOController.LoadPlayerLocal(userName, password))
            {
                GameIsLoading = true;
                //Skip Credits and load next scene
                StartCoroutine(SkipHighScores());
            }
            else
            {
                LoginWarning.enabled = true;
                LoginWarning.text = "Incorrect username or password";
                FailedLoginAttempt();
            }
        }
    }
#endregion

    /*
     * FailedLoginAttempt() increments the amount of failed log ins and disables the login button after the max is reached
     */
    public void FailedLoginAttempt()
    {
        // Compares the old count, then increments it. Calls with counts 0 through 9 pass; on the
        // eleventh call the old value is 10, so the login button is disabled.
        if (_FailedLoginAttempts++ >= _MaxFailedLoginAttempts)
        {
            if (LoginButton.GetComponent<UIButton>())
                LoginButton.GetComponent<UIButton>().enabled = false;
            if (LoginButton.GetComponent<Collider>())
                LoginButton.GetComponent<Collider>().enabled = false;
            LoginButton.enabled = false;
            // The caller has already enabled LoginWarning, so this text replaces the "Incorrect
            // username or password" message.
            LoginWarning.text = "Too many failed login attempts. Please restart the application";
        }
    }

#region Events
    /// <summary>
    /// Runs once a login is committed. It removes the hover sounds, hides the form and links, and
    /// strips the login button's events so it cannot fire again. Enabling LoginClickAnimator also
    /// makes Update return early from then on.
    /// </summary>
    public void PlayLoginButtonClickAnimation()
    {
        UserName.GetComponent<UIEventTrigger>().Remove("onHoverOver", "PlayHoverOverSound");
        Password.GetComponent<UIEventTrigger>().Remove("onHoverOver", "PlayHoverOverSound");
        SaveCheckbox.GetComponent<UIEventTrigger>().Remove("onHoverOver", "PlayHoverOverSound");

        UserName.SetActive(false);
        Password.SetActive(false);
        SaveCheckbox.SetActive(false);
        NewUser.gameObject.SetActive(false);
        ForgotPassword.gameObject.SetActive(false);
        LoginWarning.gameObject.SetActive(false);
        OfflineWarning.gameObject.SetActive(false);

        // After this, the Update key paths are the only thing that could call
        // PerformAuthentication, and they are already blocked by the animator check.
        LoginButton.DestroyAllEvents();

        LoginHoverAnimation.GetComponent<UISprite>().enabled = false;
        LoginClickAnimator.gameObject.SetActive(true);
        LoginClickAnimator.enabled = true;
    }

    public void ExitGame() {
        Application.Quit();
    }
#endregion

#region High Scores
    /// <summary>
    /// The 2.5 second wait lets the click animation play before LoadGame runs. It uses scaled time,
    /// so a timeScale of zero would stall it.
    /// </summary>
    private IEnumerator SkipHighScores() {
        ShowHighScores = false;
        PlayLoginButtonClickAnimation();

        //Wait for animation
        yield return new WaitForSeconds(2.5f);

        //Begin fade and load game
        StartCoroutine(LoadGame());
    }

    private IEnumerator DisplayHighScore()
    {
        // Setting _HighScoresShowing first keeps Update from handling input during the six and a
        // half seconds this coroutine runs.
        _HighScoresShowing = true;
        ShowHighScores = false;
        PlayLoginButtonClickAnimation();

        //Wait for animation
        yield return new WaitForSeconds(2.5f);

        //Turn off last animation and start music to end video
        LoginClickAnimator.gameObject.SetActive(false);
        GetComponent<AudioSource>().Stop();
        // Raises the panel's depth by two each time this runs, so it draws above its neighbours.
        HighscoresPanel.depth += 2;

        //Display High Scores
        HighscoresScores.text = String.Empty;
        HighscoresNames.text = String.Empty;
        // Both labels are emptied first, so old entries do not show if the score request fills
        // them late. The scores stay on screen for four seconds before the load.
        DatabaseController.Instance.GetPlayerScores("Credits", HighscoresNames, HighscoresScores, false);
        yield return new WaitForSeconds(4);

        //Begin fade and load game
        StartCoroutine(LoadGame());
    }

    /// <summary>
    /// The login choice is saved first. Offline, the player goes to PasswordSelect until that event
    /// is in their history, and to the mini game after that. Online, the coroutine first waits for
    /// validation to clear GameIsLoading.
    /// </summary>
    private IEnumerator LoadGame() {
        // Check if save UserName and password is clicked
        // Store text if true otherwise set false
        if (SaveCheckbox.GetComponent<UIToggle>().value)
        {
            PlayerPrefs.SetString("SaveLogin", "true");
            PlayerPrefs.SetString("UserName", UserName.GetComponent<UIInput>().value);
            PlayerPrefs.SetString("Password", Password.GetComponent<UIInput>().value);
        }
        else
        {
            PlayerPrefs.SetString("SaveLogin", "false");
        }

        // Offline loads use SceneManager directly. The online branch goes through
        // LoadingMenuController.
        if (!IOController.Online) {
            // No Internet, we continue on offline
            if (!IOController.Player.PreviousEvents.Contains(Enumerations.EventType.PasswordSelect))
                SceneManager.LoadScene("PasswordSelect");
            else
                Camera.main.GetComponent<SceneController>().LoadMiniGame();
        } else {
            // Online, wait until the player has been validated
            yield return new WaitUntil(() => !GameIsLoading);

            if (IOController.Player.Id.ToLower() == "guest")
                Camera.main.GetComponent<SceneController>().LoadMiniGame();

            // Online order of checks: a player without UsernameLanguageSelect in their history
            // goes to CreateUsername. A player whose current dialog is PasswordSelect goes there.
            // Everyone else goes to the mini game.
            if (!IOController.Player.PreviousEvents.Contains(Enumerations.EventType.UsernameLanguageSelect))
                LoadingMenuController.LoadScene("CreateUsername");
            else if (IOController.Player.CurrentDialog == Enumerations.EventType.PasswordSelect)
                LoadingMenuController.LoadScene("PasswordSelect");
            else
                Camera.main.GetComponent<SceneController>().LoadMiniGame();
        }
    }
#endregion
}
}
