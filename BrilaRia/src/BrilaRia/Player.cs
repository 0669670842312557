namespace BrilaRia
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The player.
    /// </summary>
    [Serializable]
    public class Player
    {
        /// <summary>
        /// The id of the user
        /// </summary>
        public string Id;

        /// <summary>
        /// The CurrentDialog: Current dialog Enum.
        /// </summary>
        public Enumerations.EventType CurrentDialog;

        /// <summary>
        /// The DialogLocation: The placement along the path of the dialog.
        /// </summary>
        public int DialogLocation;

        /// <summary>
        /// The Credits:  The credits used in the game.
        /// </summary>
        public double Credits;

        /// <summary>
        /// The R And D: The R&D of the game.
        /// </summary>
        public double RnD;

        /// <summary>
        /// The Reputation: The players current reputation.
        /// </summary>
        public double Reputation;

        /// <summary>
        /// The Experience: The users experience.
        /// </summary>
        public double Experience;

        /// <summary>
        /// The IsLaunching: If the user is in the launching mini game.
        /// </summary>
        public bool IsLaunching;

        /// <summary>
        /// The RocketId: The id of the rocket that the player is using.
        /// </summary>
        public string RocketId;

        /// <summary>
        /// The LaunchAttempts: The amount of successful rocket launches completed.
        /// </summary>
        public int LaunchAttempts;

        /// <summary>
        /// The LaunchDifficulty: The rocket launch higher that the user has succesfully completed.
        /// </summary>
        public int LaunchDifficulty;

        /// <summary>
        /// The LandingAttempts: The amount of successful rocket landings completed.
        /// </summary>
        public int LandingAttempts;

        /// <summary>
        /// The LandingDifficulty: The rocket landing higher that the user has succesfully completed.
        /// </summary>
        public int LandingDifficulty;

        /// <summary>
        /// The GameStartTime: The start time for the game.
        /// </summary>
        public DateTime GameStartTime;

        /// <summary>
        /// The current Campaign being played.
        /// </summary>
        public Enumerations.CampaignType Campaign;

        /// <summary>
        /// The LanguageFirst: The language the user is currently using.
        /// </summary>
        public string LanguageFirst;

        /// <summary>
        /// The LanguageSecond: The second available language the user has available.
        /// </summary>
        public string LanguageSecond;

        /// <summary>
        /// The PreviousEvents: The events that have different states (i.e. dialog).
        /// </summary>
        public List<Enumerations.EventType> PreviousEvents;

        /// <summary>
        /// The UnlockedObjects: The unlocked units, missions, and materials.
        /// </summary>
        public List<string> UnlockedObjects;

        /// <summary>
        /// Initializes a new instance of the <see cref="Player"/> class.
        /// </summary>
        public Player() : this(Environment.MachineName)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Player"/> class.
        /// </summary>
        /// <param name="playerId">The player id.</param>
        public Player(string playerId)
        {
            // The parameterless constructor passes Environment.MachineName here, so by default the
            // id is tied to the machine.
            Id = playerId;
            GameStartTime = DateTime.Now;
            UnlockedObjects = new List<string>();
            PreviousEvents = new List<Enumerations.EventType>();
            // New players begin at the username and language selection step.
            CurrentDialog = Enumerations.EventType.UsernameLanguageSelect;
            DialogLocation = 0;
            Credits = 0;
            RnD = 0;
            Reputation = 0;
            Experience = 0;
            Campaign = Enumerations.CampaignType.NorthAmerica;
            LanguageFirst = "English";
            LanguageSecond = "Spanish";
            IsLaunching = false;
        }

        /// <summary>
        /// Adds an event to the history.
        /// </summary>
        /// <param name="currentEvent">The event.</param>
        /// <param name="nextEvent">The next event.</param>
        public void AddEventToHistory(Enumerations.EventType currentEvent, Enumerations.EventType nextEvent)
        {
            // Moving on to the next event restarts the position within that dialog.
            DialogLocation = 0;
            CurrentDialog = nextEvent;
            AddEventToHistory(currentEvent);
        }

        /// <summary>
        /// Adds an event to history.
        /// </summary>
        /// <param name="currentEvent">The event.</param>
        public void AddEventToHistory(Enumerations.EventType currentEvent)
        {
            // Keeps PreviousEvents free of duplicates; the player is saved either way.
            if (!PreviousEvents.Contains(currentEvent))
            {
                PreviousEvents.Add(currentEvent);
            }

            IOController.SavePlayer();
        }

        public enum CompanyNameEnum
        {
            SpaceX,
            BlueOrigin,
            ULA,
            StratolaunchOrbitalATK,
            Virgin
        }

        public enum XPrizeTeamEnum
        {
            Angelicvm,
            Astrobotic,
            EuroLuna,
            Hakuto,
            IndependenceX,
            MoonExpress,
            OmegaEnvoy,
            PartTimeScientist,
            SpaceMeta,
            Stellar,
            SynergyMoon,
            TeamIndus,
            TeamItalia,
            TeamPlanB,
            TeamPuli,
            TeamSpaceIL
        }

        public enum EnPLevelUp
        {
            FluidDynamics,
            Nuclear,
            Battery
        }

        public enum BnNLevelUp
        {
            Polymer,
            GeneManipulation,
            BrainInterfacing
        }

        public enum DnSLevelUp
        {
            Drilling,
            Manufacturing,
            Optics
        }

        public enum CnCLevelUp
        {
            Robotics,
            Electronics,
            Communication
        }
    }
}
