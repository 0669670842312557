/*
 * Gives static code one modal alert popup. The Instance property caches the scene's controller,
 * either found lazily through UtilityMethods or assigned by Start. ShowAlert activates that popup,
 * sets its message and its close-button text, and opens it through MenuController. The close
 * button hands the same popup back to MenuController to close.
 */
using UnityEngine;

namespace BrilaRia
{
    public class ModalAlertMenuController : MonoBehaviour
    {
        public UILabel ContentLabel;
        public UIButton CloseButton;

        private static ModalAlertMenuController _Instance;

        public static ModalAlertMenuController Instance
        {
            get
            {
                // The lookup runs only while the cache is empty. Unity's bool test on a destroyed
                // object is false, so a destroyed instance is looked up again.
                if (!_Instance)
                {
                    Object lObject = UtilityMethods.GetAnyObjectOfType(typeof(ModalAlertMenuController));

                    if (lObject)
                    {
                        _Instance = (ModalAlertMenuController)lObject;
                    }
                }

                return _Instance;
            }
            set
            {
                _Instance = value;
            }
        }

        public static void ShowAlert(string content, string closeButtonText = "Close")
        {
            if (ModalAlertMenuController.Instance)
            {
                // An inactive popup is switched on before its labels are set and before it is
                // opened.
                if (!ModalAlertMenuController.Instance.gameObject.activeSelf)
                {
                    ModalAlertMenuController.Instance.gameObject.SetActive(true);
                }

                ModalAlertMenuController.Instance.ContentLabel.text = content;
                ModalAlertMenuController.Instance.CloseButton.GetComponentInChildren<UILabel>().text = closeButtonText;
                MenuController.Instance.OpenPopUpMenu(ModalAlertMenuController.Instance.gameObject);
            }

            else
            {
                Debug.LogError("No ModalAlertMenu in this scene!");
            }
        }

        void Start()
        {
            // Start overwrites any instance that the lazy lookup found earlier.
            Instance = this;

            CloseButton.onClick.Add(new EventDelegate(() =>
                {
                    MenuController.Instance.ClosePopUpMenu(this.gameObject);
                }

            ));
        }
    }
}
