/*
 * Holds the labels and flag sprite that CountryMenuController fills.
 */
using UnityEngine;

namespace BrilaRia
{
    public class CountrySubMenuController : MonoBehaviour
    {
        public UILabel CountryNameLabel;
        public UILabel CountryInformation;
        public UISprite CountryFlag;
    }
}
