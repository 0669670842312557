using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.IO; 

namespace BrilaRia
{
	/// <summary>
    /// Planet Configuration.
	/// </summary>
	[XmlRoot("PlanetConfiguration")]
	public class PlanetConfiguration
	{

		#region Class Member Variables
		/// <summary>
		/// This will be a reference to our Planet Configuration.
		/// </summary>
		private static PlanetConfiguration mSolarisSystem = null;

		//! Dictionary with descriptions. This is used for easy access to planets.
		private Dictionary<string, Planet> mSolarisDictionary = null;
		
		//! The star. This will most likely be our Sun.
		private Star mSolarStar = null;
		
		//! List of planets inside the Solaris System
		private List<Planet> mPlanets = null;

		//! Ratio for adjusting a planet's physical size (for display purposes).
		private float mPlanetRadiusRatio = 1.0f;

		//! Ratio for adjusting the distance between planets (for display purposes).
		private float mDistanceRadiusRatio = 1.0f;
		
		//! Gravitional constant that will allow us to calculate mass.
		public static float GravitationalConstant = 6.669f * Mathf.Pow(10.0f, -20.0f);
		#endregion

		public PlanetConfiguration()
		{
			mSolarisDictionary = new Dictionary<string, Planet>();
			mPlanets = new List<Planet>();
		}

		#region Properties

		/// <summary>
		/// Gets or sets the planets.
		/// </summary>
		/// <value>The planets.</value>
		[XmlArrayItem(Type = typeof(Planet))]
		public List<Planet> Planets
		{
			get { return mPlanets; }
			set { mPlanets = value; }
		}

		/// <summary>
		/// Gets or sets the solar star.
		/// </summary>
		/// <value>The solar star.</value>
		public Star SolarStar
		{
			get { return mSolarStar; }
			set { mSolarStar = value; }
		}

		/// <summary>
		/// Gets or sets the planet radius ratio.
		/// </summary>
		/// <value>The planet radius ratio.</value>
		public float PlanetRadiusRatio
		{
			get { return mPlanetRadiusRatio; }
			set { mPlanetRadiusRatio = value; }
		}

		/// <summary>
		/// Gets or sets the distance radius ratio.
		/// </summary>
		/// <value>The distance radius ratio.</value>
		public float DistanceRadiusRatio
		{
			get { return mDistanceRadiusRatio; }
			set { mDistanceRadiusRatio = value; }
		}

		#endregion

		/// <summary>
		/// The configuration object that references all planet descriptions.
		/// </summary>
		/// <returns>Solaris configuration object.</returns>
		public static PlanetConfiguration SolarSystem()
		{
			return mSolarisSystem;
		}

		/// <summary>
		/// Sets the Solaris configuration object.
		/// </summary>
		/// <param name="pPlanetConfiguration">Solaris configuration object.</param>
		public static void SolarSystem(PlanetConfiguration pPlanetConfiguration)
		{
			mSolarisSystem = pPlanetConfiguration;
		}

		/// <summary>
		/// Inserts the planet. This will look for the planet in the current dictionary.
		/// </summary>
		/// <param name="pPlanet">Planet.</param>
		public void InsertSolarisPlanet(Planet pPlanet )
		{
			if (mSolarisDictionary.Count == 0)
			{
				CreatePlanetDictionary();
			}

			//If we don't already have this planet, let's add it.
			if (mSolarisDictionary.ContainsKey(pPlanet.PlanetName) == false)
			{
				mPlanets.Add(pPlanet);
				mSolarisDictionary.Add(pPlanet.PlanetName, pPlanet);
			}
		}

		/// <summary>
		/// Finds the planet.
		/// </summary>
		/// <returns>The planet.</returns>
		/// <param name="pPlanetName">Planet name.</param>
		public Planet FindPlanet(string pPlanetName)
		{
			if (mSolarisDictionary.Count == 0)
			{
				CreatePlanetDictionary();
			}

			return mSolarisDictionary.ContainsKey(pPlanetName) ? mSolarisDictionary[pPlanetName] : null;
		}

		/// <summary>
		/// Creates the planet dictionary.
		/// </summary>
		public void CreatePlanetDictionary()
		{
			foreach (Planet planet in mPlanets)
			{
				if (mSolarisDictionary.ContainsKey(planet.PlanetName) == false)
				{
					mSolarisDictionary.Add(planet.PlanetName, planet);
				}
			}
		}

		/// <summary>
		/// Checks whether an object is close enough to the planet's surface to be captured.
		/// </summary>
		/// <returns><c>true</c>, if planet can perform a gravity capture around a nearby body, <c>false</c> otherwise.</returns>
		/// <param name="pDistanceToSun">P distance to sun.</param>
		/// <param name="pDistanceToPlanet">P distance object to planet.</param>
		/// <param name="pPlanetName">P planet name.</param>
		public static bool CanGravityCapture(float pDistanceToSun, float pDistanceToPlanet, string pPlanetName)
		{
			// Sun is not captured by gravity
			if (pPlanetName.Equals("Sun"))
			{
				return false;
			}

			// Throws if there is no configuration set or the planet is not found. The radius is
			// scaled by the display ratio, and capture means being within 30 units of that scaled
			// surface. pDistanceToSun is not used.
			return (pDistanceToPlanet - (SolarSystem().FindPlanet(pPlanetName).Radius / SolarSystem().PlanetRadiusRatio)) < 30.0f;
		}

		/// <summary>
		/// Planet escape velocity.
		/// </summary>
		/// <returns>The escape velocity.</returns>
		/// <param name="pDistanceFromCenter">P distance object to planet.</param>
		/// <param name="pPlanetName">P planet name.</param>
		public static float PlanetEscapeVelocity(string pPlanetName, float pDistanceFromCenter)
		{
			Planet currentPlanet = SolarSystem().FindPlanet(pPlanetName);

			// To calculate velocity, we need to know the radius, or the distance from center
			return Mathf.Sqrt(currentPlanet.GraviteConstant * 2.0f / pDistanceFromCenter);
		}

		/// <summary>
		/// Suns the escape velocity.
		/// </summary>
		/// <returns>The escape velocity.</returns>
		/// <param name="pDistanceFromCenter">P distance from center.</param>
		public static float SunEscapeVelocity(float pDistanceFromCenter)
		{
			//The star
			Star currentStar = SolarSystem().SolarStar;

			// To calculate velocity, we need to know the radius, or the distance from center
			return Mathf.Sqrt(currentStar.GraviteConstant * 2.0f / pDistanceFromCenter);
		}

		/// <summary>
		/// Orbitals the velocity.
		/// </summary>
		/// <returns>The velocity.</returns>
		/// <param name="pPlanetName">P planet name.</param>
		/// <param name="pDistanceFromCenter">P distance from center.</param>
		public static float OrbitalVelocity(string pPlanetName, float pDistanceFromCenter)
		{
			Planet currentPlanet = SolarSystem().FindPlanet(pPlanetName);

			// Circular orbital speed is sqrt(GM/r), which is the escape velocity divided by √2.
			float result = Mathf.Sqrt(currentPlanet.GraviteConstant / pDistanceFromCenter);
			return result;
		}

		/// <summary>
		/// Orbits the period. Values are in Earth days.
		/// </summary>
		/// <returns>The period.</returns>
		/// <param name="pPlanetName">P planet name.</param>
		/// <param name="pDistanceFromCenter">P distance from center.</param>
		public static float OrbitPeriod(string pPlanetName, float pDistanceFromCenter)
		{
			//Special case - the sun
			if (pPlanetName.Equals("Sun"))
			{
				// Kepler's third law, T = 2π·sqrt(r³/GM) in seconds, divided by 86400 to give
				// days. The name "Sun" uses the star's constant.
				return ((2.0f * Mathf.PI) * Mathf.Sqrt(Mathf.Pow(pDistanceFromCenter, 3.0f) / 
					       ((SolarSystem().SolarStar.GraviteConstant)))) / 3600.0f / 24.0f;
			}
			
			Planet currentPlanet = SolarSystem().FindPlanet(pPlanetName);
			return ((2.0f * Mathf.PI) * Mathf.Sqrt(Mathf.Pow(pDistanceFromCenter, 3.0f) / 
			        ((currentPlanet.GraviteConstant)))) / 3600.0f / 24.0f;
		}

		/// <summary>
		/// Deserialize the specified pPlanetDescription.
		/// </summary>
		/// <param name="pPlanetDescription">P planet description.</param>
		public static PlanetConfiguration Deserialize(string pPlanetDescription)
		{
			//Deserialze the Planet Descriptions
			XmlSerializer xmlSerializer = new XmlSerializer(typeof(PlanetConfiguration));
			using(var streamtoRead = new MemoryStream(pPlanetDescription.Length))
			{
			    using(var writer = new StreamWriter(streamtoRead))
				{
					writer.Write(pPlanetDescription);
					writer.Flush();
					streamtoRead.Position = 0;
					XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
					using(var reader = XmlReader.Create(streamtoRead, settings))
					{
						return (PlanetConfiguration)xmlSerializer.Deserialize(reader);
					}
				}
			}
		}

		/// <summary>
		/// Calculates the julian calendar day number.
		/// </summary>
		/// <returns>The julian calendar.</returns>
		/// <param name="pTimeValue">P time value.</param>
		public static int CalculateJulianCalendar(System.DateTime pTimeValue) 
		{
			// Float math keeps the fractional day; only the hour is used, and minutes and seconds
			// are dropped.
			float Year = pTimeValue.Year; 
			float Month = pTimeValue.Month; 
			float Day = pTimeValue.Day + ((float)pTimeValue.Hour / 24.0f); 
			
			// January and February count as months 13 and 14 of the year before.
			if (Month <= 2.0f) { Year -= 1.0f; Month += 12.0f; }

			// FloorToInt rounds down, e.g. 2024 gives A = 20 and B = 2 − 20 + 5 = −13.
			float A = Mathf.FloorToInt(Year/100);
			float B = 2.0f - A + Mathf.FloorToInt(A/4.0f);
			
			// 1720994.5 plus the B correction are the terms of the Gregorian day-number formula.
			// Month is used as 3–14 after the shift of January and February above.
			return Mathf.CeilToInt(Mathf.FloorToInt(365.25f * Year) + Mathf.FloorToInt(30.6001f * (Month+1.0f)) + Day + 1720994.5f + B); 
		}
	}
}
