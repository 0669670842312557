/*
 * A crane-pickable object whose child colliders become triggers while carried and solid colliders
 * again when dropped. PickedUp changes inactive children too, while Dropped changes only the
 * active ones.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BrilaRia
{
	public class TestPickup : MonoBehaviour, ICranePickup
	{
		private List<Collider> _ColliderTriggerList = new List<Collider>();
		
		void Start()
		{
			// Fills the list with every child collider, inactive ones included.
			if(GetComponentsInChildren<Collider>().Length > 0)
				GetComponentsInChildren<Collider>(true, _ColliderTriggerList);
		}
		
		public void PickedUp()
		{
			foreach(Collider lCol in GetComponentsInChildren<Collider>(true))
			{
				lCol.isTrigger = true;
			}
			Debug.Log(this.gameObject.name + " was picked up!");
		}
		
		public void Dropped()
		{
			foreach(Collider lCol in GetComponentsInChildren<Collider>())
			{
				lCol.isTrigger = false;
			}			
			Debug.Log(this.gameObject.name + " was dropped!");
		}
	}
}
