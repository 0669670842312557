using UnityEngine;
using System.Xml.Serialization;
using System.Text;

namespace BrilaRia
{
	/// <summary>
	/// Moon class object.
	/// </summary>
	public class Moon
	{
		/// <summary>
		/// Backing members for the private member variables.
		/// </summary>
		private string moonName;
		private string parentName;
		private float distance;
		private float periapsis;
		private float apoapsis;
		private string inclination;
		private float radius;
		private float volume;
		private float mass;
		private float rotationPeriod;
		private float orbitPeriod;
        private string texture;



		/// <summary>
		/// Blank constructor
		/// </summary>
		public Moon() { }

		/// <summary>
		/// Creates the moon letting the user state the parent and moon name.
		/// </summary>
		/// <param name="parent">Parent planet name.</param>
		/// <param name="name">Name.</param>
		public Moon(string parent, string name)
		{
			this.parentName = parent;
			this.moonName = name;
		}

		/// <summary>
		/// Name of the moon.
		/// </summary>
		[XmlAttribute("Name")]
		public string MoonName
		{
			get { return moonName; }
			set { moonName = value; }
		}
		
		/// <summary>
		/// The parent (planet) name.
		/// </summary>
		[XmlAttribute("Parent")]
		public string ParentName
		{
			get { return parentName; }
			set { parentName = value; }
		}

		/// <summary>
		/// Distance from planet center.
		/// </summary>
		public float Distance
		{
			get { return distance; }
			set { distance = value; }
		}

        /// <summary>
        /// Distance of the perigee or lowest orbit point from the center of the planet.
        /// </summary>
        public float Periapsis
        {
            get { return periapsis; }
            set { periapsis = value; }
        }
        
        /// <summary>
        /// Distance of the apogee or highest orbit point from the center of the planet.
        /// </summary>
        public float Apoapsis
        {
            get { return apoapsis; }
            set { apoapsis = value; }
        }

        /// <summary>
        /// Calculates the Oblateness of the orbit. This tells us how elliptical the orbit is.
        /// </summary>
        /// <remarks>
        /// This value will not be written to XML file as it can be calculated.
        /// </remarks>
        [XmlIgnore()]
        public float Oblateness
        {
            get 
            {
                // A zero on either side returns 0, so orbits without periapsis or apoapsis data
                // never divide by zero.
                if (this.Apoapsis == 0 || 
                    this.Periapsis == 0)
                {
                    return 0;
                }

                // The result is (apo − peri)/(apo + peri), the orbital eccentricity; for example
                // apo 3 and peri 1 gives 1 − 2/4 = 0.5.
                return 1.0f - 2.0f / (Apoapsis / Periapsis + 1.0f);
            }
        }

		/// <summary>
		/// Inclination angle.
		/// </summary>
		public string Inclination
		{
			get { return inclination; }
			set { inclination = value; }
		}

		/// <summary>
		/// Mean radius.
		/// </summary>
		public float Radius
		{
			get { return radius; }
			set { radius = value; }
		}

		/// <summary>
		/// Volume of the moon
		/// </summary>
		public float Volume
		{
			get { return volume; }
			set { volume = value; }
		}

		/// <summary>
		/// Mass of this moon.
		/// </summary>
		public float Mass
		{
			get { return mass; }
			set { mass = value; }
		}

		/// <summary>
		/// Rotation periode in Earth Days.
		/// </summary>
		public float RotationPeriod
		{
			get { return rotationPeriod; }
			set { rotationPeriod = value; }
		}

		/// <summary>
		/// Sideral orbit periode in Earth days.
		/// </summary>
		public float OrbitPeriod
		{
			get { return orbitPeriod; }
			set { orbitPeriod = value; }
		}
		
        /// <summary>
        /// Texture.
        /// </summary>
        public string Texture
        {
            get { return texture; }
            set { texture = value; }
        }
        
        /// <summary>
        /// The min temperature of the moon.
        /// </summary>
		public float TemperatureMin 
        {
            get;
            set;
		}
		
        /// <summary>
        /// The max temperature of the moon.
        /// </summary>
		public float TemperatureMax
        {
            get;
            set;
		}

        /// <summary>
        /// Gets or sets the gravity.
        /// </summary>
        /// <value>The gravity.</value>
        public float Gravity
        {
            get;
            set;
        }		

		/// <summary>
		/// Returns a <see cref="System.String"/> that represents the current <see cref="BrilaRia.Moon"/>.
		/// </summary>
		/// <returns>A <see cref="System.String"/> that represents the current <see cref="BrilaRia.Moon"/>.</returns>
		public override string ToString ()
		{
			StringBuilder moonBio = new StringBuilder();
			moonBio.AppendLine(MoonName);
			moonBio.AppendLine("Orbital Period: " + OrbitPeriod + " Days");
			moonBio.AppendLine("Rotational Period: " + RotationPeriod + " Days");
			moonBio.AppendLine("Radius: " + Radius + " Km");
			moonBio.AppendLine("Orbital Inclination: " + Inclination + " °");
			moonBio.AppendLine("Distance from Planet: " + Distance + " Km");
			// A gravity of 0 is shown as "Unknown" instead of a number.
			moonBio.Append("Gravity: " + (Gravity == 0 ? "Unknown" : Gravity.ToString()) + " m/s[sup]2[/sup]");
			
			// A temperature of 0 °C counts as missing and is not printed.
			if (TemperatureMax != 0.0f)
			{
				moonBio.AppendLine();
				moonBio.Append("Max Temperature: " + TemperatureMax + "°C");
			}
			
			if (TemperatureMin != 0.0f)
			{
				moonBio.AppendLine();
				// The leading "\n" on top of AppendLine adds a blank line before the minimum
				// temperature.
				moonBio.Append("\nMin Temperature: " + TemperatureMin + "°C");
			}
			return moonBio.ToString ();
		}
	}
}
