/*
 * Holds one set of rocket landing settings chosen by an integer level. The constructor uses level
 * 1 when none is given and calls SetDifficulty, which fills all seven numeric settings and an
 * optional storyline event from a switch. The setters are private and SetDifficulty is called only
 * from the constructor, so an instance never changes once built; another level needs a new
 * instance. Levels 1 to 19 have their own values, and every other integer gets the default set.
 */
using UnityEngine;

namespace BrilaRia
{
    /// <summary>
    /// Simple structure used to force falcon9's difficulty settings
    /// </summary>
    public class RocketLandingDifficulty
    {
        #region Variables

        /// <summary>
        /// An event associated with this difficulty, if applicable.
        /// </summary>
        public Enumerations.EventType StorylineEvent { get; private set; }

        /// <summary>
        /// The minimum radial position offset from the center of the target platform, as a percentage of the platform's radius.
        /// </summary>
        public float MinRadPos { get; private set; }

        /// <summary>
        /// The maximum radial position offset from the center of the target platform, as a percentage of the platform's radius.
        /// </summary>
        public float MaxRadPos { get; private set; }

        /// <summary>
        /// Fraction of fuel remaining at the start of the landing.
        /// </summary>
        public float FuelPercent { get; private set; }

        /// <summary>
        /// Minimum lean angle in degrees.
        /// </summary>
        public float MinLeanAngle { get; private set; }

        /// <summary>
        /// Maximum lean angle in degrees.
        /// </summary>
        public float MaxLeanAngle { get; private set; }

        /// <summary>
        /// The starting altitude for the landing.
        /// </summary>
        public float StartingAltitude { get; private set; }

        /// <summary>
        /// The velocity at which the rocket enters the landing.
        /// </summary>
        public float ReentrySpeed { get; private set; }

        #endregion

        #region Consturctors

        /// <summary>
        /// Default constructor.
        /// </summary>
        public RocketLandingDifficulty()
            :
            this(1)
        {
        }

        /// <summary>
        /// Constructor with difficulty integer.
        /// </summary>
        public RocketLandingDifficulty(int difficulty)
        {
            StorylineEvent = Enumerations.EventType.None;
            SetDifficulty(difficulty);
        }

        #endregion

        /// <summary>
        /// Set the Falcon 9 rocket's difficulty based on the input integer.
        /// </summary>
        /// <param name="difficulty"></param>
        private void SetDifficulty(int difficulty)
        {
            // Reset first because only levels 1 and 7 assign an event; every other branch, default
            // included, leaves it None.
            StorylineEvent = Enumerations.EventType.None;

            // Each branch, default included, assigns all seven float settings, so a new level must
            // set all seven too. In every branch Min is at most Max for both the radial and the
            // lean pair.
            switch (difficulty)
            {
                // Level 1 is also what the parameterless constructor uses: the introductory event,
                // no offset or lean, 1000 altitude and zero reentry speed.
                case 1:
                    StorylineEvent = Enumerations.EventType.Falcon9MiniGameExplanation;
                    MinRadPos = 0.0f;
                    MaxRadPos = 0.0f;
                    FuelPercent = 0.75f;
                    MinLeanAngle = 0.0f;
                    MaxLeanAngle = 0.0f;
                    StartingAltitude = 1000.0f;
                    ReentrySpeed = 0.0f;
                    break;
                // Same as level 1 except for no event, five times the altitude (5000) and a 200
                // reentry speed.
                case 2:
                    MinRadPos = 0.0f;
                    MaxRadPos = 0.0f;
                    FuelPercent = 0.75f;
                    MinLeanAngle = 0.0f;
                    MaxLeanAngle = 0.0f;
                    StartingAltitude = 5000.0f;
                    ReentrySpeed = 200.0f;
                    break;
                // Still centred and upright, but fuel drops to 0.5 and altitude (11000) and speed
                // (400) are the highest of the first three levels.
                case 3:
                    MinRadPos = 0.0f;
                    MaxRadPos = 0.0f;
                    FuelPercent = 0.5f;
                    MinLeanAngle = 0.0f;
                    MaxLeanAngle = 0.0f;
                    StartingAltitude = 11000.0f;
                    ReentrySpeed = 400.0f;
                    break;
                // First level with a radial offset, 0.02 to 0.04, with altitude back at 1500 and
                // zero reentry speed.
                case 4:
                    MinRadPos = 0.02f;
                    MaxRadPos = 0.04f;
                    FuelPercent = 0.75f;
                    MinLeanAngle = 0.0f;
                    MaxLeanAngle = 0.0f;
                    StartingAltitude = 1500.0f;
                    ReentrySpeed = 0.0f;
                    break;
                case 5:
                    MinRadPos = 0.04f;
                    MaxRadPos = 0.06f;
                    FuelPercent = 0.6f;
                    MinLeanAngle = 0.0f;
                    MaxLeanAngle = 0.0f;
                    StartingAltitude = 3500.0f;
                    ReentrySpeed = 200.0f;
                    break;
                // Levels 5 and 6 widen the offset band (0.04-0.06, then 0.08-0.1) while raising
                // altitude and speed over level 4.
                case 6:
                    MinRadPos = 0.08f;
                    MaxRadPos = 0.1f;
                    FuelPercent = 0.6f;
                    MinLeanAngle = 0.0f;
                    MaxLeanAngle = 0.0f;
                    StartingAltitude = 6500.0f;
                    ReentrySpeed = 350.0f;
                    break;
                // The second level with an event, and the first with lean, 2 to 3 degrees; the
                // offset returns to zero so lean is the only new factor.
                case 7:
                    StorylineEvent = Enumerations.EventType.Falcon9TiltExplanation;
                    MinRadPos = 0.0f;
                    MaxRadPos = 0.0f;
                    FuelPercent = 0.75f;
                    MinLeanAngle = 2.0f;
                    MaxLeanAngle = 3.0f;
                    StartingAltitude = 1500.0f;
                    ReentrySpeed = 0.0f;
                    break;
                // Lean widens to 4-7 degrees; everything else matches level 7 apart from the
                // event.
                case 8:
                    MinRadPos = 0.0f;
                    MaxRadPos = 0.0f;
                    FuelPercent = 0.75f;
                    MinLeanAngle = 4.0f;
                    MaxLeanAngle = 7.0f;
                    StartingAltitude = 1500.0f;
                    ReentrySpeed = 0.0f;
                    break;
                // Combines offset and lean. Settings do not grow evenly: level 10 below has more
                // fuel (0.75) than this level (0.6).
                case 9:
                    MinRadPos = 0.25f;
                    MaxRadPos = 0.4f;
                    FuelPercent = 0.6f;
                    MinLeanAngle = 2.0f;
                    MaxLeanAngle = 4.0f;
                    StartingAltitude = 6500.0f;
                    ReentrySpeed = 0.0f;
                    break;
                case 10:
                    MinRadPos = 0.15f;
                    MaxRadPos = 0.3f;
                    FuelPercent = 0.75f;
                    MinLeanAngle = 2.0f;
                    MaxLeanAngle = 4.0f;
                    StartingAltitude = 8000.0f;
                    ReentrySpeed = 400.0f;
                    break;
                // Lean drops back to zero here while offset (0.3-0.7), altitude and speed rise, so
                // a higher level does not raise every setting.
                case 11:
                    MinRadPos = 0.3f;
                    MaxRadPos = 0.7f;
                    FuelPercent = 0.45f;
                    MinLeanAngle = 0.0f;
                    MaxLeanAngle = 0.0f;
                    StartingAltitude = 10000.0f;
                    ReentrySpeed = 500.0f;
                    break;
                case 12:
                    MinRadPos = 0.1f;
                    MaxRadPos = 0.3f;
                    FuelPercent = 0.45f;
                    MinLeanAngle = 2.0f;
                    MaxLeanAngle = 4.0f;
                    StartingAltitude = 10000.0f;
                    ReentrySpeed = 500.0f;
                    break;
                case 13:
                    MinRadPos = 0.2f;
                    MaxRadPos = 0.45f;
                    FuelPercent = 0.45f;
                    MinLeanAngle = 6.0f;
                    MaxLeanAngle = 10.0f;
                    StartingAltitude = 9000.0f;
                    ReentrySpeed = 650.0f;
                    break;
                // Both radial bounds exceed 1.0; only this level and level 16 have ranges past a
                // full platform radius.
                case 14:
                    MinRadPos = 1.1f;
                    MaxRadPos = 1.15f;
                    FuelPercent = 0.65f;
                    MinLeanAngle = 10.0f;
                    MaxLeanAngle = 15.0f;
                    StartingAltitude = 9000.0f;
                    ReentrySpeed = 200.0f;
                    break;
                // A centred start with at most 1 degree of lean, but the highest altitude (16000)
                // and reentry speed (1100) of levels 1 to 19.
                case 15:
                    MinRadPos = 0.0f;
                    MaxRadPos = 0.0f;
                    FuelPercent = 0.4f;
                    MinLeanAngle = 0.0f;
                    MaxLeanAngle = 1.0f;
                    StartingAltitude = 16000.0f;
                    ReentrySpeed = 1100.0f;
                    break;
                case 16:
                    MinRadPos = 1.1f;
                    MaxRadPos = 1.2f;
                    FuelPercent = 0.45f;
                    MinLeanAngle = 10.0f;
                    MaxLeanAngle = 15.0f;
                    StartingAltitude = 8000.0f;
                    ReentrySpeed = 350.0f;
                    break;
                case 17:
                    MinRadPos = 0.2f;
                    MaxRadPos = 0.35f;
                    FuelPercent = 0.35f;
                    MinLeanAngle = 13.0f;
                    MaxLeanAngle = 17.0f;
                    StartingAltitude = 8000.0f;
                    ReentrySpeed = 200.0f;
                    break;
                case 18:
                    MinRadPos = 0.25f;
                    MaxRadPos = 0.4f;
                    FuelPercent = 0.3f;
                    MinLeanAngle = 5.0f;
                    MaxLeanAngle = 8.0f;
                    StartingAltitude = 12000.0f;
                    ReentrySpeed = 450.0f;
                    break;
                // Levels 17 to 19 cut fuel step by step: 0.35, 0.3, then 0.25.
                case 19:
                    MinRadPos = 0.5f;
                    MaxRadPos = 0.7f;
                    FuelPercent = 0.25f;
                    MinLeanAngle = 6.0f;
                    MaxLeanAngle = 10.0f;
                    StartingAltitude = 8000.0f;
                    ReentrySpeed = 350.0f;
                    break;
                // Any other integer lands here, e.g. 0, -1 or 20. It gets the lowest fuel (0.2),
                // the largest lean (28-30 degrees) and the highest altitude (20000) of all
                // branches. No event is assigned, so StorylineEvent keeps None from the reset.
                default:
                    MinRadPos = 0.2f;
                    MaxRadPos = 0.4f;
                    FuelPercent = 0.2f;
                    MinLeanAngle = 28.0f;
                    MaxLeanAngle = 30.0f;
                    StartingAltitude = 20000.0f;
                    ReentrySpeed = 800.0f;
                    break;
            }
        }
    }
}
