/*
 * Controls one language button in a primary or secondary language picker. Each button sits under a
 * UILabel that shows a language name. Hovering or selecting previews the button's name there,
 * leaving it restores the selected sibling's name, and a click selects the button and writes its
 * name. At most one button per label is meant to stay selected and scaled up by its TweenScale. A
 * secondary button refuses the language shown in the primary label. When the primary picks the
 * language currently chosen as secondary, the secondary buttons move their selection to the next
 * button in hierarchy order.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;



namespace BrilaRia
{
    public class LanguageButtonController : MonoBehaviour
    {
        /// <summary>
        /// The parent UILabel whose children are this button and its siblings; its text is the
        /// language currently shown.
        /// </summary>
        private UILabel _CurrentLanguageLabel;
        private TweenScale _ScaleTween;
        /// <summary>
        /// Taken from the object name up to "Button", so "FrenchButton" gives "French"; a name
        /// without "Button" makes Substring throw.
        /// </summary>
        private string _LanguageName;
        private bool _IsSecondary;
        /// <summary>
        /// Becomes true at the end of Start; until then ChangeSecondaryLanguage waits 0.25 s before
        /// checking.
        /// </summary>
        private bool _IsInitialized;
        private UILabel _PrimaryLabel;

        [HideInInspector]
        public bool IsSelected;

        public string CurrentLanguage
        {
            get { return _LanguageName; }
            set { _LanguageName = value; }
        }

        public string LanguageName
        {
            get { return _LanguageName; }
        }

        /// <summary>
        /// Records the label text on the first hover, so repeated hover events don't overwrite it
        /// with this button's own name; RevertToOriginalLanguage clears it.
        /// </summary>
        private string _PreviousLabelText = string.Empty;

        private void Start()
        {
            var eventTrigger = GetComponent<UIEventTrigger>();

            eventTrigger.Add("onHoverOver", this, "DisplayLanguage");
            eventTrigger.Add("onHoverOut", this, "RevertToOriginalLanguage");

            eventTrigger.Add("onSelect", this, "DisplayLanguage");
            eventTrigger.Add("onSelect", GetComponent<UISprite>(), "Update");
            eventTrigger.Add("onDeselect", this, "RevertToOriginalLanguage");
            eventTrigger.Add("onClick", this, "SelectLanguage");
            eventTrigger.Add("onClick", this, "UpdateLanguageText");

            _CurrentLanguageLabel = transform.GetComponentInParent<UILabel>();
            _LanguageName = transform.name.Substring(0, transform.name.IndexOf("Button"));
            _ScaleTween = transform.GetComponent<TweenScale>();
            // The grandparent's name decides which group this button belongs to.
            _IsSecondary = transform.parent.parent.name.Contains("Secondary");

            if (_IsSecondary)
            {
                // Searches all descendants of the picker root for the first object whose name
                // contains "Primary" and keeps its CurrentLanguageLabel, which secondary buttons
                // compare against.
                var transforms = transform.parent.parent.parent.GetComponentsInChildren<Transform>().ToList();

                foreach (var child in transforms)
                {
                    if (child.name.Contains("Primary"))
                    {
                        _PrimaryLabel = child.Find("CurrentLanguageLabel").GetComponent<UILabel>();
                        break;
                    }
                }

                // Called before _IsInitialized is set, so this first check always waits 0.25 s,
                // giving the primary buttons time to make their own Start selection.
                CheckSecondaryLanguage();
            }
            else
            if (_LanguageName == Application.systemLanguage.ToString())
            {
                // Grow runs before SelectLanguage because Grow plays only while IsSelected is
                // false. A primary button matching Application.systemLanguage.ToString(), such as
                // "English", is preselected; otherwise the one matching the label text is.
                Grow();
                SelectLanguage();
            }
            else
            if (_CurrentLanguageLabel.text == _LanguageName)
            {
                Grow();
                SelectLanguage();
            }

            _IsInitialized = true;
        }

        private void DeselectLanguage()
        {
            // IsSelected is cleared before Shrink because Shrink reverses the tween only for
            // unselected buttons.
            IsSelected = false;
            Shrink();
        }

        private void DeselectAllOthers()
        {
            // Only sibling children whose names contain "Button" are checked. The loop stops after
            // deselecting the first selected one, which relies on at most one being selected.
            for (int i = 0; i < _CurrentLanguageLabel.transform.childCount; i++)
            {
                var child = _CurrentLanguageLabel.transform.GetChild(i).transform;

                if (child.name.Contains("Button"))
                {
                    if (child.name != transform.name)
                    {
                        if (child.GetComponent<LanguageButtonController>().IsSelected)
                        {
                            _CurrentLanguageLabel.transform.GetChild(i).GetComponent<LanguageButtonController>().DeselectLanguage();

                            i = _CurrentLanguageLabel.transform.childCount; // Just to bust out of the loop   
                        }
                    }

                }
            }
        }


        private void Grow()
        {
            if (!IsSelected)
            {
                _ScaleTween.PlayForward();
            }
        }

        private void Shrink()
        {
            if (!IsSelected)
            {
                _ScaleTween.PlayReverse();
            }
        }

        public void SelectLanguage()
        {
            // A secondary button can be selected only if its language differs from the primary
            // label's trimmed text.
            if (!_IsSecondary || (_IsSecondary && _PrimaryLabel.text.Trim() != _LanguageName))
            {
                IsSelected = true;
                DeselectAllOthers();

                // If the same language is selected as the secondary language, the secondary language is moved on.
                if (!_IsSecondary)
                {
                    // Finds the secondary label by a fixed path from the picker root; it needs a
                    // child named "<Language>Button" for the Find below.
                    var transform = this.transform.parent.parent.parent.Find("SecondaryLanguageLabel/CurrentLanguageLabel");
                    if (transform.Find(_LanguageName.Trim() + "Button".Trim()).GetComponent<LanguageButtonController>().IsSelected)
                    {
                        var languageButtons = transform.GetComponentsInChildren<LanguageButtonController>().ToList();

                        foreach (var languageButton in languageButtons)
                        {
                            // With initialCheck false, each secondary button skips the
                            // system-language rule. The one matching the primary label then passes
                            // the selection to its next sibling.
                            languageButton.CheckSecondaryLanguage(false);
                        }
                    }
                }
            }
            else
            if (!_PrimaryLabel.transform.Find(_LanguageName.Trim() + "Button".Trim()).GetComponent<LanguageButtonController>().IsSelected)
            {
                IsSelected = true;
                DeselectAllOthers();
            }
        }

        public void UpdateLanguageText()
        {
            _CurrentLanguageLabel.text = _LanguageName;
        }

        public void DisplayLanguage()
        {
            if (_PreviousLabelText != _CurrentLanguageLabel.text)
            {
                _PreviousLabelText = _CurrentLanguageLabel.text;
                UpdateLanguageText();
            }

            Grow();
        }

        public void RevertToOriginalLanguage()
        {
            if (!IsSelected)
            {
                var labels = _CurrentLanguageLabel.GetComponentsInChildren<LanguageButtonController>().ToList();

                foreach (var label in labels)
                {
                    if (label.IsSelected)
                    {
                        _CurrentLanguageLabel.text = label.LanguageName;
                        break;
                    }
                }

                _PreviousLabelText = string.Empty;
            }

            Shrink();
        }

        public void CheckSecondaryLanguage(bool initialCheck = true)
        {
            StartCoroutine(ChangeSecondaryLanguage(initialCheck));
        }

        IEnumerator ChangeSecondaryLanguage(bool initialCheck = true)
        {
            if (!_IsInitialized)
            {
                yield return new WaitForSeconds(0.25f);
            }

            if (initialCheck)
            {
                // This sets the secondary language if the computer language is the same as the primary.
                if (_LanguageName.Trim() == Application.systemLanguage.ToString())
                {
                    var labels = _CurrentLanguageLabel.GetComponentsInChildren<LanguageButtonController>().ToList();

                    // Picks the button after this one in GetComponentsInChildren order, wrapping
                    // at the end. With [English, French, German] and English as the system
                    // language, French becomes the secondary; if this button were German, the
                    // first button would be used.
                    if (labels.IndexOf(GetComponent<LanguageButtonController>()) == labels.Count - 1)
                    {
                        labels[0].GetComponent<LanguageButtonController>().DisplayLanguage();
                        labels[0].GetComponent<LanguageButtonController>().SelectLanguage();
                    }
                    else
                    {
                        labels[labels.IndexOf(GetComponent<LanguageButtonController>()) + 1].GetComponent<LanguageButtonController>().DisplayLanguage();
                        labels[labels.IndexOf(GetComponent<LanguageButtonController>()) + 1].GetComponent<LanguageButtonController>().SelectLanguage();
                    }

                    // Ends here so the primary-match rule below is not also applied.
                    yield break;
                }
            }

            // This sets the secondary language if the primary language is changed.
            if (_LanguageName.Trim() == _PrimaryLabel.text.Trim())
            {
                // The same next-with-wraparound choice, used when this button's language equals
                // the primary label's text.
                var labels = _CurrentLanguageLabel.GetComponentsInChildren<LanguageButtonController>().ToList();

                if (labels.IndexOf(GetComponent<LanguageButtonController>()) == labels.Count - 1)
                {
                    labels[0].GetComponent<LanguageButtonController>().UpdateLanguageText();
                    labels[0].GetComponent<LanguageButtonController>().DisplayLanguage();
                    labels[0].GetComponent<LanguageButtonController>().SelectLanguage();
                }
                else
                {
                    labels[labels.IndexOf(GetComponent<LanguageButtonController>()) + 1].GetComponent<LanguageButtonController>().DisplayLanguage();
                    labels[labels.IndexOf(GetComponent<LanguageButtonController>()) + 1].GetComponent<LanguageButtonController>().SelectLanguage();
                    labels[labels.IndexOf(GetComponent<LanguageButtonController>()) + 1].GetComponent<LanguageButtonController>().UpdateLanguageText();
                }
            }
        }
    }
}
