/*
 * Groups the space objects sharing one location and formats their names and types for display. The
 * marker's game object is destroyed as soon as its last object is removed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BrilaRia
{
	public class SpaceObjectMarker : MonoBehaviour
	{

		public List<SpaceObject> ObjectsAtThisLocation;

		void Awake()
		{
			// The list is created in Awake, so it exists before other scripts add to it in their
			// Start or later.
			ObjectsAtThisLocation = new List<SpaceObject>();
		}

		public string InfoToDisplay()
		{
			string rInfo = "Items at this location:\n";
			if (ObjectsAtThisLocation.Count < 1)
			{
				rInfo += "No items at this location.";
				return rInfo;
			}
			foreach (SpaceObject so in ObjectsAtThisLocation)
			{
				rInfo += "Name: " + so.Name + "\n\tType: " + so.SpaceObjectType + "\n";
			}

			return rInfo;
		}

		public bool RemoveObject(SpaceObject spaceObject)
		{
			// Presence is checked by ObjectId, while List.Remove removes by equality with the
			// given instance.
			if (ObjectsAtThisLocation.Find(x => x.ObjectId.Equals(spaceObject.ObjectId)) == null)
			{
				return false;
			}

			ObjectsAtThisLocation.Remove(spaceObject);
			if (ObjectsAtThisLocation.Count == 0)
			{
				// Removing the last entry destroys the whole game object carrying this marker.
				Destroy(gameObject);
			}
			return true;

		}
	}
}
