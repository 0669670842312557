/*
 * Shows or hides a space news panel through an Animator "Displayed" bool that flips on each
 * DisplaySpaceNews call. Start caches child widgets found by name, so it must run before the other
 * methods. The cover image is chosen by matching the landing rocket's type name against
 * LandingRocketToSprite.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Xml.Serialization;

namespace BrilaRia
	{
	public class SpaceNewsMenuController : MonoBehaviour
		{
		[Serializable]
		public class RocketSpaceNewsMap
			{
			public string Name;
			public string SpaceNews;
			}

		public GameObject SpaceNewsContent;

		// Map rocket space news cover image to rockets
		public List<RocketSpaceNewsMap> LandingRocketToSprite = new List<RocketSpaceNewsMap>();

		//Compnents
		private UISprite _CoverImage;
		private UILabel _Date;
		private Animator _Animator;
		private UILabel _PersonalCongratsLabel;

		//Flags
		private bool _Displayed = false;

		void Start ()
			{
			_CoverImage = SpaceNewsContent.transform.Find ("SpaceNewsCoverImage").GetComponent<UISprite> ();
			_Date = SpaceNewsContent.transform.Find ("SpaceNewsDate").GetComponent<UILabel> ();
			_PersonalCongratsLabel = SpaceNewsContent.transform.Find ("PersonalCongratsLabel").GetComponent<UILabel> ();
			
			_Animator = GetComponent<Animator> ();
			}

		void EnableSpaceNewsElements ()
			{
			SpaceNewsContent.SetActive (_Displayed);
			// The date uses the day, the abbreviated month and a four-digit year.
			_Date.text = MainMenuController.CurrentGameTime.ToString ("d MMM yyyy");
		
			// The label's current text is the format template. Once its placeholder has been
			// replaced, later calls find no placeholder and leave the text unchanged.
			_PersonalCongratsLabel.text = string.Format (_PersonalCongratsLabel.text, IOController.Player.Id);
			}

		public void DisplaySpaceNews ()
			{
			// Close Menus
			MenuController.Instance.CloseSubMenu (MenuController.CurrentSubMenu, false);
			// Open menus are closed before the news panel is shown.
			MenuController.Instance.CloseMenu (MenuController.CurrentMenu);

			SpaceObject lRocket = LandingMenuController.RocketToLand;
			// Possibly have to wait a couple frames
			if (lRocket == null)
				{
				// Falls back to the player's rocket in the object list when no landing rocket is
				// set.
				lRocket = IOController.SpaceObjectList.Find (x => x.ObjectId == IOController.Player.RocketId);
				}

			if (lRocket != null)
				{
				RocketSpaceNewsMap lRocketMap = LandingRocketToSprite.Find (x => x.Name.Equals (lRocket.SpaceObjectType.ToString ()));

				if (lRocketMap != null)
					{
					_CoverImage.spriteName = lRocketMap.SpaceNews;
					}
				else
					{
					Debug.Log ("Rocket landing not setup.", gameObject);
					}
				}
			else
				{
				Debug.Log ("No active rocket?");
				}

			// Play Animation
			if (!_Animator.enabled)
				{
				_Animator.enabled = true;
				}

			// Sends the value from before the flip, so the first call sends false and the next
			// sends true.
			_Animator.SetBool ("Displayed", _Displayed);

			// Flip for next 
			_Displayed = !_Displayed;
			}
		}
	}
