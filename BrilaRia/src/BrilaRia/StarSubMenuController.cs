using UnityEngine;

namespace BrilaRia
	{
	public class StarSubMenuController : MonoBehaviour
		{
		private GameObject _StarScrollView;

		void Start ()
			{
			_StarScrollView = transform.Find ("StarScrollView").gameObject;
			}

		//Exposed to UI Event Handler
		public void SetStarMenuActive (GameObject Starmenu)
			{
			//Disable other star menus
			for (int counter = 0; counter < _StarScrollView.transform.childCount; counter++)
				{
				Transform lChild = _StarScrollView.transform.GetChild (counter);
				lChild.gameObject.SetActive (false);
				}

			//Activate enter star menu
			Starmenu.SetActive (true);

			// The panel is refreshed so the newly shown list draws at once.
			gameObject.GetComponentInChildren<UIPanel> ().Refresh();
			}
		}
	}
