using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

namespace BrilaRia
{
    /// <summary>
    /// Contains a lot of the use ful methods
    /// </summary>
    public static class UtilityMethods
    {
        //Check if email is valid
        private const string _EmailPattern = @"^([\w\.+-]+)@((?:[\w]+\.){1,})([\w]+)$";

        /// <summary>
        /// Uses regex to check if valid
        /// Needs to have an ex: x@x.x
        /// </summary>
        /// <param name="email"></param>
        /// <returns></returns>
        public static bool IsEmail(string email)
        {
            Regex regularExpression = new Regex(_EmailPattern);
            return regularExpression.IsMatch(email);
        }


        /// <summary>
        /// Returns a string that identifies the coordinates of an spaceobject
        /// </summary>
        /// <param name="spaceObject"></param>
        /// <returns></returns>
        public static string SOMarkerCoordinate(SpaceObject spaceObject)
        {
            // Coordinates must hold at least two entries.
            return "SOMarker " + spaceObject.CenterOfGravity + " " + spaceObject.Coordinates[0] + " " + spaceObject.Coordinates[1];
        }

        /// <summary>
        /// Give the a type, and it will return an object of that type
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static UnityEngine.Object GetAnyObjectOfType(Type type)
        {
            // FindObjectsOfTypeAll also returns inactive objects and assets. The first one found
            // is returned, or null when there are none.
            UnityEngine.Object[] objs = Resources.FindObjectsOfTypeAll(type);
            foreach (UnityEngine.Object obj in objs)
            {
                return obj;
            }
            return null;
        }

        /// <summary>
        /// Coroutine that waits for the given time and then invokes the action
        /// </summary>
        /// <param name="time"></param>
        /// <param name="action"></param>
        /// <returns></returns>
        private static System.Collections.IEnumerator DelayIEnumerator(float time, Action action)
        {
            yield return new WaitForSeconds(time);
            action();
        }

        /// <summary>
        /// The coroutine runs on `with`, so disabling or destroying it before the delay ends means
        /// the action never runs.
        /// </summary>
        public static void Delay(MonoBehaviour with, float time, System.Action action)
        {
            with.StartCoroutine(DelayIEnumerator(time, action));
        }

        /// <summary>
        /// Randomizes the contents of a string[]
        /// </summary>
        /// <param name="array"></param>
        /// <returns></returns>
        public static string[] RandomizeStringArray(string[] array)
        {
            //Basic case
            if (array.Length <= 1)
            {
                return array;
            }

            //Recursive case
            string[] arrayMinusOne = new string[array.Length - 1];
            // One random element is placed first and the rest are shuffled recursively, so every
            // order is equally likely. Recursion depth is the array length, and arrays of length 0
            // or 1 come back as the same instance.
            int randIndex = UnityEngine.Random.Range(0, array.Length);

            //Create a duplicate of the array minus the data in randIndex
            for (int i = 0, j = 0; i < array.Length; i++)
            {
                if (i == randIndex)
                {
                    continue;
                }

                arrayMinusOne[j++] = array[i];
            }

            //Call the recursive function
            string[] arrayMinusOneShuffled = RandomizeStringArray(arrayMinusOne);

            //Add the data in randIndex to the position 0
            string[] shuffledArray = new string[array.Length];

            shuffledArray[0] = array[randIndex];
            for (int i = 0; i < arrayMinusOneShuffled.Length; i++)
            {
                shuffledArray[i + 1] = arrayMinusOneShuffled[i];
            }

            return shuffledArray;
        }

        /// <summary>
        /// Set the layer of the gameobject and its children
        /// </summary>
        /// <param name="spaceObject"></param>
        /// <param name="newLayer"></param>
        public static void SetLayerRecursively(GameObject spaceObject, int newLayer)
        {
            spaceObject.layer = newLayer;

            // Recursion covers every descendant, not just direct children.
            foreach (Transform child in spaceObject.transform)
            {
                SetLayerRecursively(child.gameObject, newLayer);
            }
        }

        /// <summary>
        /// Encrypts a string --> Moves its content X places
        /// </summary>
        /// <param name="originalText"></param>
        /// <returns></returns>
        public static string WeakEncryption(string originalText)
        {
            string encryptedText = string.Empty;
            foreach (char c in originalText)
            {
                // Each char is shifted up by 3 code units with no wrap-around, so subtracting 3
                // restores it.
                encryptedText += (char)(c + 3);
            }
            return encryptedText;
        }

        /// <summary>
        /// Removes the namespace of an XML file
        /// </summary>
        /// <param name="memoryStream"></param>
        /// <returns></returns>
        public static string RemoveNameSpace(MemoryStream memoryStream)
        {
            // The bytes are decoded as UTF-8.
            return RemoveNameSpace(Encoding.UTF8.GetString(memoryStream.ToArray()));
        }

        /// <summary>
        /// Removes the namespace of an XML file
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        public static string RemoveNameSpace(string xml)
        {
            // Only this exact declaration, including its CRLF, is removed; any other form is left
            // in place.
            xml = xml.Replace("<?xml version=\"1.0\" encoding=\"Windows-1252\"?>\r\n", string.Empty);
            xml = xml.Replace("xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"", string.Empty);
            return xml;
        }

        /// <summary>
        /// Reads SpaceObject Data From an XML file and returns a spaceobject
        /// </summary>
        /// <param name="spaceObjectType"></param>
        /// <returns></returns>
        public static SpaceObject ReadFromXML(TextAsset spaceObjectType)
        {
            try
            {
                // Returning here before the try body can fail means the catch below only ever sees
                // a non-null asset.
                if (spaceObjectType == null)
                {
                    return null;
                }


                XmlSerializer serializer = new XmlSerializer(typeof(SpaceObject));

                SpaceObject obj;

                // The capacity is only a starting size; the stream grows as the writer needs.
                using (var stream = new MemoryStream(spaceObjectType.text.Length))
                {
                    using (var writer = new StreamWriter(stream))
                    {
                        writer.Write(spaceObjectType.text);
                        writer.Flush();
                        // Rewinds so the reader starts at the first byte written.
                        stream.Position = 0;

                        // DTDs are prohibited and no external resources are resolved while
                        // parsing.
                        using (XmlReader reader = XmlReader.Create(stream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
                        {
                            obj = (SpaceObject)serializer.Deserialize(reader);
                        }
                    }
                }

                //Set some default values;
                obj.SetDefaultValues();

                return obj;
            }
            catch 
            {
                // Any failure, including one in SetDefaultValues, is logged and yields null.
                Debug.LogError("Error reading XML of SpaceObjectType: " + spaceObjectType.name);
                return null;
            }
        }

        /// <summary>
        /// Create a disc of x points using 2 radii (alternating) and a inclination angle
        /// The return is an array of Vector3 with worldPos + POI(with radii & angle calculated)
        /// </summary>
        /// <param name="position"></param>
        /// <param name="rotation"></param>
        /// <param name="radius1"></param>
        /// <param name="radius2"></param>
        /// <param name="inclination"></param>
        /// <param name="number"></param>
        /// <param name="inclinationAxis"></param>
        /// <returns></returns>
        public static Vector3[] CreateDisc(Vector3 position, Quaternion rotation, Vector2 radius1, Vector2 radius2, float inclination, int number, Vector3 inclinationAxis)
        {
            // Points are evenly spaced, e.g. 4 points at 0°, 90°, 180° and 270°, with radius1 on
            // even indices and radius2 on odd ones.
            Vector3[] POIs = new Vector3[number];

            //Length of interveral;
            float interval = (Mathf.PI * 2) / number;

            //Create a point position an array
            for (int i = 0; i < number; i++)
            {
                //Alternating radiis
                Vector2 currentRadi = i % 2 == 0 ? radius1 : radius2;

                //Calc the current Angle
                float currentAngle = i * interval;

                //X = xcoscurrentangle-yz, Y = ycoscurrentangle-zx, Z = zcoscurrentAngle-xy + incnlinAngle
                POIs[i] = position + Quaternion.AngleAxis(inclination, inclinationAxis) * rotation * new Vector3(Mathf.Sin(currentAngle) * currentRadi.x, 0, Mathf.Cos(currentAngle) * currentRadi.y);
            }

            return POIs;
        }

        /// <summary>
        /// Create a disc of x points with the same radius and an inclination angle0
        /// The return is an array of Vector3 with worldPos + POI(with radii & angle calculated)
        /// </summary>
        /// <param name="position"></param>
        /// <param name="rotation"></param>
        /// <param name="radius1"></param>
        /// <param name="radius2"></param>
        /// <param name="inclination"></param>
        /// <param name="numberOfPoints"></param>
        /// <returns></returns>
        public static Vector3[] CreateDisc(Vector3 position, Quaternion rotation, Vector2 radius1, Vector2 radius2, float inclination, int numberOfPoints)
        {
            // Unlike the overload above, this one tilts about -right by inclination and then turns
            // 90° about up.
            Vector3[] POIs = new Vector3[numberOfPoints];

            //Length of interveral
            float interval = (Mathf.PI * 2) / numberOfPoints;

            //Create a point position an array
            for (int i = 0; i < numberOfPoints; i++)
            {
                //Alternating radiis
                Vector2 currentRadi = i % 2 == 0 ? radius1 : radius2;

                //Calc the current Angle
                float currentAngle = i * interval;

                //X = xcoscurrentangle-yz, Y = ycoscurrentangle-zx, Z = zcoscurrentAngle-xy + incnlinAngle
                POIs[i] = position + Quaternion.AngleAxis(90, Vector3.up) * Quaternion.AngleAxis(inclination, -Vector3.right) * rotation * new Vector3(Mathf.Sin(currentAngle) * currentRadi.x, 0, Mathf.Cos(currentAngle) * currentRadi.y);
            }

            return POIs;
        }

        /// <summary>
        /// Converts a lat-, long-coordinate and height to a (x ,y, z) vector
        /// Cooridinates in the form of [latitude, longitude, height]
        /// Using the simplified formula for coordinates on a Sphere
        /// x = radius * cos(latitude) * cos(longitude)
        /// y = radius * sin(longitude)
        /// z = rafius * cos(latitude) * sin(longitude)"
        /// </summary>
        /// <param name="coordinates"></param>
        /// <returns></returns>
        public static Vector3 CoordinatesToPosition(float[] coordinates)
        {        
            return CoordinatesToPosition(coordinates[0], coordinates[1], coordinates[2]);
        }

        /// <summary>
        /// Converts a lat-, long-coordinate and height to a (x ,y, z) vector
        /// Cooridinates in the form of [latitude, longitude, height]
        /// Using the simplified formula for coordinates on a Sphere
        /// x = radius * cos(latitude) * cos(longitude)
        /// y = radius * sin(longitude)
        /// z = rafius * cos(latitude) * sin(longitude)"
        /// </summary>
        /// <param name="latitude"></param>
        /// <param name="longitude"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        public static Vector3 CoordinatesToPosition(float latitude, float longitude, float height = 1)
        {
            float x = 0;
            float y = 0;
            float z = 0;

            //Calculate Y position
            if (latitude > 0)
            {
                // Both branches give height * sin(latitude), e.g. latitude 30 and height 2 give y
                // = 1.
                y = (height * Mathf.Sin(latitude * Mathf.PI / 180));
            }
            else
            {
                y = -(height * Mathf.Sin(Math.Abs(latitude) * Mathf.PI / 180));
            }

            //Trim the long
            longitude = ((longitude + 450) % 360);

            //Calc x & z
            if (longitude >= 0 && longitude < 90)
            {
                // Longitude was shifted by 450 (360 + 90) mod 360, so longitude 0 becomes 90,
                // takes the next branch and points along +z.
                z = height * Mathf.Cos(Math.Abs(latitude) * Mathf.PI / 180) * Mathf.Cos((90 - longitude) * Mathf.PI / 180);
                x = (height * Mathf.Cos(Math.Abs(latitude) * Mathf.PI / 180)) * Mathf.Sin((90 - longitude) * Mathf.PI / 180);
            }
            else if (longitude >= 90 && longitude < 180)
            {
                z = (height * Mathf.Cos(Math.Abs(latitude) * Mathf.PI / 180)) * Mathf.Cos((longitude - 90) * Mathf.PI / 180);
                x = -(height * Mathf.Cos(Math.Abs(latitude) * Mathf.PI / 180) * Mathf.Sin((longitude - 90) * Mathf.PI / 180));
            }
            else if (longitude >= 180 && longitude < 270)
            {
                z = -(height * Mathf.Cos(Math.Abs(latitude) * Mathf.PI / 180)) * Mathf.Cos((270 - longitude) * Mathf.PI / 180);
                x = -(height * Mathf.Cos(Math.Abs(latitude) * Mathf.PI / 180)) * Mathf.Sin((270 - longitude) * Mathf.PI / 180);
            }
            else if (longitude >= 270 && longitude < 360)
            {
                z = -(height * Mathf.Cos(Math.Abs(latitude) * Mathf.PI / 180)) * Mathf.Cos((longitude - 270) * Mathf.PI / 180);
                x = height * Mathf.Cos(Math.Abs(latitude) * Mathf.PI / 180) * Mathf.Sin((longitude - 270) * Mathf.PI / 180);
            }

            //Return the coordinate
            return new Vector3(x, y, z);
        }
        
        // Converts a position to [latitude, longitude, height] using a sphere map
        public static float[] PositionToCoordinates(Vector3 position)
        {
            // Latitude is 90° minus the angle from +y, and longitude is measured so that +z gives
            // 0, matching CoordinatesToPosition. Height is the vector's length.
            Vector3 unitVector = Vector3.Normalize(position);
            Vector2 lat_longRadian;

            lat_longRadian.x = Mathf.Acos(unitVector.y);
            lat_longRadian.y = Mathf.Atan2(unitVector.z, unitVector.x);

            Vector2 lat_long = lat_longRadian * Mathf.Rad2Deg;
            lat_long.x = 90 - lat_long.x;
            lat_long.y -= 90;

            return new float[3] { lat_long.x, lat_long.y, position.magnitude  };
        }

        /// <summary>
        /// Destroy a gameobjects children
        /// </summary>
        /// <param name="transform"></param>
        public static void DestroyChildren(Transform transform)
        {
            // Children are collected first because destroying them while iterating the transform
            // would change the list being walked.
            List<Transform> children = new List<Transform>();
            //Fill the list
            foreach (Transform child in transform) //Transforms are hierachi, so the order will be 1,2,3...
            {
                children.Add(child);
            }
            //Destroy them all
            foreach (Transform child in children)
            {
                // DestroyImmediate removes each child at once rather than at the end of the frame.
                UnityEngine.Object.DestroyImmediate(child.gameObject);
            }
        }

        /// <summary>
        /// Searches for a child with a specific name
        /// </summary>
        /// <param name="transform"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static Transform SearchChildRecursive(this Transform transform, string name)
        {
            // Depth-first search that includes the transform itself and returns the first match,
            // or null.
            if (transform.name == name)
            {
                return transform;
            }
            else
            {
                for (int i = 0; i < transform.childCount; i++)
                {
                    Transform child = SearchChildRecursive(transform.GetChild(i), name);
                    if (child != null)
                    {
                        return child;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Gets a List of transforms child to a given parent, you can chose to filter by name; Filter by null to get all children
        /// </summary>
        /// <param name="transform"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static List<Transform> GetTranformListByName(Transform transform, string name)
        {
            //Create list
            List<Transform> planets = new List<Transform>();

            //Search for planets
            for (int i = 0; i < transform.childCount; i++)
            {
                Transform child = transform.GetChild(i);

                // Only direct children are checked, and a null or empty name returns all of them.
                if (string.IsNullOrEmpty(name) || child.name.Contains(name))
                {
                    planets.Add(child.gameObject.transform);
                }
            }

            return planets;
        }
    }
}
