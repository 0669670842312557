/*
 * PlayMaker state action that flips the target's Collider isTrigger flag once on state entry, then
 * finishes.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Physics)]
	[Tooltip("Toggle a collider isTrigger Flag")]
	public class ToggleIsTrigger : FsmStateAction
	{
		[RequiredField]
		[CheckForComponent(typeof(Collider))]
		public FsmOwnerDefault gameObject;

		public override void Reset()
		{
			gameObject = null;
		}
	
		public override void OnEnter()
		{
			DoToggleIsTrigger();
	
			Finish();
		}
	
	
		void DoToggleIsTrigger()
		{
			var go = Fsm.GetOwnerDefaultTarget(gameObject);
			// With no target or no Collider nothing changes, but OnEnter still finishes.
			if (go == null) return;
			if (go.GetComponent<Collider>() == null) return;
			// Entering the state twice restores the original flag.
			go.GetComponent<Collider>().isTrigger = !go.GetComponent<Collider>().isTrigger;
		}
	}
}
