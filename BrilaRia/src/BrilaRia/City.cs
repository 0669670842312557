/*
 * Describes one city as XML attributes (name, state, country, image, latitude, longitude) and
 * exposes its position as a Vector2 or a three-float array for nearest-city searches in
 * CityConfiguration.
 */
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;
namespace BrilaRia{
	public class City{

		public City(){ /* Must Have for Xml Serialization */ }
		public City(string cityName, string state, string country, float latitude, float longitude){

			this.CityName = cityName;
			this.State = state;
			this.Country = country;
			this.Latitude = latitude;
			this.Longitude = longitude;
		}

		/// <summary>
		/// Reads only elements 0 and 1 as latitude and longitude, so the array needs at least two
		/// entries.
		/// </summary>
		public City(string cityName, string state, string country, float[] coordinates):
			this( cityName, state, country, coordinates[0], coordinates[1]){}

		[XmlAttribute("latitude")]
		public float Latitude { get; set; }

		[XmlAttribute("longitude")]
		public float Longitude { get; set; }

		[XmlAttribute("city")]
		public string CityName{ get; set; }

		[XmlAttribute("state")]
		public string State{ get; set; }

		[XmlAttribute("country")]
		public string Country{ get; set; }

		[XmlAttribute("image")]
		public string Image{ get; set; }

		/// <summary>
		/// x is latitude and y is longitude.
		/// </summary>
		public Vector2 Coordinates{
			get { return new Vector2(Latitude, Longitude); }   
		}

		public float[] FloatCoordinates{
			get { return new float[3] { Latitude, Longitude, 1.0f }; }
		}
	}
}
