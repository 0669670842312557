/*
 * Loads the CityDescriptions XML into a list of City entries and answers nearest-city queries over
 * it. EarthCities() lazily loads the bundled XML/CityConfiguration TextAsset on first call, unless
 * the other overload has already stored an instance. The overloaded FindNearestCity variants all
 * reduce to the Vector2 version.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;
namespace BrilaRia{
	[XmlRoot("CityDescriptions")]
	public class CityConfiguration{

		private const string _Resource = "XML/CityConfiguration";

		//utilized singleton
		private static CityConfiguration mEarthCities;
		[XmlArrayItem(Type=typeof(City))]
		public List<City> CityList { get; set;}
    
		public static CityConfiguration EarthCities(){
			if(mEarthCities == null) {
				Debug.Log("Loading hard coded resource: " + _Resource);
				// If the resource is missing, Resources.Load returns null and reading .text
				// throws, leaving the field null so the next call tries again.
				mEarthCities = Deserialize(Resources.Load<TextAsset>(_Resource).text);
			}
			return mEarthCities;
		}
    
		public static void EarthCities(CityConfiguration countrydescriptions){
			mEarthCities = countrydescriptions;
		}
    
		public static CityConfiguration Deserialize(string countrydescriptions){
        
			var xmlSerializer = new XmlSerializer(typeof(CityConfiguration));
			CityConfiguration countries;
			using (MemoryStream ms = new MemoryStream(countrydescriptions.Length)){
            
				using(StreamWriter sw = new StreamWriter(ms)){
                
					sw.Write(countrydescriptions);
					sw.Flush();
					ms.Position = 0;
					using(XmlReader reader = XmlReader.Create(ms, new XmlReaderSettings{ DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null })){
						countries = (CityConfiguration)xmlSerializer.Deserialize(reader);
					}
				}
			}
        
			return countries;
		}
        
		//Coordinates are given as a lat/long
		public City FindNearestCity(Vector2 coordinates){
			if(CityList.Count < 1){ return null; }
			City ret = CityList[0];
			// Distance is plain Euclidean in degrees, not along the globe: a city at longitude 179
			// is 358 units from a query at -179. The strict < keeps the earliest city on ties.
			float currRange = Vector2.Distance(ret.Coordinates, coordinates);
        
			foreach(var city in CityList){
            
				var tempRange = Vector2.Distance(city.Coordinates, coordinates);
				if(tempRange < currRange){ 
                
					ret = city;
					currRange = tempRange;
				}
			}
			return ret;
		}
    
		public City FindNearestCity(float latitude, float longitude){
			return FindNearestCity(new Vector2(latitude, longitude));
		}
    
		public City FindNearestCity(float[] coordinates){
			return FindNearestCity(new Vector2(coordinates[0], coordinates[1]));
		}
    
		/// <summary>
		/// Uses x and y only, matching the latitude, longitude, 1.0f layout of
		/// City.FloatCoordinates.
		/// </summary>
		public City FindNearestCity(Vector3 coordinates){
			return FindNearestCity(coordinates.x, coordinates.y);
		}
	}
}
