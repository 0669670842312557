/*
 * Lets the player name a newly bought space object before the purchase goes through.
 * PopulateNameMenu stores the object and proposes a default name. EnterNewName, wired to the OK
 * button, strips illegal characters and writes the name onto the object. It then reverses this
 * menu's tweens, opens the inventory menu and triggers the buy submenu's purchase. Cancel only
 * reverses the name menu's tweens. EnterNewName does nothing until PopulateNameMenu has stored an
 * object.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BrilaRia
{
    public class NameObjectMenuController : MonoBehaviour
    {
        private SpaceObject _CurrentSpaceObject;
        /// <summary>
        /// Each entry is removed wherever it appears in an entered name. The list is public, so it
        /// can be edited in the inspector.
        /// </summary>
        public List<string> IllegalChars = new List<string> { ";", ":" };

        public Transform NameSpaceObjectCheckbox;
        public UIEventTrigger NameSpaceObjectOkButton;
        public UIEventTrigger NameSpaceObjectCancelButton;
        public Transform NameSpaceObjectTextLabel;
        public Transform NameSpaceObjectInput;

        void Start()
        {
            NameSpaceObjectCheckbox.gameObject.SetActive(false);
            NameSpaceObjectOkButton.Add("onClick", this, "EnterNewName", null);
            NameSpaceObjectCancelButton.onClick.Add(new EventDelegate(() =>
            {
                foreach (UITweener lTween in MenuController.NameObjectMenu.GetComponents<UITweener>())
                {
                    lTween.PlayReverse();
                }
            }));
        }

        public void PopulateNameMenu(SpaceObject newSpaceObject)
        {
            _CurrentSpaceObject = newSpaceObject;

            string baseName = newSpaceObject.Name;
            int lCount = SpaceObjectController.Instance.SpaceObjectCount(baseName);
            // For example, base "Rover" with a count of 2 gives "Rover 3", while a count of 0
            // keeps "Rover".
            string lDefaultName = lCount >= 1 ? baseName + " " + (lCount + 1) : baseName;

            NameSpaceObjectTextLabel.GetComponent<UILabel>().text = "Name " + lDefaultName;
            NameSpaceObjectInput.GetComponent<UIInput>().value = lDefaultName;
            NameSpaceObjectInput.GetComponent<UIInput>().isSelected = true;
        }

        public void EnterNewName()
        {
            if (_CurrentSpaceObject != null)
            {
                // Empty input is ignored and the menu stays open. Input such as "::", which
                // becomes empty only after stripping, is still accepted.
                if (NameSpaceObjectInput.GetComponent<UIInput>().value != string.Empty)
                {
                    string lNewName = NameSpaceObjectInput.GetComponent<UIInput>().value;

                    foreach (string lChar in IllegalChars)
                    {
                        lNewName = lNewName.Replace(lChar, string.Empty);
                    }
                    _CurrentSpaceObject.Name = lNewName;

                    foreach (UITweener lTween in GetComponents<UITweener>())
                    {
                        lTween.PlayReverse();
                    }

                    // The inventory menu is opened before BuyProduct runs.
                    MenuController.Instance.OpenMenu(MenuController.InventoryMenu);
                    MenuController.BuySubMenuController.BuyProduct();
                }
            }
        }
    }
}
