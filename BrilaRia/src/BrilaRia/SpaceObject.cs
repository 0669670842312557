/*
 * Holds the shared state of inventory objects and is the XML-serialized base for the subclasses
 * listed in its XmlInclude attribute. That state covers type, identity, cost, icon footprint,
 * size, mass, location, assignment, timed actions and upgrades. The copy constructor clones a
 * template into a new item with a fresh Guid and timestamps. The string constructor starts from a
 * parsed type name with empty collections. SetDefaultValues resets identity and assignment on an
 * existing object. GetInfo builds tooltip text showing latitude and longitude for surface objects
 * and the orbited body otherwise.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;
using UnityEngine;

namespace BrilaRia
{
    /// <summary>
    /// XmlInclude lets XmlSerializer write and read these subclasses through SpaceObject-typed
    /// members; a subclass missing from this list cannot round-trip that way.
    /// </summary>
    [Serializable, XmlInclude(typeof(Facility)), XmlInclude(typeof(RocketShip)), XmlInclude(typeof(Robot)),
     XmlInclude(typeof(Product))
    ]
    public class SpaceObject
    {
        public Enumerations.SpaceObjectType SpaceObjectType;
        public string Name;
        public string ObjectId;
        public Enumerations.InventoryType InventoryType;
        public DateTime InventoryTime;
        public double Cost;
        public string Logo;
        public int IconXLength;
        public int IconYLength;
        public double Length;
        public double Width;
        public double Height;
        public double Mass;
        public string CenterOfGravity;
        /// <summary>
        /// Only true for spaceObject's that are orbiting a parent
        /// </summary>
        public bool InOrbit;
        /// <summary>
        /// Latitude [0], Longitude [1], Altitude [2] when we are on a surface
        /// </summary>
        public float[] Coordinates;
        /// <summary>
        /// Both constructors with arguments start these empty, while the parameterless constructor
        /// leaves them null until deserialization fills them.
        /// </summary>
        public string AssignedTo;
        public List<string> Assignees;
        public SerializableDictionary<Enumerations.Action, double> Actions;
        public Enumerations.Action LastAction;
        public DateTime LastActionTime;
        public string QuickAction1;
        public string QuickAction2;
        public List<Upgrade> Upgrades;

        public SpaceObject()
        {
        }

        /// <summary>
        /// Name comes from the template's type, not its Name, and ObjectId, InventoryTime,
        /// LastAction and LastActionTime are new. Actions and Upgrades get new containers holding
        /// the template's entries, but Coordinates shares the template's array, so writing one
        /// element changes both. A template with null Actions or Upgrades throws in these loops.
        /// </summary>
        public SpaceObject(SpaceObject spaceObject)
        {
            SpaceObjectType = spaceObject.SpaceObjectType;
            Name = SpaceObjectType.ToString();
            ObjectId = Guid.NewGuid().ToString();
            InventoryType = spaceObject.InventoryType;
            InventoryTime = DateTime.Now;
            Cost = spaceObject.Cost;

            Logo = spaceObject.Logo;
            IconXLength = spaceObject.IconXLength;
            IconYLength = spaceObject.IconYLength;

            Length = spaceObject.Length;
            Width = spaceObject.Width;
            Height = spaceObject.Height;
            Mass = spaceObject.Mass;

            CenterOfGravity = spaceObject.CenterOfGravity;
            InOrbit = spaceObject.InOrbit;
            Coordinates = spaceObject.Coordinates;

            AssignedTo = string.Empty;
            Assignees = new List<string>();

            Actions = new SerializableDictionary<Enumerations.Action, double>();
            foreach (var action in spaceObject.Actions)
            {
                Actions.Add(action.Key, action.Value);
            }

            LastAction = Enumerations.Action.InventoryWait;
            LastActionTime = DateTime.Now;
            QuickAction1 = spaceObject.QuickAction1;
            QuickAction2 = spaceObject.QuickAction2;

            Upgrades = new List<Upgrade>();
            foreach (var upgrade in spaceObject.Upgrades)
            {
                Upgrades.Add(upgrade);
            }
        }

        /// <summary>
        /// Enum.Parse is case-sensitive here and throws ArgumentException when the text isn't a
        /// member name. Cost, geometry and Coordinates stay at their defaults, with Coordinates
        /// null.
        /// </summary>
        public SpaceObject(string spaceObjectType)
        {
            SpaceObjectType =
                (Enumerations.SpaceObjectType) Enum.Parse(
                    typeof(Enumerations.SpaceObjectType), spaceObjectType);
            Name = spaceObjectType;
            ObjectId = Guid.NewGuid().ToString();
            InventoryTime = DateTime.Now;

            AssignedTo = string.Empty;
            Assignees = new List<string>();

            Actions = new SerializableDictionary<Enumerations.Action, double>();
            LastAction = Enumerations.Action.InventoryWait;
            LastActionTime = DateTime.Now;
            Upgrades = new List<Upgrade>();
        }

        /// <summary>
        /// Resets identity and assignment without touching Actions, Upgrades, geometry or location;
        /// Name is rebuilt from SpaceObjectType, which discards any custom name.
        /// </summary>
        public void SetDefaultValues()
        {
            Name = SpaceObjectType.ToString();
            ObjectId = Guid.NewGuid().ToString();

            InventoryTime = DateTime.Now;
            AssignedTo = string.Empty;
            Assignees = new List<string>();
            LastAction = Enumerations.Action.InventoryWait;
            LastActionTime = DateTime.Now;
        }

        /// <summary>
        /// This will build all the important details of the object,
        /// virtual so that child classes can append more for the toolTips info
        /// </summary>
        /// <returns></returns>
        public virtual string GetInfo()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine($"Name: {Name}");
            sb.AppendLine($"Type: {InventoryType}");
            // Coordinates must be non-null with at least two elements. Position prints only when
            // both values are nonzero and InOrbit is false: {5.21, -52.77, 1} on the ground prints
            // both, while {0, 0, 1}, a latitude of exactly 0, or InOrbit true falls through to the
            // CenterOfGravity line.
            if (Coordinates[0] != 0 && Coordinates[1] != 0 && InOrbit == false)
            {
                sb.AppendLine($"Latitude: {TruncMethods.NumberToLatitude(Coordinates[0])}");
                sb.AppendLine($"Longitude: {TruncMethods.NumberToLongitude(Coordinates[1])}");
            }
            else
            {
                sb.AppendLine($"Orbit: {CenterOfGravity}");
            }
            return sb.ToString();
        }
    }
}
