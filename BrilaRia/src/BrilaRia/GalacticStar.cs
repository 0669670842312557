using System;
using System.Text;

namespace BrilaRia
{
	/// <summary>
	/// Galactic star.
	/// </summary>
	public class GalacticStar 
	{

		/// <summary>
		/// Light years per parsec
		/// </summary>
		private const float TOLIGHTYEARS = 3.26156f;

		/// <summary>
		/// Astronomical Units per parsec
		/// </summary>
		private const float TOAU = 206265.0f;

		/// <summary>
		/// The star catalog name
		/// </summary>
		private string designation = null;

		/// <summary>
		/// The description
		/// </summary>
		private string description = null;

		/// <summary>
		/// The type of star this is in the record - example G star, M Class Red Dwarf, White Dwarf, Pulsar, Blue Giant, etc.
		/// </summary>
		private string starType = null;

		/// <summary>
		/// Right Ascension
		/// </summary>
		private float rA = 0.0f;

		/// <summary>
		/// The angular distance from the celestial equator (essentially latitude)
		/// </summary>
		private float declination = 0.0f;

		/// <summary>
		/// The distance a star is to Earth
		/// </summary>
		private float distanceScalar = 0.0f;

		/// <summary>
		/// The unit used for distances
		/// </summary>
		private string unit = null;

		/// <summary>
		/// The position from where we are located in the galaxy
		/// </summary>
		private float xPos = 0.0f;

		/// <summary>
		/// The position from where we are located in the galaxy
		/// </summary>
		private float yPos = 0.0f;

		/// <summary>
		/// The position from where we are located in the galaxy
		/// </summary>
		private float zPos = 0.0f;

		/// <summary>
		/// Apparent Magnitude - the brightness of a star.
		/// </summary>
		private float magU = 0.0f;

		/// <summary>
		/// Apparent Magnitude - the brightness of a star.
		/// </summary>
		private float magB = 0.0f;

		/// <summary>
		/// Apparent Magnitude - the brightness of a star.
		/// </summary>
		private float magV = 0.0f;

		/// <summary>
		/// Apparent Magnitude - the brightness of a star.
		/// </summary>
		private float magR = 0.0f;

		/// <summary>
		/// Apparent Magnitude - the brightness of a star.
		/// </summary>
		private float magI = 0.0f;

		/// <summary>
		/// Galactic Star
		/// </summary>
		public GalacticStar()
		{
			
		}

		/// <summary>
		/// Gets or sets the designation.
		/// </summary>
		/// <value>The designation.</value>
		public string Designation
		{
			get { return designation; }
			set { designation = value; }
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
		/// Gets or sets the type of the star.
		/// </summary>
		/// <value>The type of the star.</value>
		public string StarType
		{
			get { return starType; }
			set { starType = value; }
		}

		/// <summary>
		/// Gets or sets the right ascension.
		/// </summary>
		/// <value>The right ascension.</value>
		public float RA
		{
			get { return rA; }
			set { rA = value; }
		}

		/// <summary>
		/// Gets or sets the declination.
		/// </summary>
		/// <value>The declination.</value>
		public float Declination
		{
			get { return declination; }
			set { declination = value; }
		}

		/// <summary>
		/// Gets or sets the distance scalar.
		/// </summary>
		/// <value>The distance scalar.</value>
		public float DistanceScalar
		{
			get { return distanceScalar; }
			set { distanceScalar = value; }
		}

		/// <summary>
		/// Gets or sets the unit.
		/// </summary>
		/// <value>The unit.</value>
		public string Unit
		{
			get { return unit; }
			set 
			{
				// Conversion must run before the field is set, since ConvertToNewUnit compares the
				// old unit with the new one.
				ConvertToNewUnit(value);
				unit = value; 
			}
		}

		/// <summary>
		/// Gets or sets the x position.
		/// </summary>
		/// <value>The x position.</value>
		public float XPos
		{
			get { return xPos; }
			set { xPos = value; }
		}

		/// <summary>
		/// Gets or sets the y position.
		/// </summary>
		/// <value>The y position.</value>
		public float YPos
		{
			get { return yPos; }
			set { yPos = value; }
		}

		/// <summary>
		/// Gets or sets the z position.
		/// </summary>
		/// <value>The z position.</value>
		public float ZPos
		{
			get { return zPos; }
			set { zPos = value; }
		}

		/// <summary>
		/// Gets or sets the magnitude of the U.
		/// </summary>
		/// <value>The magnitude of the U.</value>
		public float MagU
		{
			get { return magU; }
			set { magU = value; }
		}
		
		/// <summary>
		/// Gets or sets the magnitude of the B.
		/// </summary>
		/// <value>The magnitude of the B.</value>
		public float MagB
		{
			get { return magB; }
			set { magB = value; }
		}
		
		/// <summary>
		/// Gets or sets the magnitude of the V.
		/// </summary>
		/// <value>The magnitude of the V.</value>
		public float MagV
		{
			get { return magV; }
			set { magV = value; }
		}
		
		/// <summary>
		/// Gets or sets the magnitude of the R.
		/// </summary>
		/// <value>The magnitude of the R.</value>
		public float MagR
		{
			get { return magR; }
			set { magR = value; }
		}
		
		/// <summary>
		/// Gets or sets the magnitude of the I.
		/// </summary>
		/// <value>The magnitude of the I.</value>
		public float MagI
		{
			get { return magI; }
			set { magI = value; }
		}

		/// <summary>
		/// Converts to new unit. This will change the distance scalar and other methods
		/// that use the distance scalar as well (such as X, Y, and Z positioning).
		/// </summary>
		/// <param name="newUnit">New unit of measure.</param>
		public void ConvertToNewUnit(string newUnit)
		{
			//Is this a different unit of measurement?
			if (newUnit != unit)
			{
				// Values are first scaled back to parsecs; a null or unknown current unit is taken
				// to be parsecs already.
				if (unit == "ly")
				{
					distanceScalar /= TOLIGHTYEARS;
					xPos /= TOLIGHTYEARS;
					yPos /= TOLIGHTYEARS;
					// Position is scaled together with distance so both stay in the same unit.
					zPos /= TOLIGHTYEARS;
				}
				else if(unit == "au")
				{
					// Going from au to ly divides by 206265 and then multiplies by 3.26156, so
					// 206265 au becomes 3.26156 ly.
					distanceScalar /= TOAU;
					xPos /= TOAU;
					yPos /= TOAU;
					zPos /= TOAU;
				}

				//Now, convert to the proper unit
				if (newUnit == "ly")
				{
					// Then scaled into the new unit, e.g. 1.3 pc becomes 1.3 × 3.26156 ≈ 4.24 ly;
					// an unknown new unit leaves the values in parsecs.
					distanceScalar *= TOLIGHTYEARS;
					xPos *= TOLIGHTYEARS;
					yPos *= TOLIGHTYEARS;
					zPos *= TOLIGHTYEARS;
				}
				else if(newUnit == "au")
				{
					distanceScalar *= TOAU;
					xPos *= TOAU;
					yPos *= TOAU;
					zPos *= TOAU;
				}

			}


			//Set the new unit value
			unit = newUnit;
		}

		/// <summary>
		/// Overriden ToString method.
		/// </summary>
		/// <returns>String representation of the galactic star object.</returns>
		public override string ToString()
		{
			StringBuilder starBio = new StringBuilder();
			starBio.AppendLine(Designation);
			// The label follows Unit; a null or unknown unit means the value is in parsecs.
			starBio.AppendLine("Distance from Sol: " + TruncMethods.TruncLargeNum(DistanceScalar) + " " + ((Unit == "ly" || Unit == "au") ? Unit : "pc"));
			starBio.AppendLine("Right Ascension: " + RA.ToString("F2") + "°");
			starBio.AppendLine("Declination: " + Declination.ToString("F2") + "°");
			// B−V colour index: the B magnitude minus the V magnitude, e.g. 0.65 − 0.0 = 0.65.
			starBio.Append("B-V Index: " + (MagB - MagV).ToString("F2"));
			
			return starBio.ToString();
		}
	}
}
