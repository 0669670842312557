using UnityEngine;

[AddComponentMenu("BrilaRia NGUI/Interaction/Validated Drag and Drop Item")]
public class ValidatedDragDropItem : UIDragDropItem
{
    /// <summary>
    /// Called when the item is dropped - things must be done in a set order!!!
    ///
    /// Removed the "then reset position & return to null" in the else case because we dont want that
    /// </summary>
    public override void OnDragDropRelease (GameObject surface)
    {
	    // The surface or one of its parents may hold the container.
	    var lValidatedDragDropContainer = surface != null ? surface.GetComponent<ValidatedDragDropContainer>() : null;

	    if (lValidatedDragDropContainer == null)
		    lValidatedDragDropContainer = NGUITools.FindInParents<ValidatedDragDropContainer>(surface);

	    if (lValidatedDragDropContainer)
	    {
		    var lValidate = new ValidatedDragDropContainer.Validate();
		    lValidatedDragDropContainer.ValidationEvents.Invoke(this.gameObject, lValidate);
		    Debug.Log("Consumed: " + lValidate.Consumed + "     Passed: " + lValidate.Passed);
		    // Both listeners must consume and pass the item, else it is released to nothing.
		    if (lValidate.Consumed && lValidate.Passed)
		    {
			    base.OnDragDropRelease(surface);
			    return;
		    }

		    Debug.Log(this.transform);
		    Debug.Log("Releasing to null");
			base.OnDragDropRelease(null);
	    }
	    else
	    {
		    Debug.Log("No validated drag drop container!  " + surface);
		    // Drops on surfaces without a validated container keep the base behaviour.
		    base.OnDragDropRelease(surface);
	    }
    }
}
