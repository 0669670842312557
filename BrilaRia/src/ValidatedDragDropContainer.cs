/*
 * Drop target that raises ValidationEvents with the dropped object and a Validate record, which
 * listeners fill in as Passed and Consumed.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

[AddComponentMenu("BrilaRia NGUI/Interaction/Validated Drag and Drop Container")]
public class ValidatedDragDropContainer : UIDragDropContainer
{
	[Serializable]
	public class ValidationEvent : UnityEvent<GameObject, Validate> {}
	public ValidationEvent ValidationEvents;

	public class Validate
	{
		public bool Passed;
		public bool Consumed;
	}
}
