using UnityEngine;

namespace BrilaRia
{
	/// <summary>
	/// This controls the look at target feature
	/// </summary>
	public class LookAtTarget : MonoBehaviour
	{
		
		/// <summary>The Unity object that will track a gameObject.</summary>
		public Transform Target;

		/// <summary>Looks at the set Unity object target</summary>
		private void Update()
		{
			// The transform is re-aimed every frame, so it keeps up with a moving target.
			transform.LookAt(Target);
		}
	}
}
