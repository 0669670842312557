// Used: To manage main menu

using UnityEngine;
using System;
using UnityEngine.UI;

namespace BrilaRia {
public class MainMenuController : MonoBehaviour
{
    // Date/Time 
    private const string TIMEFORMAT = "h:mmtt  d MMM yyyy";
    /// <summary>
    /// Real-clock moment of the last game-clock step. Update compares it against DateTime.Now, so
    /// the clock advances once per real second.
    /// </summary>
    private System.DateTime _LastRefreshTime;
    /// <summary>
    /// Passed through Convert.ToInt32, which rounds to the nearest whole number. Each real second
    /// then adds 24 × that value in game seconds. For example, 60 adds 1440 s, or 24 game minutes
    /// per real second.
    /// </summary>
    public float TimeRatio;
    /// <summary>
    /// Static so other code can read the game clock without a reference to this component. Only
    /// Awake and Update write the backing field.
    /// </summary>
    public static System.DateTime CurrentGameTime { get { return _CurrentGameTime; } }
    private static System.DateTime _CurrentGameTime;

    // Tooltip hover functionality
    private float _HoverTempTime;
    private bool _Hovering;
    /// <summary>
    /// Which stat the pending tooltip belongs to. It is set by DisplayToolTip through the hover
    /// trigger's enum argument and read by Update's switch.
    /// </summary>
    private ToolTips _HoveringOver;
    /// <summary>
    /// Seconds the pointer must stay over a stat before the tooltip appears.
    /// </summary>
    public float TooltipDelayTime = 0.75f;
    public Transform Tooltip;

    // Main menu icons
    public UIEventTrigger CreditsButton;
    public UIEventTrigger RnDButton;
    public UIEventTrigger ReputationButton;
    public UISprite ExperienceBar;
    public UILabel CreditsLabel;
    public UILabel RnDLabel;
    public UILabel ReputationLabel;
    public UILabel TimeLabel;

    bool _GamePaused = false;



    public enum ToolTips
    {
        Credits,
        RnD,
        Reputation,
        Experience
    }

    // Experience needed to level up
    private float _LevelUpAmount = 100f;

    #region MonoBehaviour Methods
    /// <summary>
    /// Reads IOController.Player immediately, so player data must already be loaded. The triggers
    /// name their handlers by string, so renaming DisplayToolTip, HideToolTip or the Play*Audio
    /// methods silently breaks these bindings.
    /// </summary>
    private void Awake()
    {
        // Update the current Credits, RnD, Reputation
        CreditsLabel.text = TruncMethods.TruncLargeNum(IOController.Player.Credits);
        RnDLabel.text = TruncMethods.TruncLargeNum(IOController.Player.RnD);
        ReputationLabel.text = TruncMethods.TruncLargeNum(IOController.Player.Reputation);

        // Start timing progress
        _CurrentGameTime = FigureOutElaspedTime();
        _LastRefreshTime = System.DateTime.Now;
        TimeLabel.text = CurrentGameTime.ToString(TIMEFORMAT);

        // Add menu button triggers
        CreditsLabel.GetComponent<UIEventTrigger>().Add("onHoverOver", this, "DisplayToolTip", ToolTips.Credits);
        CreditsLabel.GetComponent<UIEventTrigger>().Add("onHoverOut", this, "HideToolTip");

        RnDLabel.GetComponent<UIEventTrigger>().Add("onHoverOver", this, "DisplayToolTip", ToolTips.RnD);
        RnDLabel.GetComponent<UIEventTrigger>().Add("onHoverOut", this, "HideToolTip");

        ReputationLabel.GetComponent<UIEventTrigger>().Add("onHoverOver", this, "DisplayToolTip", ToolTips.Reputation);
        ReputationLabel.GetComponent<UIEventTrigger>().Add("onHoverOut", this, "HideToolTip");

        ExperienceBar.GetComponent<UIEventTrigger>().Add("onHoverOver", this, "DisplayToolTip", ToolTips.Experience);
        ExperienceBar.GetComponent<UIEventTrigger>().Add("onHoverOut", this, "HideToolTip");

        MenuController.CreateOpenMenuEvent(CreditsButton, MenuController.ContractMenu);
        CreditsButton.Add("onClick", this, "PlayOpenContractsMenuAudio");

        // R&D toggles its menu directly on MenuController, while Credits and Reputation go through
        // CreateOpenMenuEvent.
        RnDButton.Add("onClick", MenuController.Instance, "ToggleMenu", MenuController.RnDMenu);
        RnDButton.Add("onClick", this, "PlayOpenRnDMenuAudio");

        MenuController.CreateOpenMenuEvent(ReputationButton, MenuController.HighscoreMenu);
        ReputationButton.Add("onClick", this, "PlayOpenHighScoresMenuAudio");
        // Reputation clicks also fill the high-score list, passing 0 as the argument to
        // ShowHighScores.
        ReputationButton.Add("onClick", MenuController.HighScoreMenuController, "ShowHighScores", 0);

        var trig = TimeLabel.GetComponent<UIEventTrigger>();
        MenuController.CreateOpenSubMenuEvent(trig, MenuController.DialogSubMenu);
        trig.Add("onClick", this, "PlayOpenHistoryMenuAudio");
    }

    /// <summary>
    /// Scales real elapsed time since GameStartTime by 24 and adds it to the start. For example, 2
    /// real hours after the start gives a game time 48 hours past the start.
    /// </summary>
    private System.DateTime FigureOutElaspedTime()
    {
        var diff = System.DateTime.Now.Subtract(IOController.Player.GameStartTime);

        var newDateTime = IOController.Player.GameStartTime.Add(new TimeSpan(diff.Ticks * 24));

        return newDateTime;
    }

    private void Update()
    {
        // Check if the mouse is hovering over a tooltip
        if (_Hovering && TooltipDelayTime + _HoverTempTime < Time.time)
        {
            Tooltip.gameObject.SetActive(true);

            switch (_HoveringOver)
            {
                case ToolTips.Credits:
                    Tooltip.GetComponent<UILabel>().text = TruncMethods.AddCommas(IOController.Player.Credits);
                    // Shifts the tooltip left in proportion to its text length. For "1,234" (5
                    // characters) the offset is (10 + 5) × -0.007 = -0.105 units from the label.
                    float localXCL = (10 + Tooltip.GetComponent<UILabel>().text.Length) * -0.007f;
                    // The two-argument Vector3 constructor sets z to 0.
                    Tooltip.position = new Vector3(CreditsLabel.transform.position.x + localXCL, Tooltip.position.y);
                    break;
                case ToolTips.RnD:
                    Tooltip.GetComponent<UILabel>().text = TruncMethods.AddCommas(IOController.Player.RnD);
                    float localXRL = (10 + Tooltip.GetComponent<UILabel>().text.Length) * -0.007f;
                    Tooltip.position = new Vector3(RnDLabel.transform.position.x + localXRL, Tooltip.position.y);
                    break;
                case ToolTips.Reputation:
                    Tooltip.GetComponent<UILabel>().text = TruncMethods.AddCommas(IOController.Player.Reputation);
                    float localXSL = (10 + Tooltip.GetComponent<UILabel>().text.Length) * -0.007f;
                    Tooltip.position = new Vector3(ReputationLabel.transform.position.x + localXSL, Tooltip.position.y);
                    break;
                case ToolTips.Experience:
                    Tooltip.GetComponent<UILabel>().text = TruncMethods.AddCommas(IOController.Player.Experience);
                    // The experience tooltip sits directly at the bar's x, with no length offset.
                    Tooltip.position = new Vector3(ExperienceBar.transform.position.x, Tooltip.position.y);
                    break;
            }
        }

        // Uses DateTime.Now rather than Time.time, so the game clock keeps running while paused.
        if (System.DateTime.Now - _LastRefreshTime >= new System.TimeSpan(0, 0, 1))
        {
            // Adds exactly one step per check however long the frame took. Resetting
            // _LastRefreshTime to Now below drops any time beyond one second, so slow frames make
            // the game clock lag real time.
            _CurrentGameTime = CurrentGameTime + new TimeSpan(0, 0, 24 * Convert.ToInt32(TimeRatio));
            //get the time string
            TimeLabel.text = CurrentGameTime.ToString(TIMEFORMAT);
            _LastRefreshTime = System.DateTime.Now;
        }
    }
#endregion

#region Player Stats
    // Display the ToolTip over the icon
    public void DisplayToolTip(ToolTips toolTip)
    {
        _Hovering = true;
        // Restarting the timestamp on every hover-over means the delay counts from the latest
        // entry.
        _HoverTempTime = Time.time;
        _HoveringOver = toolTip;
    }

    // Hide the ToolTip
    public void HideToolTip()
    {
        _Hovering = false;
        // Hides at once, unlike the delayed show.
        Tooltip.gameObject.SetActive(false);
    }

    // Update player's credits
    public void UpdateCredits(double amount)
    {
        IOController.Player.Credits += amount;
        CreditsLabel.text = TruncMethods.TruncLargeNum(IOController.Player.Credits);

        IOController.SavePlayer();

        IOController.UpdatePlayerColumn("Credits", IOController.Player.Credits.ToString());
    }

    // Update player's R&D
    public void UpdateRnD(double amount)
    {
        IOController.Player.RnD += amount;
        RnDLabel.text = TruncMethods.TruncLargeNum(IOController.Player.RnD);
        IOController.SavePlayer();

        IOController.UpdatePlayerColumn("RnD", IOController.Player.RnD.ToString());
    }

    // Update player's reputation
    public void UpdateReputation(double amount)
    {
        IOController.Player.Reputation += amount;
        ReputationLabel.text = TruncMethods.TruncLargeNum(IOController.Player.Reputation);
        IOController.SavePlayer();

        IOController.UpdatePlayerColumn("Reputation", IOController.Player.Reputation.ToString());
    }

    // Update player's experience
    public void UpdateExperience(double amount)
    {
        IOController.Player.Experience += amount;
        // Fill is total experience divided by _LevelUpAmount.
        ExperienceBar.fillAmount = Convert.ToSingle(IOController.Player.Experience) / _LevelUpAmount;
        IOController.SavePlayer();

        IOController.UpdatePlayerColumn("Experience", IOController.Player.Experience.ToString());
    }

    // Update player's Falcon landing attempt
    public void UpdateFalcon9LandingDifficulty(int amount)
    {
        // Clamps difficulty at zero. For example, a difficulty of 2 with an amount of -5 becomes 0
        // rather than -3.
        if (IOController.Player.LandingDifficulty + amount < 0)
            IOController.Player.LandingDifficulty = 0;
        else
            IOController.Player.LandingDifficulty += amount;

        // The attempt count rises on every call, whatever the amount.
        IOController.Player.LandingAttempts++;
        IOController.SavePlayer();
    }

    // Update player's launch attempt
    public void UpdateLaunchDifficulty(int amount)
    {
        // Same zero clamp as the landing difficulty. For example, 1 plus -4 stores 0.
        if (IOController.Player.LaunchDifficulty + amount < 0)
            IOController.Player.LaunchDifficulty = 0;
        else
            IOController.Player.LaunchDifficulty += amount;

        IOController.Player.LaunchAttempts++;
        IOController.SavePlayer();
    }
#endregion

#region Audio Events
    // Play menu sound effect for contracts
    public void PlayOpenContractsMenuAudio()
    {
        // A button without an AudioSource stays silent instead of throwing.
        if(CreditsButton.GetComponent<AudioSource>())
            CreditsButton.GetComponent<AudioSource>().Play();
    }

    // Play menu sound effect for R&D
    public void PlayOpenRnDMenuAudio()
    {
        if(RnDButton.GetComponent<AudioSource>())
            RnDButton.GetComponent<AudioSource>().Play();
    }

    // Play menu sound effect for Highscores
    public void PlayOpenHighScoresMenuAudio()
    {
        if(ReputationButton.GetComponent<AudioSource>())
            ReputationButton.GetComponent<AudioSource>().Play();
    }

    // Play menu sound effect for History
    public void PlayOpenHistoryMenuAudio()
    {
        if(TimeLabel.GetComponent<AudioSource>())
            TimeLabel.GetComponent<AudioSource>().Play();
    }

    /// <summary>
    /// Switches the global Time.timeScale between 0 and 1. This affects every scaled-time consumer,
    /// including the tooltip delay, but not the game clock.
    /// </summary>
    public void TogglePause()
    {
        if (_GamePaused) {
            Time.timeScale = 1;
            _GamePaused = !_GamePaused;
        }
        else
        {
            Time.timeScale = 0;
            _GamePaused = !_GamePaused;
        }
    }
    

    #endregion
}
}
