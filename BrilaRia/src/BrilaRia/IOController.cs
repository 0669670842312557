/*
 * Sends player, space object, contract, score and equation storage either to DatabaseController or
 * to per-player files, depending on the static Online flag. Local files sit in a folder named
 * after the player id under Application.persistentDataPath. Player.dat holds the player as XML
 * text and pw.dat holds the password. SpaceObjects.dat and Contracts.dat hold ";"-terminated id
 * lists, and each id names a file holding one length-prefixed XML string. _Path is shared state
 * set by SetPlayerPasswordLocal, LoadPlayerLocal or LoadContracts, so one of these must run before
 * the other local reads and writes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using System.Text;
using UnityEngine.SceneManagement;
using Sirenix.Serialization;
using System.Net;
using System.Net.Mail;

namespace BrilaRia
{
	public static class IOController
	{
		private static StreamWriter _LogFile = null;

		public const int MAXFAILEDDBACCESSATTEMPTS = 3;

		/// <summary>
		/// The player folder, ending in a slash (persistentDataPath + "/" + id + "/"). Every local
		/// file name is appended straight onto it.
		/// </summary>
		private static string _Path;

		public static bool JustLoggedIn = false;

        /// <summary>
        /// When true, storage goes through DatabaseController.Instance; when false, it uses local
        /// files. GetPublicIP clears this flag when its request fails.
        /// </summary>
        public static bool Online = false;

		/// <summary>
		/// Set by LoadSpaceObjectsLocal once the local files are read; the online load path never
		/// sets it.
		/// </summary>
		public static bool FinishedLoadingSpaceObjects = false;

        public static string ExistingSession;

        /// <summary>
        /// The current player. Many methods read Player.Id, so it must be set first by
        /// LoadPlayerLocal or LoadPlayerFromLocalDB.
        /// </summary>
        public static Player Player;

        public static List<SpaceObject> SpaceObjectList;        

        public static List<List<object>> RunCommand(String command)
        {
			return null;
        }

		/// <summary>
		/// Doubles single quotes so the value can sit inside a quoted SQL literal, so O'Neil
		/// becomes O''Neil. Null is returned as null.
		/// </summary>
		private static string SqlEscape(string value)
		{
			if (value == null)
				return null;

			return value.Replace("'", "''");
		}

		/// <summary>
		/// Acts only when online, and only the email reaches InsertNewPlayer; the username is not
		/// passed on.
		/// </summary>
		public static void CreatePlayer(string username, string email, UILabel warningLabel)
		{
            if(Online)
                DatabaseController.Instance.InsertNewPlayer(email, warningLabel);
		}

		/// <summary>
		/// Online, it stores the WeakEncryption of the password in the Player row. Offline, it
		/// creates the player folder, writes Player.dat, then writes the password to pw.dat as a
		/// length-prefixed string, which LocalPlayerPasswordCorrect reads back.
		/// </summary>
		public static void SetPlayerPasswordLocal(string password)
		{
            if (Online)
                RunCommand("UPDATE Player SET Password='" + SqlEscape(UtilityMethods.WeakEncryption(password)) + "' WHERE PlayerId='" + SqlEscape(Player.Id) +  "'");
            else
            {
                // Sets the shared _Path that SavePlayerLocal and the write below both use, so it
                // has to come first.
                _Path = Application.persistentDataPath + "/" + Player.Id + "/";

                if (!System.IO.Directory.Exists(_Path))
                    System.IO.Directory.CreateDirectory(_Path);

                SavePlayerLocal();

                // FileMode.Create truncates any earlier pw.dat.
                using (BinaryWriter passwordBinary = new BinaryWriter(File.Open(_Path + "pw.dat", FileMode.Create)))
                {
                    passwordBinary.Write(password);
                }

                Debug.Log("New player was created at " + _Path + Player.Id);
            }
		}

		/// <summary>
		/// Returns true when any row comes back for that id.
		/// </summary>
		public static bool UsernameExistsLocalDb(string newUsername)
		{
            List<List<object>> db_result = RunCommand("SELECT PlayerID FROM Player WHERE PlayerID='" + SqlEscape(newUsername) + "'");
            
			if(db_result.Count == 0)
				return false;
			else
				return true;
		}

		public static void SetUsernameLocal(string newUsername)
		{
            RunCommand("UPDATE Player SET PlayerId='" + SqlEscape(newUsername) + "' WHERE PlayerId='" + SqlEscape(Player.Id) + "'");
		}

		/// <summary>
		/// Gives the best score per company for the statistic, highest first, at most ten.
		/// excludeZero drops rows whose score is 0.
		/// </summary>
		public static List<List<object>> GetHighScoresLocalDB(string statistic, bool excludeZero = true)
		{
			if(excludeZero)
				return RunCommand("SELECT DISTINCT TOP(10) CompanyName, MAX(Score) AS SCORE FROM TopScores WHERE Statistic = '" + SqlEscape(statistic) + "' AND SCORE <> 0 GROUP BY CompanyName ORDER BY SCORE DESC");
			else
				return RunCommand("SELECT DISTINCT TOP(10) CompanyName, MAX(Score) AS SCORE FROM TopScores WHERE Statistic = '" + SqlEscape(statistic) + "' GROUP BY CompanyName ORDER BY SCORE DESC");
		}

		public static List<List<object>> ValidatePlayerLocalDB(string username, string password)
		{
            // The password goes through UtilityMethods.WeakEncryption before the compare, matching
            // how SetPlayerPasswordLocal stores it online. The rows carry ExistingSession and
            // Version.
            return RunCommand("SELECT ExistingSession, Version FROM Player WHERE PlayerId='" + SqlEscape(username) + "' AND Password='" + SqlEscape(UtilityMethods.WeakEncryption(password)) + "'");
		}

		public static void LoadPlayerFromLocalDB(string playerId)
		{
            try
            {
                List<List<object>> dbResult = RunCommand("SELECT Player FROM Player WHERE PlayerId='" + SqlEscape(playerId) + "'");
                string xml = dbResult[0][0].ToString();

                // A stored value of "new" marks a row with no player data yet. A fresh Player is
                // built and saved at once through SavePlayer.
                if(xml.Equals("new"))
                {
                    Player = new Player(playerId);
                    SavePlayer();
                }

                else
                {
                    // Otherwise the column holds the player XML, which is encoded as UTF-8 and
                    // deserialized.
                    XmlSerializer serializer = new XmlSerializer(typeof(Player));
                    UTF8Encoding encoding = new UTF8Encoding();
                    MemoryStream stream = new MemoryStream(encoding.GetBytes(xml));
                    Player = (Player)serializer.Deserialize(stream);
                }

            } 

            catch(Exception e)
            {
                // Any failure, including an empty result, is only logged and leaves Player
                // unchanged.
                Debug.LogError("Could not load player from database: " + e);
            }
		}
           
		public static void SavePlayer()
		{
			// The offline branch writes Player.dat under _Path, which must already be set.
			if(!Online)
				SavePlayerLocal();
			else
			{
                DatabaseController.Instance.UpdatePlayer();
			}
		}

		public static void UpdatePlayerColumn(string column, string value)
		{
            if(Online)
                DatabaseController.Instance.UpdateNewPlayerColumn(column, value);
		}

		public static List<SpaceObject> LoadSpaceObjects()
		{
			if(!Online)
				return LoadSpaceObjectsLocal();
			else
				return DatabaseController.Instance.GetSpaceObjects();
		}

		public static void AddSpaceObject(SpaceObject spaceObject, string aquiredBy = "")
		{
			try
			{
				// Id "0" is skipped entirely: it is neither added to the controller's list nor
				// stored.
				if(spaceObject.ObjectId == "0")
					return;

                // The object joins SpaceObjectController's list before storing. If storing fails,
                // the error is rethrown wrapped, with the list already updated.
                SpaceObjectController.AddSpaceObjectToList(spaceObject);

                if (!Online)
                    AddSaveLocal(spaceObject);
                else
                    DatabaseController.Instance.InsertSpaceObject(spaceObject);
			}

			catch(Exception e)
			{
				throw new Exception(e.ToString(), e);
			}
		}

		public static void SaveSpaceObject(SpaceObject spaceObject, bool startingAction = false)
		{
			try{
                // Drops any object with the same id and appends the new one. The list keeps one
                // entry per id, and the saved object moves to the end.
                SpaceObject existingObject = SpaceObjectList.Find(x => x.ObjectId == spaceObject.ObjectId);
                if (existingObject != null)
                    SpaceObjectList.Remove(existingObject);

                SpaceObjectList.Add(spaceObject);

				// Id "0" lives in memory only: it is updated in SpaceObjectList but never written.
				if(spaceObject.ObjectId == "0")
					return;

				if(!Online)
					AddSaveLocal(spaceObject);
				else
				{
                    DatabaseController.Instance.UpdateSpaceObject(spaceObject);
				}
			}

			catch(Exception e)
			{
				// Failures are logged rather than thrown, unlike in AddSpaceObject.
				Debug.LogError(e.ToString());
			}
		}

		public static void RemoveSpaceObject(SpaceObject spaceObject)
		{
            SpaceObject existingObject = SpaceObjectList.Find(x => x.ObjectId == spaceObject.ObjectId);
            if (existingObject != null)
                SpaceObjectList.Remove(existingObject);

			// As in SaveSpaceObject, id "0" is removed from the list but has nothing stored to
			// delete.
			if(spaceObject.ObjectId == "0")
				return;
			
			if(Online)
				DatabaseController.Instance.RemoveSpaceObject(spaceObject.ObjectId);
			else
				RemoveLocal(spaceObject.ObjectId);
		}

		public static List<Contract> LoadContracts()
		{
			List<Contract> result = new List<Contract>();
            // Resets _Path from Player.Id, which also prepares the folder that AddContract and
            // SaveContract write into.
            _Path = Application.persistentDataPath + "/" + Player.Id + "/";

			if(!Online)
			{
				try
				{
					if(File.Exists(_Path + "Contracts.dat"))
					{
						
						string text;
						StreamReader reader = new StreamReader(_Path + "Contracts.dat");
						text = reader.ReadToEnd();
						reader.Close();

						string[] contracts = text.Split(';');

						// The index ends with ";", so the last split element is empty and the loop
						// stops before it. For "a;b;" the split gives a, b and an empty string,
						// and only files a and b are read.
						for(int i = 0; i < contracts.Length - 1; i++)
						{
							// Line breaks are stripped because RemoveContractLocal rewrites the
							// index with WriteLine.
							string contractId = contracts[i].Replace("\r", string.Empty).Replace("\n", string.Empty);

							using(BinaryReader contractBinary = new BinaryReader(File.Open(_Path + contractId, FileMode.Open)))
							{
								string xml = contractBinary.ReadString();

								XmlSerializer serializer = new XmlSerializer(typeof(Contract));
								UTF8Encoding encoding = new UTF8Encoding();
								MemoryStream stream = new MemoryStream(encoding.GetBytes(xml));
								Contract loadedContract = (Contract)serializer.Deserialize(stream);
								result.Add(loadedContract);
							}
						}
			
					}
					else
					{
						// A missing index is created empty, so later appends in AddContract have a
						// file to extend.
						using(StreamWriter contractsBinaryW = new StreamWriter(File.Open(_Path + "Contracts.dat", FileMode.Create)))
						{
							contractsBinaryW.Write(string.Empty);
						}
					}
					
				}
				catch
				{
					// Any failure is logged, and the contracts read up to that point are returned.
					Debug.LogError("Failed to load contracts from file system.");
				}

				return result;
			}
			else
				return DatabaseController.Instance.GetContracts();
		}

		public static void AddContract(Contract contract)
		{
			try
			{

				if (!Online)
				{

					// Appends "id;" to the index, then writes the contract's own file through
					// SaveContract.
					using(StreamWriter contractsBinary = new StreamWriter(File.Open(_Path + "Contracts.dat", FileMode.Append)))
					{
						contractsBinary.Write(contract.ContractId + ";");
					}	

					SaveContract(contract);
				}
				else
					DatabaseController.Instance.InsertContract(contract);
			}
			catch(Exception e)
			{
				throw new Exception(e.ToString(), e);
			}
		}


		public static void SaveContract(Contract contract)
		{
			try
			{
				if(!Online)
				{
					MemoryStream stream = new MemoryStream();
					XmlSerializer x = new XmlSerializer(typeof(Contract));
					x.Serialize(stream, contract);

					string xml = UtilityMethods.RemoveNameSpace(stream);

					// FileMode.Create replaces any earlier file for this contract id.
					using(BinaryWriter contractBinaryW = new BinaryWriter(File.Open(_Path + contract.ContractId, FileMode.Create)))
					{  
						contractBinaryW.Write(xml);
					}
				}
				else
				{
					DatabaseController.Instance.UpdateContract(contract);
				}
			}
			catch(Exception e)
			{
				Debug.LogError(e.ToString());
			}
		}

		public static void RemoveContract(string contractId)
		{
			if(!Online)
				RemoveContractLocal(contractId);
			else
				DatabaseController.Instance.RemoveContract(contractId);
		}


		public static void AddEquationToDatabase(string questionType, string question, string answer, bool correct)
		{
            if(Online)
                DatabaseController.Instance.AddEquation(questionType, question, answer, correct);
		}

		public static void AddHighScore(string statistic, string score)
		{
			if(!Online)
				return;

			DatabaseController.Instance.InsertHighScore(statistic, score);
		}


		private static bool LocalPlayerPasswordCorrect(string playerId, string password)
		{
			string truePassword;

			// Reads pw.dat from _Path, so _Path must already point at this player's folder;
			// playerId itself is not used here.
			using(BinaryReader passwordBinary = new BinaryReader(File.Open(_Path + "pw.dat", FileMode.Open)))
			{
				truePassword = passwordBinary.ReadString();
			}

			return (truePassword == password);
		}

		public static bool LoadPlayerLocal(string playerId, string password)
		{
            _Path = Application.persistentDataPath + "/" + playerId + "/";

			// No Player.dat means a new player: a fresh Player is made and true is returned
			// without checking the password.
			if(!File.Exists(_Path + "Player.dat"))
			{
				Player = new Player(playerId);
			}
			else
			{
				// A wrong password returns false before anything is loaded.
				if(!LocalPlayerPasswordCorrect(playerId, password))
					return false;

				string xml;

                StreamReader playerTextReader = new StreamReader(_Path + "Player.dat");
                xml = playerTextReader.ReadToEnd();

                XmlSerializer serializer = new XmlSerializer(typeof(Player));
                UTF8Encoding encoding = new UTF8Encoding();
                MemoryStream stream = new MemoryStream(encoding.GetBytes(xml));
                Player = (Player)serializer.Deserialize(stream);

                playerTextReader.Close();
				
			}
			
			return true;
		}

		private static void SavePlayerLocal()
		{
            MemoryStream stream = new MemoryStream();
            XmlSerializer x = new XmlSerializer(typeof(Player));
            x.Serialize(stream, Player);

            string xml = UtilityMethods.RemoveNameSpace(stream);


            // This StreamWriter overwrites Player.dat as a whole.
            StreamWriter playerText = new StreamWriter(_Path + "Player.dat");
            playerText.WriteLine(xml);
            playerText.Close();
		}


		private static List<SpaceObject> LoadSpaceObjectsLocal()
		{
			List<SpaceObject> result = new List<SpaceObject>();

			// Every split element is tried. The empty one after the last ";" names the folder
			// itself, which File.Exists rejects for a directory, so it is skipped.
			string[] indexes = GetLocalSpaceObjectsIndex().Split(';');
			for(int i = 0; i < indexes.Length; i++)
			{
				if(File.Exists(_Path + indexes[i]))
				{
					string xml;

					using(BinaryReader spaceObjectBinary = new BinaryReader(File.Open(_Path + indexes[i], FileMode.Open)))
					{
						xml = spaceObjectBinary.ReadString();
					}

					XmlSerializer serializer = new XmlSerializer(typeof(SpaceObject));
					UTF8Encoding encoding = new UTF8Encoding();
					MemoryStream stream = new MemoryStream(encoding.GetBytes(xml));
					SpaceObject loadedSpaceObject = (SpaceObject)serializer.Deserialize(stream);

					result.Add(loadedSpaceObject);
				}
			}

			FinishedLoadingSpaceObjects = true;
			return result;
		}

        public static void AddSaveLocal(SpaceObject spaceObject)
		{
			MemoryStream stream = new MemoryStream();
			XmlSerializer x = new XmlSerializer(typeof(SpaceObject));
			x.Serialize(stream, spaceObject);

			string xml = UtilityMethods.RemoveNameSpace(stream);

			// A new id gets its own file and is appended to the index; an existing id is rewritten
			// in place.
			if(!File.Exists(_Path + spaceObject.ObjectId))
			{
				using(BinaryWriter spaceObjectBinary = new BinaryWriter(File.Open(_Path + spaceObject.ObjectId, FileMode.Create)))
				{
					spaceObjectBinary.Write(xml);
				}

				string indexes = GetLocalSpaceObjectsIndex();

				WriteLocalSpaceObjectsIndex(indexes + spaceObject.ObjectId + ";");
			}
			else
			{
				// FileMode.Open does not truncate the file. ReadString reads only the
				// length-prefixed string, so bytes left over from a longer earlier version are
				// never read.
				using(BinaryWriter spaceObjectBinaryWrite = new BinaryWriter(File.Open(_Path + spaceObject.ObjectId, FileMode.Open)))
				{
					spaceObjectBinaryWrite.Write(xml);
				}
			}
		}

		public static void RemoveLocal(string objectId)
		{
			// File.Delete does not throw when the file is absent. The "id;" entry is then cut out
			// of the index string.
			File.Delete(_Path + objectId);

			string indexes = GetLocalSpaceObjectsIndex();
			string newIndex = indexes.Replace(objectId + ";", string.Empty);

			WriteLocalSpaceObjectsIndex(newIndex);
		}

		private static string GetLocalSpaceObjectsIndex()
		{
			string result = string.Empty;
			if(!File.Exists(_Path + "SpaceObjects.dat"))
				return string.Empty;
			else
			{
				StreamReader reader = new StreamReader(_Path + "SpaceObjects.dat");
				result = reader.ReadToEnd();
				reader.Close();
				// Line breaks are stripped because WriteLocalSpaceObjectsIndex writes with
				// WriteLine.
				return result.Replace("\r", string.Empty).Replace("\n", string.Empty);
			}
		}

		private static void WriteLocalSpaceObjectsIndex(string spaceObjectIndex)
		{
			// Replaces the whole index file with the given text plus a line break.
			StreamWriter writer = new StreamWriter(_Path + "SpaceObjects.dat");
			writer.WriteLine(spaceObjectIndex);
			writer.Close();
		}

		private static void RemoveContractLocal(string contractId)
		{
			// Remove from the index first
			StreamReader reader = new StreamReader(_Path + "Contracts.dat");
			string indexes = reader.ReadToEnd();
			reader.Close();

			indexes = indexes.Replace(contractId + ";", string.Empty);
			StreamWriter writer = new StreamWriter(_Path + "Contracts.dat");
			// Writing with WriteLine adds a line break, which LoadContracts strips when it reads
			// the index.
			writer.WriteLine(indexes);
			writer.Close();
		}

		public static void AddImage(byte[] image, string filename)
		{
			try
			{				
				// Uploads through DatabaseController whether or not Online is set; failures are
				// only logged.
				DatabaseController.Instance.UploadImage(Player.Id, image, filename);
			}
			catch(Exception e)
			{
				Debug.LogError("Unable to add image: " + e.Message);
			}
		}
			
		/// <summary>
		/// Downloads a text file over FTP and returns its lines. An error while reading returns the
		/// lines read so far, and a request failure returns null.
		/// </summary>
		public static string[] OpenScriptFileFromFTP()
		{
			List<string> result = new List<string>();

			try
			{
				FtpWebRequest request = (FtpWebRequest)FtpWebRequest.Create("ftp://203.0.113.10/Player/script.txt");
				request.KeepAlive = true;
				// A timeout of -1 means no limit, so GetResponse waits for as long as the server
				// takes.
				request.Timeout = -1;
				request.Method = WebRequestMethods.Ftp.DownloadFile;
				request.Credentials = new NetworkCredential(string.Empty, string.Empty);
				FtpWebResponse response = (FtpWebResponse)request.GetResponse();
				Stream responseStream = response.GetResponseStream();

				try
				{
					using (StreamReader reader = new StreamReader(responseStream))
				    {
				        while (reader.Peek() != -1)
							result.Add(reader.ReadLine());
				    }
				}

				catch{}

				responseStream.Close();
			    response.Close();

				return result.ToArray();
			}

			catch
			{
				return null;
			}
				
		}

		private static void OpenLogFileForWrite()
		{
			try
			{
				FtpWebRequest request = (FtpWebRequest)FtpWebRequest.Create("ftp://203.0.113.10/logs/" + Player.Id + ".log");
				request.KeepAlive = true;
				request.Timeout = -1;
				request.Method = WebRequestMethods.Ftp.AppendFile;
				request.Credentials = new NetworkCredential(string.Empty, string.Empty);

				_LogFile = new StreamWriter(request.GetRequestStream(), System.Text.Encoding.UTF8);
				_LogFile.AutoFlush = true;
			}

			catch
			{
				Debug.LogError("WARNING: Unable to open log file.");
			}
		}

		public static void Log(string pEventToLog)
		{
		}

		public static string GetPublicIP()
		{
			try
			{
				string ip = String.Empty;
				System.Net.WebRequest request = System.Net.WebRequest.Create("http://checkip.dyndns.org/");
				
				using (System.Net.WebResponse response = request.GetResponse())
				
				using (System.IO.StreamReader stream = new System.IO.StreamReader(response.GetResponseStream()))
				{
					ip = stream.ReadToEnd();
				}

				// Adding 9 skips the length of "Address: ". The result is the text from there up
				// to the last "</body>".
				int first = ip.IndexOf("Address: ") + 9;
				int last = ip.LastIndexOf("</body>");
				ip = ip.Substring(first, last - first);

				return ip;
			}

			catch
			{
				// Any failure also marks the game as offline.
				Online = false;
				return null;
			}
		}

		/// <summary>
		/// Returns {latitude, longitude} for a city and country from a geocoding web service. It
		/// stays {0, 0} when the request fails, and keeps whatever was already set if parsing fails
		/// later.
		/// </summary>
		public static double[] FindCoordinates(string pCity, string pCountry)
		{
			double[] result = new double[2];

	     	System.IO.StreamReader xmlFile = null;
	 		string url = "http://maps.googleapis.com/maps/api/geocode/xml?address="+ pCity + "," + pCountry + "&sensor=false";

	     	System.Net.WebClient client = new System.Net.WebClient();
	 		try
	 		{
	 			xmlFile = new System.IO.StreamReader(client.OpenRead(url));
	 		}
	 		catch
	 		{
	 			return result;
	 		}
	 
	 		// Parse the xml for longtitude and lattitude
	 		try
	 		{
	 			System.Xml.XmlTextReader xmlReader = new System.Xml.XmlTextReader(xmlFile);
	 			bool latSet = false;
	 			bool lngSet = false;
	 
	 			while (xmlReader.Read())
	 			{
	 				// Stops once the first location element has supplied both values.
	 				if (latSet && lngSet)
	 					break;
	 
	 				xmlReader.MoveToElement();
	 
	 				switch (xmlReader.Name)
	 				{
	 					case "location":
	 						string latlng = xmlReader.ReadInnerXml();
	 
	 						// Joins the lat and lng elements into "lat|lng" text. The replacements
	 						// match the exact line break and spaces between the tags.
	 						latlng = latlng.Replace("</lat>\n    <lng>", "|");
	 
	 						string[] cords = latlng.Split('|');
	 
	 						string lat = cords[0];
	 
	 						lat = lat.Replace("\n    <lat>", string.Empty);
	 
	 						string lng = cords[1];
	 
	 						lng = lng.Replace("</lng>\n   ", string.Empty);
	 
	 						// The invariant culture keeps "." as the decimal separator whatever
	 						// the device locale.
	 						result[0] = double.Parse(lat, System.Globalization.CultureInfo.InvariantCulture);
	 						latSet = true;
	 						
	 						result[1] = double.Parse(lng, System.Globalization.CultureInfo.InvariantCulture);
	 						lngSet = true;
	 						break;
	 				}
	 			}
	 
	 			return result;
	 		}
	 		catch
	 		{
	 			return result;
	 		}
		}

		public static void SendMoneyViaPayPal()
		{
		}
    }
}
