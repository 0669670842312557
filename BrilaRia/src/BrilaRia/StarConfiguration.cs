/*
 * Parses an XML star catalogue into a list of GalacticStar entries and holds one parsed instance
 * in a static slot, set and read through the two GalacticSystem overloads. Lookups by designation
 * go through a dictionary that is built from the list on the first FindStar call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

namespace BrilaRia
{
    // Enable deserialization
    [XmlRoot("StarConfiguration")]
    public class StarConfiguration
    {
        private static StarConfiguration _GalacticSystem;
        private Dictionary<string, GalacticStar> _GalaxyDictionary;
        private List<GalacticStar> _Stars;

        public StarConfiguration()
        {
            _GalaxyDictionary = new Dictionary<string, GalacticStar>();
        }

        [XmlArrayItem(Type = typeof(GalacticStar))]
        public List<GalacticStar> GalacticStarList
        {
            get { return _Stars; }
            set { _Stars = value; }
        }

        public static StarConfiguration GalacticSystem()
        {
            return _GalacticSystem;
        }

        public static void GalacticSystem(StarConfiguration starConfiguration)
        {
            _GalacticSystem = starConfiguration;
        }

        public GalacticStar FindStar(string starName)
        {
            // The dictionary is built lazily. If the list is empty, it stays empty and is rebuilt
            // on every call.
            if (_GalaxyDictionary.Count == 0)
            {
                CreateStarDictionary();
            }
            // Returns null for an unknown designation.
            return _GalaxyDictionary.ContainsKey(starName) ? _GalaxyDictionary[starName] : null;
        }

        public void CreateStarDictionary()
        {
            foreach (GalacticStar starItr in _Stars)
            {
                // When designations repeat, the first entry wins and later ones are skipped.
                if (!_GalaxyDictionary.ContainsKey(starItr.Designation))
                {
                    _GalaxyDictionary.Add(starItr.Designation, starItr);
                }
            }
        }

        /// <summary>
        /// The parameter holds the whole XML document text. It is written into a memory stream,
        /// which is rewound to the start before the serializer reads it.
        /// </summary>
        public static StarConfiguration Deserialize(string starDesignation)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(StarConfiguration));
            StarConfiguration starSystem;
            using (MemoryStream memoryStream = new MemoryStream(starDesignation.Length))
            {
                using (StreamWriter streamWriter = new StreamWriter(memoryStream))
                {
                    streamWriter.Write(starDesignation);
                    streamWriter.Flush();
                    memoryStream.Position = 0;
                    starSystem = (StarConfiguration)serializer.Deserialize(memoryStream);
                }
            }
            return starSystem;
        }
    }
}
