using UnityEngine;
using System.Xml;
using System.Xml.Serialization; 
using System.Collections.Generic;
using System.IO; 

namespace BrilaRia
{
	/// <summary>
	/// Country.
	/// </summary>
	public class Country 
	{
		/// <summary>
		/// Each attribute stays a raw string exactly as read from the XML; nothing here parses
		/// population or area into numbers.
		/// </summary>
		private string _CountryCode = null;
		private string _CountryName = null;
		private string _Population = null;
		private string _North = null;
		private string _South = null;
		private string _East = null;
		private string _West = null;
		private string _Capital = null; 
		private string _Continent = null; 
		private string _AreaInSqKm = null;

		public Country() { }
		/// <summary>
		/// Gets or sets the country code.
		/// </summary>
		/// <value>The country code.</value>
		[XmlAttribute("countryCode")]
		public string CountryCode
		{
			get { return _CountryCode; }
			set { _CountryCode = value; }
		}

		/// <summary>
		/// Gets or sets the name of the country.
		/// </summary>
		/// <value>The name of the country.</value>
		[XmlAttribute("countryName")]
		public string CountryName
		{
			get { return _CountryName; }
			set { _CountryName = value; }
		}

		/// <summary>
		/// Gets or sets the population.
		/// </summary>
		/// <value>The population.</value>
		[XmlAttribute("population")]
		public string Population
		{
			get { return _Population; }
			set { _Population = value; }
		}


		/// <summary>
		/// Gets or sets the north.
		/// </summary>
		/// <value>The north.</value>
		[XmlAttribute("north")]
		public string North
		{
			get { return _North; }
			set { _North = value; }
		}


		/// <summary>
		/// Gets or sets the south.
		/// </summary>
		/// <value>The south.</value>
		[XmlAttribute("south")]
		public string South
		{
			get { return _South; }
			set { _South = value; }
		}


		/// <summary>
		/// Gets or sets the east.
		/// </summary>
		/// <value>The east.</value>
		[XmlAttribute("east")]
		public string East
		{
			get { return _East; }
			set { _East = value; }
		}

		/// <summary>
		/// Gets or sets the west.
		/// </summary>
		/// <value>The west.</value>
		[XmlAttribute("west")]
		public string West
		{
			get { return _West; }
			set { _West = value; }
		}

		/// <summary>
		/// Gets or sets the capital.
		/// </summary>
		/// <value>The capital.</value>
		[XmlAttribute("capital")]
		public string Capital
		{
			get { return _Capital; }
			set { _Capital = value; }
		}

		[XmlAttribute("continent")]
		public string Continent
		{
			get { return _Continent; }
			set { _Continent = value; }
		}

		/// <summary>
		/// Gets or sets the Area in square kilometers.
		/// </summary>
		/// <value>The Area  in sq km.</value>
		[XmlAttribute("areaInSqKm")]
		public string AreaInSqKm
		{
			get { return _AreaInSqKm; }
			set { _AreaInSqKm = value; }
		}
	}


	/// <summary>
	/// Country code decription objects.
	/// </summary>
	[XmlRoot("CountryDescriptions")]
	public class CountryConfiguration
	{

		/// <summary>
		/// Process-wide instance, set through EarthCountries(CountryConfiguration) and returned by
		/// EarthCountries(); it stays null until something sets it.
		/// </summary>
		private static CountryConfiguration mEarthCountries = null;

		//! List of countries
		private List<Country> mCountryList = null;

		//! Country dictionary
		private Dictionary<string, Country> mCountryDictionary = null;

		/// <summary>
		/// Initializes a new instance of the <see cref="BrilaRia.CountryConfiguration"/> class.
		/// </summary>
		public CountryConfiguration()
		{
			// The dictionary starts empty and is not filled by deserialization; FindCountry builds
			// it from the list on first use.
			mCountryDictionary = new Dictionary<string, Country>();
		}

		/// <summary>
		/// Gets or sets the country list.
		/// </summary>
		/// <value>The country list.</value>
		[XmlArrayItem(Type = typeof(Country))]
		public List<Country> CountryList
		{
			// XmlSerializer fills this list when it reads the XML, so it can stay null on an
			// object built in code.
			get { return mCountryList; }
			set { mCountryList = value; }
		}

		/// <summary>
		/// Gets or sets the country codes.
		/// </summary>
		/// <returns>The country codes.</returns>
		public static CountryConfiguration EarthCountries()
		{
			return mEarthCountries;
		}

		/// <summary>
		/// Gets or sets the country codes.
		/// </summary>
		/// <param name="countrydescriptions">Countrydescriptions.</param>
		public static void EarthCountries(CountryConfiguration countrydescriptions)
		{
			mEarthCountries = countrydescriptions;
		}

		/// <summary>
		/// Deserialize the CountryDescription object from an XML string.
		/// </summary>
		/// <param name="countrydescriptions">XML String - Country Description.</param>
		/// <returns>CountryDescription object</returns>
		public static CountryConfiguration Deserialize(string countrydescriptions)
		{
			//Deserialze the Country Descriptions
			XmlSerializer xmlSerializer = new XmlSerializer(typeof(CountryConfiguration));
			// The stream length is only an initial capacity from the character count; the stream
			// grows as the writer encodes.
			using(var streamtoRead = new MemoryStream(countrydescriptions.Length))
			{
			    using(var writer = new StreamWriter(streamtoRead))
				{
					writer.Write(countrydescriptions);
					// Flush before rewinding, or the buffered text never reaches the stream and
					// the reader sees an empty document.
					writer.Flush();
					streamtoRead.Position = 0;
					// DTDs are rejected and no external resolver is used, so the XML text cannot
					// pull in outside entities or files.
					XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
					using(var reader = XmlReader.Create(streamtoRead, settings))
					{
						return (CountryConfiguration)xmlSerializer.Deserialize(reader);
					}
				}
			}
		}

		/// <summary>
		/// Inserts the country. This will look for the country in the current dictionary.
		/// </summary>
		/// <param name="country">Country.</param>
		public void InsertCountry(Country country )
		{
			// CountryName is the key, so a second country with the same name is silently ignored,
			// and a null name throws.
			if (mCountryDictionary.Count == 0)
			{
				CreateCountryDictionary();
			}
			if (mCountryDictionary.ContainsKey(country.CountryName) == false)
			{
				//Since it isn't in the country dictionary, we should add it
				mCountryList.Add(country);
				// The list and the dictionary are updated together so that both hold the same
				// entries.
				mCountryDictionary.Add(country.CountryName, country);
			}
		}

		/// <summary>
		/// Finds the country.
		/// </summary>
		/// <returns>The country.</returns>
		/// <param name="countryname">Countryname.</param>
		public Country FindCountry(string countryname)
		{
			// An empty dictionary is read as "not built yet"; a configuration with no countries
			// rebuilds on every call.
			if (mCountryDictionary.Count == 0)
			{
				CreateCountryDictionary();
			}

			return mCountryDictionary.ContainsKey(countryname) ? mCountryDictionary[countryname] : null;
		}

		/// <summary>
		/// Creates the country dictionary.
		/// </summary>
		public void CreateCountryDictionary()
		{
			// Throws if CountryList is null. On a duplicate name the first entry in the list wins.
			foreach (Country country in mCountryList)
			{
				if (mCountryDictionary.ContainsKey(country.CountryName) == false)
				{
					mCountryDictionary.Add(country.CountryName, country);
				}
			}
		}
	}
}
