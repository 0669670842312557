using System.Collections.Generic;
using UnityEngine;

/// <summary>This component can be added to a <b>GameObject</b> to recycle <b>Components</b> added to it.</summary>
[ExecuteInEditMode]
[AddComponentMenu("")]
public class SgtComponentPool : MonoBehaviour
{
	public int Count;
	
	// This stores all the components within this pool
	[HideInInspector]
	public List<Component> Pool = new List<Component>();

	protected virtual void Update()
	{
		// Mirrors the pool size into a visible field for the inspector.
		Count = Pool.Count;
	}

	// Destroy the game objects of the items inside this pool
	protected virtual void OnDestroy()
	{
		for (var i = Pool.Count - 1; i >= 0; i--)
		{
			var o = Pool[i];

			if (o != null)
			{
				// DestroyImmediate is needed because this also runs in edit mode. Null entries,
				// already destroyed, are skipped.
				DestroyImmediate(o.gameObject);
			}
		}
	}
}
