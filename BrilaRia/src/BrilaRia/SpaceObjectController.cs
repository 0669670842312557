using UnityEngine;

namespace BrilaRia
{
	/// <summary>
	/// Scene singleton: Instance finds the component in the scene the first time it is asked for.
	/// </summary>
	public class SpaceObjectController : MonoBehaviour
	{
		private static SpaceObjectController _Instance;

		private SpaceObjectController()
		{
		}

		public static SpaceObjectController Instance
		{
			get
			{
				if (_Instance == null)
				{
					_Instance = FindObjectOfType<SpaceObjectController>() as SpaceObjectController;
				}
				return _Instance;
			}
		}

		/// <summary>
		/// Counts the space objects of the given type in the in-memory list.
		/// </summary>
		/// <param name="spaceObjectType"></param>
		/// <returns></returns>
		public int SpaceObjectCount(string spaceObjectType)
		{
			int rCount = IOController.SpaceObjectList.FindAll(x => x.SpaceObjectType.ToString() == spaceObjectType).Count;
			return rCount;
		}

		/// <summary>
		/// Always call this method after ObjectId is created and CenterOfGravity is set.
		/// </summary>
		/// <param name="spaceObject"></param>
		public static void AddSpaceObjectToList(SpaceObject spaceObject)
		{
			// Adding is skipped when an object with the same ObjectId is already in the list, so
			// repeated calls do nothing.
			SpaceObject lSpaceObject = IOController.SpaceObjectList.Find(x => x.ObjectId == spaceObject.ObjectId);
			if (lSpaceObject == null)
				IOController.SpaceObjectList.Add(spaceObject);
		}

		public static SpaceObject GetSpaceObject(string objectId)
		{
			SpaceObject rSpaceObject = IOController.SpaceObjectList.Find(x => x.ObjectId == objectId);
			return rSpaceObject;	
		}

		/// <summary>
		/// For Orbit objects in system view.  Since most spaceobjects do not load xml files.
		/// </summary>
		/// <param name="gameObject"></param>
		public static void SetGameObjectComponents(GameObject gameObject)
		{
		
			//Do not add orbiting spaceobjects to solar system view.
			if (MenuController.InSolarSystem && gameObject.GetComponent<SgtSimpleOrbit>() != null)
			{
				return;
			}

			SpaceObject lSpaceObject = gameObject.GetComponent<SpaceObjectComponent>().SpaceObjectXML;
			switch (lSpaceObject.InventoryType)
			{
				case Enumerations.InventoryType.Facility:
					break;
				case Enumerations.InventoryType.RocketShip:
					break;
				case Enumerations.InventoryType.Robot:
					break;
				case Enumerations.InventoryType.Product:
					break;
			}
			if (gameObject.GetComponent<SgtSimpleOrbit>() != null)
			{
				// The orbit is centred on the planet named by CenterOfGravity, starting from angle
				// 0.
				gameObject.GetComponent<SgtSimpleOrbit>().Center = SolarSystemController.GetPlanet(lSpaceObject.CenterOfGravity);
				gameObject.GetComponent<SgtSimpleOrbit>().StartingAngle = 0;
			}
		}
	}
}
