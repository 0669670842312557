/*
 * Holds one star's data as read by XmlSerializer: a name attribute plus elements for mass, radius,
 * periods and orbit shape. GraviteConstant is not read from XML. It is computed from Mass when
 * first needed and then cached.
 */
using System.Xml.Serialization;
using UnityEngine;

namespace BrilaRia
{
    public class Star
    {
        private string starName;
        private float graviteConstant;
        private string description;
        private float mass;
        private float radius;
        private float rotationPeriod;
        private float orbitPeriod;
        private float inclination;
        private float oblateness;
        private float orbitAngle;
        private bool clockWise;

        // Enable deserialization
        public Star() { }
        /// <summary>
        /// Only this constructor sets ClockWise to true. A deserialized star keeps false unless its
        /// XML provides a value.
        /// </summary>
        public Star(string name, string message)
        {
            starName = name;
            description = message;
            clockWise = true;
        }

        [XmlAttribute("Name")]
        public string StarName
        {
            get { return starName; }
            set { starName = value; }
        }

        [XmlIgnore]
        public float GraviteConstant
        {
            get
            {
                // Zero means not yet computed, so setting it to 0 makes the next read recompute
                // it. With mass 0 it recomputes on every read. Example: Mass 2 gives 2 ×
                // GravitationalConstant × 10^24.
                if (graviteConstant == 0)
                {
                    graviteConstant = mass * PlanetConfiguration.GravitationalConstant * Mathf.Pow(10, 24);
                }
                return graviteConstant;
            }
            set { graviteConstant = value; }
        }

        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        public float Mass
        {
            get { return mass; }
            set { mass = value; }
        }

        public float Radius
        {
            get { return radius; }
            set { radius = value; }
        }

        public float RotationPeriod
        {
            get { return rotationPeriod; }
            set { rotationPeriod = value; }
        }

        public float OrbitPeriod
        {
            get { return orbitPeriod; }
            set { orbitPeriod = value; }
        }

        public float Inclination
        {
            get { return inclination; }
            set { inclination = value; }
        }

        public float Oblateness
        {
            get { return oblateness; }
            set { oblateness = value; }
        }

        public float OrbitAngle
        {
            get { return orbitAngle; }
            set { orbitAngle = value; }
        }

        public bool ClockWise
        {
            get { return clockWise; }
            set { clockWise = value; }
        }
    }
}
