using System;
using System.Xml.Serialization;
using System.Text;
using UnityEngine;

namespace BrilaRia
{
	public class Planet
	{
        #region Member Variables
		private string planetName = null;

        /// <summary>
        /// These are public fields, not properties; XmlSerializer still writes them as elements.
        /// </summary>
        public float TemperatureMin = 0.0f;

        public float TemperatureMax = 0.0f;

		//! Text description of the planet.
		private string description = null;

		//! Planet mass in Kg * 10^24.
		private float mass = 0.0f;
		
		//! Radius in Km.
		private float radius = 0.0f;
		
		//! Rotational Period of the planet in Earth Days.
		private float rotationPeriod = 0.0f;
		
		//! Orbital Period of the planet, from parent body, in Earth Days.
		private float orbitPeriod = 0.0f;
		
		//! Average distance from the parent body - Sun, other planets, or gas giant's moons.
		private float distance = 0.0f;
		
		//! The inclination of the planet, in relation to the Solar plane.
		private float inclination = 0.0f;

		//! How close the planet travels to parent body, in millions of Km.
		private float periapsis = 0.0f;
		
		//! How far the planet travels to parent body, in millions of Km.
		private float apoapsis = 0.0f;

		// How much of an angle the orbit line should change over the given predictable time.
		private float orbitAngle = 0.0f;

		// Which direction to orbit around a body. True if clockwise, false if counter-clockwise.
		private bool clockWise = false;

		// The gravite constant of the object to be used in calculations between objects.
		private float graviteConstant = 0.0f;
		#endregion

		#region Constructors
		/// <summary>
		/// Blank Planet constructor for serialization.
		/// </summary>
		public Planet() { }

		/// <summary>
		/// Creates a Planet, with name and texts to set data members.
		/// </summary>
		/// <param name="name">Planet name.</param>
		/// <param name="message">Text description of the planet.</param>
		public Planet(string name, string message)
		{
			this.planetName = name;
			this.description = message;
			// Only this constructor defaults to clockwise; the parameterless one used by
			// deserialization leaves it false.
			clockWise = true;
		}
		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the name of the planet.
		/// </summary>
		/// <value>The name of the planet.</value>
		[XmlAttribute("Name")]
		public string PlanetName
		{
			get { return planetName; }
			set { planetName = value; }
		}

		/// <summary>
		/// Gets or sets the description.
		/// </summary>
		/// <value>The description.</value>
		public string Description
		{
			get { return description; }
			set { description = value; }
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
		/// Gets or sets the escape velocity.
		/// </summary>
		/// <value>The escape velocity.</value>
		public float EscapeVelocity
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the mass.
		/// </summary>
		/// <value>The mass.</value>
		public float Mass
		{
			get { return mass; }
			set { mass = value; }
		}

		/// <summary>
		/// Gets or sets the radius.
		/// </summary>
		/// <value>The radius.</value>
		public float Radius
		{
			get { return radius; }
			set { radius = value; }
		}

		/// <summary>
		/// Gets or sets the rotation period.
		/// </summary>
		/// <value>The rotation period.</value>
		public float RotationPeriod
		{
			get { return rotationPeriod; }
			set { rotationPeriod = value; }
		}

		/// <summary>
		/// Gets or sets the orbit period.
		/// </summary>
		/// <value>The orbit period.</value>
		public float OrbitPeriod
		{
			get { return orbitPeriod; }
			set { orbitPeriod = value; }
		}

		/// <summary>
		/// Gets or sets the distance.
		/// </summary>
		/// <value>The distance.</value>
		public float Distance
		{
			get { return distance; }
			set { distance = value; }
		}

		/// <summary>
		/// Gets or sets the inclination.
		/// </summary>
		/// <value>The inclination.</value>
		public float Inclination
		{
			get { return inclination; }
			set { inclination = value; }
		}

		/// <summary>
		/// Gets or sets the periapsis.
		/// </summary>
		/// <value>The periapsis.</value>
		public float Periapsis
		{
			get { return periapsis; }
			set { periapsis = value; }
		}

		/// <summary>
		/// Gets or sets the apoapsis.
		/// </summary>
		/// <value>The apoapsis.</value>
		public float Apoapsis
		{
			get { return apoapsis; }
			set { apoapsis = value; }
		}

		/// <summary>
		/// Gets the oblateness.
		/// </summary>
		/// <value>The oblateness.</value>
		[XmlIgnore()]
		public float Oblateness
		{
			get 
			{
				// There is no zero guard here, unlike Moon: periapsis 0 gives infinity inside the
				// brackets and a result of 1, and both zero gives NaN.
				return 1.0f - 2.0f / (Apoapsis / Periapsis + 1.0f);
			}
		}

		/// <summary>
		/// Gets or sets the angle of the orbit, given XX value of hours.
		/// </summary>
		/// <value>The orbit angle.</value>
		public float OrbitAngle
		{
			get { return orbitAngle; }
			set { orbitAngle = value; }
		}

		/// <summary>
		/// Gets or sets the orbit direction.
		/// </summary>
		/// <value>The orbit direction.</value>
		public bool ClockWise
		{
			get { return clockWise; }
			set { clockWise = value; }
		}

		/// <summary>
		/// Gets the orbital velocity around the Sun - in km/s.
		/// </summary>
		/// <value>The orbital velocity.</value>
		[XmlIgnore()]
		public float OrbitalVelocity
		{
			get
			{
				// Now, to find the velocity, we take the circumference of the orbit, and 
				// divide by the orbital period in seconds.
				return ((2.0f * Mathf.PI) * Distance * 1000000.0f) / (Math.Abs(OrbitPeriod) * 24.0f * 60.0f * 60.0f);
			}
		}

		/// <summary>
		/// Gets or sets the gravitationaly constant.
		/// </summary>
		/// <value>The grav.</value>
		[XmlIgnore()]
		public float GraviteConstant
		{
			get
			{
				// If we have zero value for gravitional constant, we need to calulate it.
				if (graviteConstant == 0)
				{
					// The value is computed lazily as mass(×10^24 kg) × the constant, then cached.
					// A computed 0 (zero mass) is never cached and is worked out again on each
					// read.
					graviteConstant = mass * PlanetConfiguration.GravitationalConstant * Mathf.Pow(10.0f, 24.0f);
				}

				return graviteConstant;
			}
			set
			{
				// Assigning a nonzero value overrides the one derived from mass.
				graviteConstant = value;
			}
		}

        #endregion

		#region System.Object Overrides
		/// <summary>
		/// Returns a <see cref="System.String"/> that represents the current <see cref="BrilaRia.Planet"/>.
		/// </summary>
		/// <returns>A <see cref="System.String"/> that represents the current <see cref="BrilaRia.Planet"/>.</returns>
		public override string ToString ()
		{
			StringBuilder planetBio = new StringBuilder();
			planetBio.AppendLine(PlanetName);
			// Abs shows negative periods as positive ones.
			planetBio.AppendLine("Orbital Period: " + Mathf.Abs(OrbitPeriod) + " Days ");
			planetBio.AppendLine("Rotation Period: " + Mathf.Abs(RotationPeriod) + " Days ");
			planetBio.AppendLine("Radius: " + Radius + " Km ");
	        planetBio.AppendLine("Orbital Velocity: " + OrbitalVelocity.ToString("F2") + " km/s ");
			planetBio.AppendLine("Orbital Inclination: " + Inclination + " °");
	        planetBio.AppendLine("Max Temperature: " + TemperatureMax + "°C");
	        planetBio.AppendLine("Minimum Temperature: " + TemperatureMin + "°C");
	        planetBio.AppendLine("Gravity: " + Gravity + "m/s[sup]2[/sup]");
	        planetBio.AppendLine("Escape Velocity: " + EscapeVelocity + " km/s");
	        return planetBio.ToString ();
		}
		#endregion
    }
}
