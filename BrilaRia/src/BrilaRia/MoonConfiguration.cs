using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.IO; 

namespace BrilaRia
{
	/// <summary>
    /// Moon configuration.
	/// </summary>
	[XmlRoot("MoonDescriptions")]
	public class MoonConfiguration
	{
		/// <summary>
		/// A reference variable to the moon configuration.
		/// </summary>
		private static MoonConfiguration mMoonConfiguration = null;

		/// <summary>
		/// The configuration dictionary.
		/// </summary>
		private Dictionary<string, Dictionary<string, Moon> > mMoonDictionary = null;

		/// <summary>
		/// The list of moons.
		/// </summary>
		private List<Moon> mMoonList = null;

		/// <summary>
		/// Constructor.
		/// </summary>
		public MoonConfiguration()
		{
			// One inner dictionary per parent name, each keyed by moon name; it stays empty until
			// InsertMoon or CreateMoonDictionary fills it.
			mMoonDictionary = new Dictionary<string,Dictionary<string, Moon>>();
		}

		/// <summary>
		/// Gets or sets the moon list.
		/// </summary>
		/// <value>The moon list.</value>
		[XmlArrayItem(Type = typeof(Moon))]
		public List<Moon> MoonList
		{
			get { return mMoonList; }
			set { mMoonList = value; }
		}

		/// <summary>
		/// The configuration object that references all moon descriptions.
		/// </summary>
		/// <returns>Moon configuration object.</returns>
		public static MoonConfiguration Moons()
		{
			return mMoonConfiguration;
		}

		/// <summary>
		/// Sets the Moon configuration object.
		/// </summary>
		/// <param name="pMoonConfiguration">Moon configuration object.</param>
		public static void Moons(MoonConfiguration pMoonConfiguration)
		{
			mMoonConfiguration = pMoonConfiguration;
		}

		/// <summary>
		/// Inserts the moons into the list of moons.
		/// </summary>
		/// <param name="pMoon">Moon.</param>
		public void InsertMoon(Moon pMoon)
		{
			if (mMoonDictionary.Count == 0 && mMoonList != null)
			{
				CreateMoonDictionary();
			}
			if (mMoonList == null)
			{
				mMoonList = new List<Moon>();	
			}

			//Is this moon already set in the system?
			//If not, let's create the sub-dictionary for it
			if (mMoonDictionary.ContainsKey(pMoon.ParentName) == false)
			{
				// A parent seen for the first time gets its own sub-dictionary here.
				Dictionary<string, Moon> moonDictionary = new Dictionary<string, Moon>();
				moonDictionary.Add(pMoon.MoonName, pMoon );
				mMoonDictionary.Add(pMoon.ParentName, moonDictionary); 
			}
			else
			{
				//If it was in the dictionary, let's see add this new moon
				mMoonDictionary[pMoon.ParentName].Add(pMoon.MoonName, pMoon);
			}

			mMoonList.Add(pMoon);
		}

		/// <summary>
		/// Finds the moon specified by the parent planet.
		/// </summary>
		/// <returns>The moon.</returns>
		/// <param name="pParent">Parent.</param>
		/// <param name="pMoonName">P moon.</param>
		public Moon FindMoon(string pParent, string pMoonName)
		{
			// The dictionary is built from the list on the first lookup, or by InsertMoon
			// if it is called first.
			if (mMoonDictionary.Count == 0)
			{
				CreateMoonDictionary();
			}

			if (mMoonDictionary.ContainsKey(pParent) && 
				mMoonDictionary[pParent] != null && 
				mMoonDictionary[pParent].ContainsKey(pMoonName))
			{
				return mMoonDictionary[pParent][pMoonName];
			}

			return null;
		}

		/// <summary>
		/// Finds the moon.
		/// </summary>
		/// <returns>The moon dictionary.</returns>
		/// <param name="pParent">Parent.</param>
		public Dictionary<string, Moon> FindMoon(string pParent)
		{
			if (mMoonDictionary.Count == 0)
			{
				CreateMoonDictionary();
			}

			if (mMoonDictionary.ContainsKey(pParent))
			{
				return mMoonDictionary[pParent];
			}

			return null;
		}

		/// <summary>
		/// Finds the moon by its name in the dictionary.
		/// </summary>
		/// <returns>The moon by name.</returns>
		/// <param name="pMoonName">Moon name.</param>
		public Moon FindMoonByName(string pMoonName)
		{
			if (mMoonDictionary.Count == 0)
			{
				CreateMoonDictionary();
			}

			// Searches every parent and returns the first match, in dictionary enumeration order,
			// when several parents have moons of the same name.
			foreach(KeyValuePair<string, Dictionary<string, Moon> > parentMoon in mMoonDictionary)
			{
				foreach(KeyValuePair<string, Moon> moonsData in parentMoon.Value)
				{
					if (moonsData.Key.Equals(pMoonName))
					{
						return moonsData.Value;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Creates the moon dictionary from moon list.
		/// </summary>
		public void CreateMoonDictionary()
		{
			// Throws if MoonList is null. Existing entries are kept, so duplicates in the list are
			// skipped rather than thrown.
			foreach (Moon moon in mMoonList)
			{
				//Is this moon already set in the system?
				//If not, let's create the sub-dictionary for it
				if (mMoonDictionary.ContainsKey(moon.ParentName) == false)
				{
					mMoonDictionary.Add(moon.ParentName, new Dictionary<string, Moon>() ); 
				}

				if (mMoonDictionary[moon.ParentName].ContainsKey(moon.MoonName) == false)
				{
					mMoonDictionary[moon.ParentName].Add(moon.MoonName, moon);
				}
			}
		}

	    /// <summary>
	    /// Deserialize the specified pMoonDescription.
	    /// </summary>
	    /// <param name="pMoonDescription">A string with XML tags and moon descriptions.</param>
		public static MoonConfiguration Deserialize(string pMoonDescription)
		{
			//Deserialze the Moon Descriptions
			XmlSerializer xmlSerializer = new XmlSerializer(typeof(MoonConfiguration));
			using(var streamtoRead = new MemoryStream(pMoonDescription.Length))
			{
			    using(var writer = new StreamWriter(streamtoRead))
				{
					writer.Write(pMoonDescription);
					writer.Flush();
					streamtoRead.Position = 0;
					// DTDs are rejected and no external resolver is used, as in the other
					// configurations.
					XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
					using(var reader = XmlReader.Create(streamtoRead, settings))
					{
						return (MoonConfiguration)xmlSerializer.Deserialize(reader);
					}
				}
			}
		}
	}
}
