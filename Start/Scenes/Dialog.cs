// The tutorial box (DialogMenuController), for every scene whose MenuController holds a DialogMenu:
// the box with its background, border, text, continue and skip buttons, the speaking character and
// the pointing arrow, and the spoken lines (blank placeholder clips named as
// ConstructDialogAudioDictionary reads them). In SolarSystem, also the video player the tutorial's
// movies play on.
using System.Collections.Generic;
using UnityEngine;

namespace BrilaRia.Start
{
    public static partial class Scenes
    {
        /// <summary>The spoken lines of each clip list, by the asset names ConstructDialogAudioDictionary matches.</summary>
        private static readonly string[] DialogNavigationClips =
        {
            "Nav_Welcome", "Nav_GoingToEarth", "Nav_SatellitesAroundEarth", "Nav_ClickReturnButton", "Nav_GoToJupiter",
            "Extra_NiceJob", "Nav_NotThatOne", "Nav_JupiterMoons", "Nav_DeepSpacePrompt"
        };
        private static readonly string[] DialogDeepSpaceClips = { "DS_MarvelAtThoseStars", "DS_HeadBack", "DS_ClickTheSun" };
        private static readonly string[] DialogPaycheckClips =
        {
            "Paycheck_FAIntroduction", "Paycheck_MaxionIntroduction", "Paycheck_AboutMaxion", "Paycheck_MaxionPartnership",
            "Paycheck_PayPeriod", "Paycheck_PayForfeit", "Paycheck_Collect"
        };
        private static readonly string[] DialogContractClips =
        {
            "Contract_OpenContractMenu", "Contract_Briefcase", "Contract_NASA", "Contract_RiskFree", "Contract_NoPenalties",
            "Contract_ClickAccept"
        };
        private static readonly string[] DialogRnDClips = { "RnD_5RnDPoints", "RnD_RnDIcon" };

        static partial void SolarSystemDialog(Transform menus)
        {
            TutorialDialogMenu(menus);
            // The tutorial's movies (SpaceXVideo) play on the video player it finds under the main camera.
            VideoPlayer().transform.SetParent(Camera.main.transform, false);
        }

        /// <summary>
        /// The DialogMenu under a MenuController. Its collider, off until a step blocks the clicks
        /// behind it, and its audio source are the ones DialogMenuController gets from its object;
        /// the skip button asks (SkipDialog) before ending the tutorial.
        /// </summary>
        public static DialogMenuController TutorialDialogMenu(Transform menus)
        {
            DialogMenuController dialog = Make<DialogMenuController>("DialogMenu", menus);
            dialog.gameObject.AddComponent<BoxCollider>().enabled = false;
            dialog.gameObject.AddComponent<AudioSource>();
            Transform t = dialog.transform;
            dialog.DialogBox = Make("DialogBox", t);
            Transform box = dialog.DialogBox.transform;
            dialog.DialogBackground = Make<UISprite>("DialogBackground", box).gameObject;
            dialog.DialogBorder = Make<UISprite>("DialogBorder", box).gameObject;
            dialog.DialogLabel = Label("DialogLabel", box).gameObject;
            dialog.DialogNextButton = Trigger("DialogNextButton", box).gameObject;
            dialog.DialogCharacter = Make<UISprite>("DialogCharacter", box);
            dialog.DialogArrow = Make<UISprite>("DialogArrow", t).gameObject;
            UIEventTrigger skip = Trigger("SkipButton", box);
            Label("Label", skip.transform, "Skip");
            skip.onClick.Add(new EventDelegate(dialog, "SkipDialog"));

            dialog.NavigationAudioDialog = TutorialDialogClips(DialogNavigationClips);
            dialog.DeepSpaceAudioDialog = TutorialDialogClips(DialogDeepSpaceClips);
            dialog.PaycheckAudioDialog = TutorialDialogClips(DialogPaycheckClips);
            dialog.ContractAudioDialog = TutorialDialogClips(DialogContractClips);
            dialog.RnDAudioDialog = TutorialDialogClips(DialogRnDClips);
            return dialog;
        }

        private static List<AudioClip> TutorialDialogClips(string[] names)
        {
            return new List<AudioClip>(System.Array.ConvertAll(names, name => Resources.Load<AudioClip>("Dialog/" + name)));
        }
    }
}
