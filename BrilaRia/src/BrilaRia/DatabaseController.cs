/*
 * Talks to a remote player service over HTTP for the game. Each public method hand-builds a JSON
 * body, usually carrying the player Id and the ExistingSession token held by IOController, and
 * passes it with an endpoint name to IOpenRequest. OpenRequest runs as a Unity coroutine, sends a
 * POST (or a GET when the body is empty), and routes the reply by HTTP status to the matching
 * callback of a RequestHandler. Players, contracts and space objects travel as XML from
 * XmlSerializer, with double quotes swapped for a control character so the XML can sit inside a
 * JSON string, and UnparseXML reverses that on the way back. Nothing waits for a reply: results
 * land later in IOController fields, UI labels, or lists handed out before they are filled.
 * ValidatePlayer has to succeed first, because it stores the session token that the later calls
 * send.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Text;
using System.Xml;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using System;
using System.Net;

namespace BrilaRia
{
    /// <summary>
    /// DatabaseController controller
    /// </summary>
    public class DatabaseController : MonoBehaviour
    {
        // The service address: a setting (the start sets it from BRILARIA_SERVICE_URL).
        public static string WEBSERVICELOCATION = "https://www.gameservice.example/service/api/Players";
        /// <summary>
        /// Stands in for every double quote of outgoing XML, so the serialized text can be wrapped
        /// in the hand-built JSON's quotes without closing them early.
        /// </summary>
        private const char DatabaseQuote = '\u001C';
        /// <summary>
        /// The escape-sequence spelling of DatabaseQuote as it appears in incoming data; UnparseXML
        /// turns each occurrence back into a double quote.
        /// </summary>
        private const string DatabaseToken = "\\u001c";

        /// <summary>
        /// When set in the inspector, OpenRequest logs the status, URL and body of every reply it
        /// routes to a handler.
        /// </summary>
        public bool EnableDebugging;
        /// <summary>
        /// Count of requests started but not finished: OpenRequest adds one on entry and takes one
        /// away when it ends, including on the guest early exit.
        /// </summary>
        public int QueriesRunning;

        /// <summary>
        /// Filled by the Instance getter from a scene search and reused after that.
        /// </summary>
        private static DatabaseController _Instance;

        /// <summary>
        /// Objects switched on, and scripts enabled, only in GetPlayer's OK handler once a player
        /// has been loaded.
        /// </summary>
        private List<GameObject> _MenusToTurnOn = new List<GameObject>();
        private List<MonoBehaviour> _ScriptsInScene = new List<MonoBehaviour>();

        private DatabaseController()
        {

        }
        /// <summary>
        /// Searches the scene on first use and caches the result. Unity's overloaded null check
        /// also treats a destroyed component as null, so the search runs again after the cached
        /// object goes away.
        /// </summary>
        public static DatabaseController Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = FindObjectOfType(typeof(DatabaseController)) as DatabaseController;
                }
                return _Instance;
            }
        }

        private void Awake()
        {
            
        }

        /// <summary>
        /// Replaces DatabaseToken with a double quote, strips any quotes wrapping the whole value,
        /// then turns the escaped sequences for quote, carriage return and newline back into real
        /// characters. The trim runs before the quote unescape, so only quotes already sitting at
        /// the very ends are removed, not ones restored inside the XML.
        /// </summary>
        private string UnparseXML(string xml)
        {
            string lReturnString = xml.Replace(DatabaseToken, @"""");
            lReturnString = lReturnString.Trim(new char[] { '"' });
            lReturnString = lReturnString.Replace("\\\"", "\"");
            lReturnString = lReturnString.Replace("\\r", "\r");
            lReturnString = lReturnString.Replace("\\n", "\n");
            return lReturnString;
        }
        /// <summary>
        /// Writer shared by the three Parse methods. It uses two-space indents, each attribute on
        /// its own line and CRLF breaks. UTF-8 is set without a byte order mark, so the decoded
        /// string starts with the XML declaration rather than a BOM character.
        /// </summary>
        XmlWriter GetXmlWriter(Stream stream)
        {
            XmlWriterSettings lSettings = new XmlWriterSettings();
            lSettings.Indent = true;
            lSettings.IndentChars = "  ";
            lSettings.NewLineOnAttributes = true;
            lSettings.NewLineChars = "\r\n";
            lSettings.Encoding = new UTF8Encoding(false);
            return XmlWriter.Create(stream, lSettings);
        }
        /// <summary>
        /// Decodes everything written so far as UTF-8. TrimStart given an empty array falls back to
        /// trimming whitespace, and every double quote is then swapped for DatabaseQuote.
        /// </summary>
        string CleanXML(MemoryStream memoryStream)
        {
            string lString = System.Text.Encoding.UTF8.GetString(memoryStream.ToArray());
            //remove any leading whitespace
            lString = lString.TrimStart(new char[] { });
            //swap " for the temp quote so the can be sent to the datbase
            lString = lString.Replace('"', DatabaseQuote);
            return lString;
        }
        /// <summary>
        /// Serializes IOController.Player, so that must be set first. The Flush matters because
        /// XmlWriter buffers output, and without it the MemoryStream could still be empty or cut
        /// short when CleanXML reads it.
        /// </summary>
        private string ParsePlayer()
        {
            MemoryStream lMemoryStream = new MemoryStream();
            XmlWriter lXmlWriter = this.GetXmlWriter(lMemoryStream);
            XmlSerializer lSerializer = new XmlSerializer(typeof(Player));
            lSerializer.Serialize(lXmlWriter, IOController.Player);
            lXmlWriter.Flush();
            return CleanXML(lMemoryStream);
        }
        /// <summary>
        /// Same steps as ParsePlayer, applied to the SpaceObject passed in; InsertSpaceObject and
        /// UpdateSpaceObject embed the result as their Xml field.
        /// </summary>
        private string ParseSpaceObject(SpaceObject spaceObject)
        {
            MemoryStream lMemoryStream = new MemoryStream();
            XmlWriter lXmlWriter = this.GetXmlWriter(lMemoryStream);
            XmlSerializer lSerializer = new XmlSerializer(typeof(SpaceObject));
            lSerializer.Serialize(lXmlWriter, spaceObject);
            lXmlWriter.Flush();
            return CleanXML(lMemoryStream);
        }
        /// <summary>
        /// Same steps as ParsePlayer for a Contract; InsertContract and UpdateContract embed the
        /// result as their Xml field.
        /// </summary>
        private string ParseContract(Contract contract)
        {
            MemoryStream lMemoryStream = new MemoryStream();
            XmlWriter lXmlWriter = this.GetXmlWriter(lMemoryStream);
            XmlSerializer lSerializer = new XmlSerializer(typeof(Contract));
            lSerializer.Serialize(lXmlWriter, contract);
            lXmlWriter.Flush();
            return CleanXML(lMemoryStream);
        }

        #region DatabaseMethods

        /// <summary>
        /// Starts a login by sending the name, the password passed through
        /// UtilityMethods.WeakEncryption, and the client version text to ValidateNewPlayer.
        /// NotFound, Conflict and BadRequest put a message on warningLabel when one is given, and
        /// log it otherwise.
        /// </summary>
        public void ValidatePlayer(string userName, string password, UILabel warningLabel)
        {
            string lJson = string.Format(@"{{""PlayerId"":""{0}"", ""Password"":""{1}"", ""Version"":""{2}""}}", userName, UtilityMethods.WeakEncryption(password), "0.8.9");            

            // The comparison ignores case, so Guest and GUEST match as well; for that name a local
            // Player is built with the name and password steps already recorded in PreviousEvents.
            if (userName.ToLower().Equals("guest"))
            {
                //In guest account we skip player name and score and instead begin the game
                IOController.Player = new Player("Guest");
                IOController.Player.CurrentDialog = Enumerations.EventType.None;
                IOController.Player.PreviousEvents.Add(Enumerations.EventType.UsernameLanguageSelect);
                IOController.Player.PreviousEvents.Add(Enumerations.EventType.PasswordSelect);
            }
            else
            {
                // Clearing the player for any other name stops OpenRequest's guest check from
                // blocking the ValidateNewPlayer request below, and leaves no player until
                // GetPlayer fills one in.
                IOController.Player = null;
            }

            // Only the handlers set here react. A Forbidden reply falls back to DefaultForbidden,
            // while an InternalServerError reply does nothing beyond the optional debug log.
            IOpenRequest("ValidateNewPlayer", lJson, new RequestHandler()
            {
                NetworkError = (string error) =>
                {
                    if (warningLabel)
                    {
                        warningLabel.enabled = true;
                        warningLabel.text = "There has been a server error. Please try again later.";
                    }
                    Debug.LogError("ERROR! Something failed clientside! : " + error);
                },
                OK = (Int64 code, string data) =>
                {
                    // The reply body is the session token; its wrapping quotes are trimmed because
                    // every later request pastes the token between its own quotes in the JSON.
                    IOController.ExistingSession = data;
                    IOController.ExistingSession = IOController.ExistingSession.Trim(new char[] { '"' });

                    if (MenuController.InLoginScreen)
                    {
                        MenuController.LoginMenuController.ShowHighScores = true;
                    }
                    // GetPlayer sends the ExistingSession just stored, which is why it is called
                    // from inside this handler after the assignment.
                    GetPlayer(userName);
                },
                NotFound = (Int64 code, string data) =>
                {
                    if (warningLabel)
                    {
                        warningLabel.enabled = true;
                        warningLabel.text = "Incorrect username or password";
                        // The failed-attempt hook on the login menu runs only when a label was
                        // passed in.
                        if (MenuController.LoginMenuController)
                        {
                            MenuController.LoginMenuController.FailedLoginAttempt();
                        }
                    }
                    else
                    {
                        Debug.Log("Incorrect username or password");
                    }
                },
                Conflict = (Int64 code, string data) =>
                {
                    if (warningLabel)
                    {
                        warningLabel.enabled = true;
                        warningLabel.text = "You are not using the most recent version of BrilaRia or your account has expired";
                    }
                    else
                    {
                        Debug.Log("You are not using the most recent version of BrilaRia");
                    }
                    // Clears the loading flag so the login screen stops waiting after a version or
                    // account rejection.
                    LoginMenuController.GameIsLoading = false;
                },
                BadRequest = (Int64 code, string data) =>
                {
                    if (warningLabel)
                    {
                        warningLabel.enabled = true;
                        warningLabel.text = "There was a bad request. Please contact admin@gamesupport.example";
                    }
                    else
                    {
                        Debug.Log("Bad request!");
                    }
                }
            });
            // Runs as soon as the coroutine has been started, not when a reply arrives, because
            // StartCoroutine returns at the request's first yield.
            LoginMenuController.GameIsLoading = false;
        }

        /// <summary>
        /// Sends the local DateTime.Now as text in the current culture's format, along with the
        /// session. With no handlers set, a network error counts toward DefaultNetworkError and a
        /// Forbidden reply forces the player offline.
        /// </summary>
        public void UpdatePlayerLastLogin()
        {
            string lForm = @"{""PlayerId"":""" + IOController.Player.Id + @""",""LastLogin"":""" + System.DateTime.Now + @""", ""ExistingSession"": """ + IOController.ExistingSession + @"""}";

            IOpenRequest("UpdateNewPlayerLastLogin", lForm, new RequestHandler());
        }



        /// <summary>
        /// Fetches the account for playerId with the current session. The body is either the quoted
        /// word new, which makes a fresh Player with that Id, or the player's XML wrapped in
        /// quotes, which is restored and deserialized into IOController.Player.
        /// </summary>
        public void GetPlayer(string playerId)
        {
            string lJson = @"{""PlayerId"":""" + playerId + @""", ""ExistingSession"": """ + IOController.ExistingSession + @"""}";

            IOpenRequest("GetNewPlayer", lJson, new RequestHandler()
            {
                OK = (Int64 code, string data) =>
                {
                    // A real HTTP reply never has code 0; OpenRequest uses 0 only for replies it
                    // makes up without contacting the server, so only a genuine response replaces
                    // the player.
                    if (code != 0)
                    {
                        if (data == "\"new\"")
                        {
                            IOController.Player = new Player(playerId);
                        }
                        else
                        {

                            // When the XML starts directly with the Player element, the opening
                            // tag is rewritten to declare the xsi prefix so attributes using it
                            // can be read, and the closing wrapper quote is trimmed from the end.
                            if (data.StartsWith(@"""<Player>"))
                                data = data.Replace(@"""<Player>", "<Player xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" >").TrimEnd(new char[] { '"' });

                            // UnparseXML then removes any remaining wrapping quotes and restores
                            // quotes and line breaks before the text is encoded as UTF-8 for the
                            // serializer.
                            string lPlayerXml = UnparseXML(data);
                            XmlSerializer lSerializer = new XmlSerializer(typeof(Player));
                            UTF8Encoding encoding = new System.Text.UTF8Encoding();
                            MemoryStream lMemoryStream = new MemoryStream(encoding.GetBytes(lPlayerXml));
                            IOController.Player = (Player)lSerializer.Deserialize(lMemoryStream);
                        }
                    }

                    //fix for being stuck on load screen
                    foreach (GameObject lMenuObject in _MenusToTurnOn)
                    {
                        lMenuObject.SetActive(true);
                    }
                    foreach (MonoBehaviour lScript in _ScriptsInScene)
                    {
                        lScript.enabled = true;
                    }
                    // After the player is in place the game is marked online.
                    // UpdatePlayerLastLogin comes last because it reads IOController.Player.Id,
                    // which the branches above set.
                    IOController.Online = true; 
                    LoginMenuController.GameIsLoading = false; //this will set the active property of the gameplayui to true

                    UpdatePlayerLastLogin();
                }
            });
        }

        /// <summary>
        /// Asks the service to send a reset mail for the registered address, tagged with the client
        /// version.
        /// </summary>
        public void ResetPlayerPassword(string registeredTo, UILabel warningLabel)
        {
            string lJson = String.Format(@"{{""RegisteredTo"":""{0}"", ""Version"":""{1}""}}", registeredTo, "0.8.9");

            // Shared by OK and NotFound, so the player sees the same sent message whether or not
            // the service found the address.
            Action<Int64, string> lAction = (Int64 code, string data) =>
            {
                if (warningLabel)
                {
                    warningLabel.enabled = true;
                    warningLabel.text = "Password reset email has been sent!";
                }
                else
                {
                    Debug.Log("Password reset email has been sent!");
                }

                LoginMenuController.GameIsLoading = false;
            };

            // The NetworkError handler here also clears GameIsLoading, while the BadRequest
            // handler only shows a label.
            IOpenRequest("ResetPlayerPassword", lJson, new RequestHandler()
            {
                NetworkError = (string error) =>
                {
                    if (warningLabel)
                    {
                        warningLabel.enabled = true;
                        warningLabel.text = "There has been a client error. Please contact admin@gamesupport.example";
                    }
                    Debug.LogError("ERROR! Something failed clientside! : " + error);
                    LoginMenuController.GameIsLoading = false;
                },
                OK = lAction,
                NotFound = lAction,
                BadRequest = (Int64 code, string data) =>
                {
                    if (warningLabel)
                    {
                        warningLabel.enabled = true;
                        warningLabel.text = "There was a bad request. Please contact admin@gamesupport.example";
                    }
                },
            });
        }

        public void InsertNewPlayer(string registeredTo, UILabel warningLabel)
        {
            // Two chained requests. The empty body makes OpenRequest send a GET for a free player
            // Id, and only when that answers OK does the second request post InsertNewPlayer with
            // it. If the first fails, the second never runs and only a log line records it.
            IOpenRequest("GetValidPlayerName", string.Empty, new RequestHandler()
            {
                NetworkError = (string error) =>
                {
                    Debug.Log("Could not get a new name from the server!");
                },
                InternalServerError = (Int64 code, string data) =>
                {
                    Debug.Log("Could not get a new name from the server!");
                },
                OK = (Int64 __code, string playerIdJson) =>
                {
                    // Trims whitespace first and then quotes, so a body of a quoted Nova12
                    // followed by a newline yields Nova12.
                    string lPlayerId = playerIdJson.Trim().Trim(new char[] { '\"' });

                    string lJson = String.Format(@"{{""PlayerId"": ""{0}"", ""RegisteredTo"":""{1}"", ""Version"":""{2}""}}", lPlayerId, registeredTo, "0.8.9");
                    Action<Int64, string> lAction = (Int64 code, string data) =>
                    {
                        if (warningLabel)
                        {
                            warningLabel.enabled = true;
                            warningLabel.text = "User account information has been emailed to you. Please exit to obtain your account.";
                        }
                        else
                        {
                            Debug.Log("User account information has been emailed to you. Please exit to obtain your account.");
                        }

                        LoginMenuController.GameIsLoading = false;
                    };

                    // Forbidden and InternalServerError are not set here, so the first falls back
                    // to DefaultForbidden and the second is ignored.
                    IOpenRequest("InsertNewPlayer", lJson, new RequestHandler()
                    {
                        NetworkError = (string error) =>
                        {
                            if (warningLabel)
                            {
                                warningLabel.enabled = true;
                                warningLabel.text = "There has been a server error. Please try again later.";
                            }
                            Debug.LogError("ERROR! Something failed clientside! : " + error);
                        },
                        OK = lAction,
                        NotFound = lAction,
                        BadRequest = (Int64 code, string data) =>
                        {
                            // Lowercased so the phrase checks below match in any case; the first
                            // phrase found decides the message.
                            string lData = data.ToLower();
                            if (lData.Contains("bad email formatting"))
                            {
                                if (warningLabel)
                                {
                                    warningLabel.enabled = true;
                                    warningLabel.text = "Could not send email. Please make sure the email you entered is valid.";
                                }
                            }
                            else if (lData.Contains("email in use"))
                            {
                                if (warningLabel)
                                {
                                    warningLabel.enabled = true;
                                    warningLabel.text = "Email is already in use. Try resetting your password.";
                                }
                            }
                            else
                            {
                                if (warningLabel)
                                {
                                    warningLabel.enabled = true;
                                    warningLabel.text = "There was a bad request. Please contact admin@gamesupport.example";
                                }
                                else
                                {
                                    Debug.Log("Bad request!");
                                }
                            }
                        }
                    });
                }
            });
        }

        /// <summary>
        /// OK means the name is free and shows the validation menu, while NotFound shows the error.
        /// Both look up a UsernameSelectController among this object's children when the reply
        /// arrives, so one must be there at that time.
        /// </summary>
        public void CheckNewPlayerNameIsUnique(string playerId)
        {
            string lJson = "{\"NewPlayerId\":\"" + playerId + "\"}";

            IOpenRequest("CheckNewPlayerNameIsUnique", lJson, new RequestHandler()
            {
                OK = (Int64 code, string data) =>
                {
                    GetComponentInChildren<UsernameSelectController>().ShowValidationMenu();
                },
                NotFound = (Int64 code, string data) =>
                {
                    GetComponentInChildren<UsernameSelectController>().ShowErrorMessage();
                }
            });
        }

        /// <summary>
        /// Sends one named column and its value for the current player. The values are pasted into
        /// the JSON exactly as given, so they must not contain quotes or backslashes.
        /// </summary>
        public void UpdatePlayerColumn(string column, string value)
        {
            string lForm = @"{""PlayerId"":""" + IOController.Player.Id + @""",""Column"":""" + column + @""",""Value"":""" + value + @""", ""ExistingSession"":""" + IOController.ExistingSession + @"""}";

            IOpenRequest("UpdatePlayerColumn", lForm, new RequestHandler());
        }

        /// <summary>
        /// Same body as UpdatePlayerColumn, sent to a different endpoint.
        /// </summary>
        public void UpdateNewPlayerColumn(string column, string value)
        {
            string lForm = @"{""PlayerId"":""" + IOController.Player.Id + @""",""Column"":""" + column + @""",""Value"":""" + value + @""", ""ExistingSession"":""" + IOController.ExistingSession + @"""}";

            IOpenRequest("UpdateNewPlayerColumn", lForm, new RequestHandler());
        }

        /// <summary>
        /// Sends the whole player as quote-swapped XML inside the Player field, keyed by the
        /// current Id and session.
        /// </summary>
        public void UpdatePlayer()
        {
            string lForm = @"{""PlayerId"":""" + IOController.Player.Id + @""",""Player"":""" + ParsePlayer() + @""", ""ExistingSession"": """ + IOController.ExistingSession + @"""}";

            IOpenRequest("UpdateNewPlayer", lForm, new RequestHandler());
        }

        /// <summary>
        /// Sends the score as text together with a local timestamp in the current culture's format.
        /// </summary>
        public void InsertHighScore(string statistic, string score)
        {
            string lForm = "{\"Statistic\":\"" + statistic + "\",\"PlayerId\":\"" + IOController.Player.Id + "\",\"Score\":\"" + score + "\",\"TimeStamp\":\"" + System.DateTime.Now.ToString() + "\", \"ExistingSession\": \"" + IOController.ExistingSession + "\"}";

            IOpenRequest("InsertHighscoresNew", lForm, new RequestHandler());
        }
        /// <summary>
        /// Fills two labels side by side from a reply of alternating names and scores separated by
        /// semicolons. For Ann;1500;Bob;900, indexes 0 and 2 go to namesLabel, and indexes 1 and 3
        /// are parsed as doubles and shortened by TruncMethods.TruncLargeNum for scoreLabel.
        /// </summary>
        public void GetPlayerScores(string statistic, UILabel namesLabel, UILabel scoreLabel, bool lowest = false)
        {
            string lValue = lowest ? "Lowest" : "Highest";
            string lForm = @"{""Column"":"""+ statistic +@""",""Value"":""" + lValue + @"""}";

            IOpenRequest("GetPlayerScores", lForm, new RequestHandler()
            {
                InternalServerError = EmptyAction,
                Forbidden = EmptyAction,
                OK = (Int64 code, string data) =>
                {
                    string[] lScores = data.Replace("\"", string.Empty).Split(';');

                    namesLabel.text = string.Empty;
                    scoreLabel.text = string.Empty;

                    for (int i = 0; i < lScores.Length; i++)
                    {
                        if(i % 2 == 0)
                        {
                            // Names longer than 16 characters are cut to their first 16.
                            if (lScores[i].Length > 16)
                            {
                                lScores[i] = lScores[i].Substring(0, 16);
                            }
                            namesLabel.text += lScores[i] + "\n";
                        }
                        else
                        {
                            double score = Convert.ToDouble(lScores[i]);
                            lScores[i] = TruncMethods.TruncLargeNum(score);
                            scoreLabel.text += lScores[i] + "\n";
                        }
                    }
                    // Drops the newline added after the last entry so neither label ends with an
                    // empty row.
                    namesLabel.text = namesLabel.text.TrimEnd('\n');
                    scoreLabel.text = scoreLabel.text.TrimEnd('\n');
                }
            });
        }

        /// <summary>
        /// Returns at once, before any reply arrives. The delegate reads the captured lScores when
        /// it is invoked, giving null until the OK handler has run and the split array after that,
        /// so callers have to invoke it again later rather than read it once.
        /// </summary>
        public System.Func<string[]> GetHighScores(string statistic, bool lowest = false, bool excludeZero = false)
        {
            string lJson = "{\"Statistic\":\"" + statistic + "\"}";
            string lPhpScript;


            // The two flags pick one of four endpoints: with excludeZero and lowest both set it is
            // GetLowestScoresExcludeZero, and with neither set it is GetHighScoresNew.
            if (excludeZero)
            {
                lPhpScript = lowest ? "GetLowestScoresExcludeZero" : "GetHighScoresExcludeZero";
            }
            else
            {
                lPhpScript = lowest ? "GetLowestScoresNew" : "GetHighScoresNew";
            }

            string[] lScores = null;

            IOpenRequest(lPhpScript, lJson, new RequestHandler()
            {
                InternalServerError = EmptyAction,
                Forbidden = EmptyAction,
                OK = (Int64 code, string data) =>
                {
                    lScores = data.Replace("\"", string.Empty).Split(';');
                }
            });
            return new System.Func<string[]>(delegate { return lScores; });
        }

        /// <summary>
        /// Label-filling form of GetHighScores: even entries are names cut to 16 characters, and
        /// odd entries are scores.
        /// </summary>
        public void GetHighScores(string statistic, UILabel namesLabel, UILabel scoreLabel, bool lowest = false, bool excludeZero = false)
        {
            string lJson = "{\"Statistic\":\"" + statistic + "\"}";
            string lPhpScript;

            if (excludeZero)
            {
                lPhpScript = lowest ? "GetLowestScoresExcludeZero" : "GetHighScoresExcludeZero";
            }
            else
            {
                lPhpScript = lowest ? "GetLowestScoresNew" : "GetHighScoresNew";
            }

            IOpenRequest(lPhpScript, lJson, new RequestHandler()
            {
                InternalServerError = EmptyAction,
                Forbidden = EmptyAction,
                OK = (Int64 code, string data) =>
                {
                    string[] lScores = data.Replace("\"", string.Empty).Split(';');

                    namesLabel.text = string.Empty;
                    scoreLabel.text = string.Empty;

                    for (int i = 0; i < lScores.Length; i++)
                    {
                        if (i % 2 == 0)
                        {
                            if (lScores[i].Length > 16)
                            {
                                lScores[i] = lScores[i].Substring(0, 16);
                            }
                            namesLabel.text += lScores[i] + "\n";
                        }
                        else if (statistic != "RnDTimedTest")
                        {
                            // Cuts by characters, not by value, so 1234567 shows as 123456.
                            if (lScores[i].Length > 6)
                            {
                                lScores[i] = lScores[i].Substring(0, 6);
                            }
                            scoreLabel.text += lScores[i] + "\n";
                        }
                        else
                        {
                            // RnDTimedTest values are read as milliseconds: 9876 becomes 9.876 and
                            // rounds to 9.88, shown as 9.88 sec.
                            float lTime = Convert.ToSingle(lScores[i].ToString()) / 1000;
                            decimal lScore = Math.Round((decimal)lTime, 2);
                            scoreLabel.text += lScore.ToString() + " sec\n";
                        }
                    }
                    namesLabel.text = namesLabel.text.TrimEnd('\n');
                    scoreLabel.text = scoreLabel.text.TrimEnd('\n');
                }
            });
        }

        /// <summary>
        /// Returns an empty list at once, and the OK handler adds contracts to that same list when
        /// the reply arrives. A body that is just two quotes means there are no contracts.
        /// </summary>
        public List<Contract> GetContracts()
        {
            string lJson = "{\"PlayerId\":\"" + IOController.Player.Id + "\", \"ExistingSession\": \"" + IOController.ExistingSession + "\"}";
            List<Contract> lContractList = new List<Contract>();

            IOpenRequest("GetContracts", lJson, new RequestHandler()
            {
                OK = (Int64 code, string data) =>
                {
                    if (!data.Equals("\"\""))
                    {
                        string[] lContractXmlList = data.Replace("\"", string.Empty).Split(';');
                        // Stops one short of the end because every entry is followed by a
                        // semicolon: A;B; splits into A, B and an empty string, and only A and B
                        // are read. All quotes are stripped before the split, which is why stored
                        // XML carries DatabaseQuote instead of real quotes.
                        for (int i = 0; i < lContractXmlList.Length - 1; i++)
                        {
                            //convert the xml back
                            string lContractXml = UnparseXML(lContractXmlList[i]);
                            //convert from xml to object and set in list
                            XmlSerializer lSerializer = new XmlSerializer(typeof(Contract));

                            UTF8Encoding lEncoding = new System.Text.UTF8Encoding();
                            MemoryStream lMemoryStream = new MemoryStream(lEncoding.GetBytes(lContractXml));

                            lContractList.Add((Contract)lSerializer.Deserialize(lMemoryStream));
                        }
                    }
                }
            });
            return lContractList;
        }
        
        /// <summary>
        /// Sends the contract Id, the current player as owner, the serialized contract and a local
        /// timestamp.
        /// </summary>
        public void InsertContract(Contract contract)
        {
            string lForm = "{\"ContractId\":\"" + contract.ContractId + "\",\"PlayerId\":\"" + IOController.Player.Id + "\",\"Xml\":\"" + ParseContract(contract) + "\",\"TimeStamp\":\"" + System.DateTime.Now.ToString() + "\", \"ExistingSession\": \"" + IOController.ExistingSession + "\"}";
            IOpenRequest("InsertContract", lForm, new RequestHandler());
        }
        
        /// <summary>
        /// Sends the re-serialized contract under its Id, with the session and player Id.
        /// </summary>
        public void UpdateContract(Contract contract)
        {
            string lForm = "{\"ContractId\":\"" + contract.ContractId + "\",\"Xml\":\"" + ParseContract(contract) + "\", \"ExistingSession\": \"" + IOController.ExistingSession + "\", \"PlayerId\": \"" + IOController.Player.Id + "\"}";
            IOpenRequest("UpdateContract", lForm, new RequestHandler());
        }

        /// <summary>
        /// Removes by Id only; no contract object or XML is needed.
        /// </summary>
        public void RemoveContract(string contractId)
        {
            string lForm = "{\"ContractId\":\"" + contractId + "\", \"ExistingSession\": \"" + IOController.ExistingSession + "\", \"PlayerId\": \"" + IOController.Player.Id + "\"}";
            IOpenRequest("RemoveContract", lForm, new RequestHandler());
        }

        /// <summary>
        /// Ensures the shared list exists, then returns it while the reply is pending. If that list
        /// already has entries when the reply arrives, a fresh list replaces it before refilling,
        /// so only IOController.SpaceObjectList is sure to hold the result once
        /// FinishedLoadingSpaceObjects is set.
        /// </summary>
        public List<SpaceObject> GetSpaceObjects()
        {
            if (IOController.SpaceObjectList == null)
            {
                IOController.SpaceObjectList = new List<SpaceObject>();
            }

            string lJson = "{\"PlayerId\":\"" + IOController.Player.Id + "\", \"ExistingSession\": \"" + IOController.ExistingSession + "\"}";

            IOpenRequest("GetSpaceObjects", lJson, new RequestHandler()
            {
                OK = (Int64 code, string data) =>
                {
                    if (IOController.SpaceObjectList.Count > 0)
                    {
                        IOController.SpaceObjectList = new List<SpaceObject>();
                    }

                    if (!data.Equals("\"\""))
                    {
                        string[] lSpaceObjectXmlList = data.Replace("\"", string.Empty).Split(';');
                        // Skips the empty piece after the trailing semicolon, as in GetContracts.
                        for (int i = 0; i < lSpaceObjectXmlList.Length - 1; i++)
                        {
                            //convert the xml back
                            string lSpaceObjectXml = UnparseXML(lSpaceObjectXmlList[i]);
                            //convert from xml to object and set in list
                            XmlSerializer lSerializer = new XmlSerializer(typeof(SpaceObject));

                            UTF8Encoding lEncoding = new System.Text.UTF8Encoding();
                            MemoryStream lMemoryStream = new MemoryStream(lEncoding.GetBytes(lSpaceObjectXml));
                            SpaceObject lSpaceObject = (SpaceObject)lSerializer.Deserialize(lMemoryStream);

                            IOController.SpaceObjectList.Add(lSpaceObject);
                        }
                    }
                    // Set even when the reply held no objects, so waiters are released either way.
                    IOController.FinishedLoadingSpaceObjects = true;
                }
            });

            return IOController.SpaceObjectList;
        }

        /// <summary>
        /// Sends the object Id, the current player as owner, the serialized object and a local
        /// timestamp.
        /// </summary>
        public void InsertSpaceObject(SpaceObject spaceObject)
        {
            string lForm = "{\"ObjectId\":\"" + spaceObject.ObjectId + "\",\"PlayerId\":\"" + IOController.Player.Id + "\",\"Xml\":\"" + ParseSpaceObject(spaceObject) + "\",\"TimeStamp\":\"" + System.DateTime.Now.ToString() + "\", \"ExistingSession\": \"" + IOController.ExistingSession + "\"}";
            IOpenRequest("InsertSpaceObject", lForm, new RequestHandler());
        }

        /// <summary>
        /// Sends the re-serialized object under its Id, with the session and player Id.
        /// </summary>
        public void UpdateSpaceObject(SpaceObject spaceObject)
        {
            string lForm = "{\"ObjectId\":\"" + spaceObject.ObjectId + "\",\"Xml\":\"" + ParseSpaceObject(spaceObject) + "\", \"ExistingSession\": \"" + IOController.ExistingSession + "\", \"PlayerId\": \"" + IOController.Player.Id + "\"}";
            IOpenRequest("UpdateSpaceObject", lForm, new RequestHandler());
        }

        /// <summary>
        /// Removes by object Id along with the session and player Id.
        /// </summary>
        public void RemoveSpaceObject(string objectId)
        {
            string lForm = "{\"ObjectId\":\"" + objectId + "\", \"ExistingSession\": \"" + IOController.ExistingSession + "\", \"PlayerId\": \"" + IOController.Player.Id + "\"}";
            IOpenRequest("RemoveSpaceObject", lForm, new RequestHandler());
        }

        /// <summary>
        /// Records one answered question; correct goes into the JSON as the bool's text, True or
        /// False.
        /// </summary>
        public void AddEquation(string questionType, string question, string answer, bool correct)
        {
            string lForm = "{\"PlayerId\":\"" + IOController.Player.Id + "\",\"QuestionType\":\"" + questionType + "\",\"Question\":\"" + question + "\",\"Answer\":\"" + answer + "\",\"Correct\":\"" + correct + "\",\"TimeStamp\":\"" + System.DateTime.Now.ToString() + "\", \"ExistingSession\": \"" + IOController.ExistingSession + "\"}";

            IOpenRequest("InsertEquation", lForm, new RequestHandler());
        }

        /// <summary>
        /// Needs no player or session. NetworkError is set to EmptyAction, so failures here do not
        /// count toward DefaultNetworkError's limit.
        /// </summary>
        public void TrackIpAndSetOnlineStatus()
        {
            string lForm = @"{""LastLogin"":""" + System.DateTime.Now + @""",""Version"":""0.8.9""}";

            IOpenRequest("InsertIpAddress", lForm, new RequestHandler()
            {
                NetworkError = EmptyAction,
                OK = (Int64 code, string data) =>
                {
                    IOController.Online = true;
                }
            });
        }

        /// <summary>
        /// Only InternalServerError is silenced. Email, subject and body are pasted in unescaped,
        /// so they must not contain quotes.
        /// </summary>
        public void SendMail(string email, string subject, string body)
        {
            string lForm = String.Format(@"{{""email"": ""{0}"", ""subject"": ""{1}"", ""body"": ""{2}""}}", email, subject, body);
        
            IOpenRequest("SendMail", lForm, new RequestHandler() {
                InternalServerError = EmptyAction,
            });
        }

        /// <summary>
        /// Base64 output uses only letters, digits, plus, slash and equals, so the image bytes fit
        /// inside the JSON string without escaping. userName is sent as the PlayerId field.
        /// </summary>
        public void UploadImage(string userName, byte[] image, string filename)
        {
            string lJson = String.Format(@"{{""PlayerId"":""{0}"", ""ExistingSession"":""{1}"", ""File"":""{2}"", ""Filename"":""{3}""}}", 
                userName, 
                IOController.ExistingSession, 
                Convert.ToBase64String(image,
                                       Base64FormattingOptions.None),
                filename);

            IOpenRequest("UploadFile", lJson, new RequestHandler());
        }

        #endregion

        /// <summary>
        /// Sets the static flags the login screen reads, then loads LoginScreen through the
        /// SceneController on the main camera, which must carry one.
        /// </summary>
        void ForceOffline(string message = "You were logged in at another location. Please login again or contact support@gamesupport.example")
        {
            LoginMenuController.ForcedOffline = true;
            LoginMenuController.OfflineMessage = message;

            Camera.main.GetComponent<SceneController>().SwitchSceneName("LoginScreen");
        }

        /// <summary>
        /// Read once from IOController when the class is first used.
        /// </summary>
        static int _MaxFailedAttepts = IOController.MAXFAILEDDBACCESSATTEMPTS;
        /// <summary>
        /// Shared by all instances; it goes back to zero on any OK reply and after forcing offline.
        /// </summary>
        static int _FailedAttempts = 0;

        /// <summary>
        /// Assigned to RequestHandler fields to swallow a reply. Being non-null also keeps
        /// OpenRequest from falling back to DefaultNetworkError or DefaultForbidden.
        /// </summary>
        void EmptyAction(Int64 code, string data) { }
        void EmptyAction(string error) { }
        /// <summary>
        /// The post-increment compares the count from before this failure. With a limit of 3,
        /// failures one to four compare 0 to 3 and pass, and the fifth in a row compares 4, forces
        /// the player offline and restarts the count.
        /// </summary>
        void DefaultNetworkError(string error)
        {
            if (_FailedAttempts++ > _MaxFailedAttepts)
            {
                ForceOffline("You have lost connection to the server. Please try again later");
                _FailedAttempts = 0;
            }
        }
        /// <summary>
        /// Used only when a Forbidden reply arrives for a request whose handler has no Forbidden
        /// callback.
        /// </summary>
        void DefaultForbidden(Int64 code, string data)
        {
            ForceOffline("You were logged in at another location. Please login again or contact support@gamesupport.example");
        }

        /// <summary>
        /// StartCoroutine runs OpenRequest up to its first yield straight away, so setup and the
        /// guest check happen during this call and replies arrive on later frames.
        /// </summary>
        void IOpenRequest(string endpoint, string form, RequestHandler requestHandler)
        {
            StartCoroutine(OpenRequest(endpoint, form, requestHandler));
        }

        /// <summary>
        /// Builds the request, sends it, waits for the reply, then calls exactly one handler chosen
        /// by the outcome; only NetworkError and Forbidden have fallbacks when no handler is set.
        /// </summary>
        IEnumerator OpenRequest(string endpoint, string form, RequestHandler requestHandler)
        {
            QueriesRunning++;

            var lUrl = WEBSERVICELOCATION + "/" + endpoint;

            UnityWebRequest lRequest;

            // A non-empty form is posted as JSON. The text is converted to bytes with ASCII, so
            // any character outside ASCII reaches the server as a question mark.
            if (form.Length > 0)
            {
                lRequest = new UnityWebRequest(lUrl, "POST");
                lRequest.SetRequestHeader("Content-Type", "application/json");
                lRequest.downloadHandler = new DownloadHandlerBuffer();
                lRequest.uploadHandler = new UploadHandlerRaw(System.Text.Encoding.ASCII.GetBytes(form));
            }
            else
            {
                // An empty form sends a GET with no body.
                lRequest = new UnityWebRequest(lUrl, "GET");
                lRequest.downloadHandler = new DownloadHandlerBuffer();
            }


            bool lAllowGuest = false;

            if (lAllowGuest == false)
            {
                // While the current player's Id is guest, in any case, nothing is sent: NotFound,
                // if set, is called with code 0 and the body no guests, the counter is undone and
                // the coroutine ends.
                if(IOController.Player != null)
                {
                    if (IOController.Player.Id.ToLower().Equals("guest"))
                    {
                        Debug.LogError("Guest account cannot be used");
                        if (requestHandler.NotFound != null)
                        {
                            requestHandler.NotFound(0, "no guests");
                        }
                        QueriesRunning--;
                        yield return null;
                        yield break;
                    }
                }                
            }
            else if (lAllowGuest && endpoint.Equals("InsertIpAddress") == false 
                && endpoint.Equals("GetPlayerScores") == false 
                && IOController.Player != null
                && IOController.Player.Id.ToLower().Equals("guest"))
            {
                Debug.Log("Guest's cannot make post requests");

                if (requestHandler.OK != null)
                {
                    requestHandler.OK(0, "guest");
                }
                yield return null;
                yield break;
            }

            // Suspends the coroutine until the reply arrives or the transfer fails.
            yield return lRequest.SendWebRequest();

            // Covers failures to reach the server at all; HTTP error statuses such as 404 come
            // back as normal replies and go to the switch below.
            if (lRequest.isNetworkError)
            {
                if (requestHandler.NetworkError != null)
                {
                    requestHandler.NetworkError(lRequest.error);
                }
                else
                {
                    DefaultNetworkError(lRequest.error);
                }
            }
            else
            {
                // The reply body is decoded as ASCII, matching how the form was encoded.
                string lData = System.Text.Encoding.ASCII.GetString(lRequest.downloadHandler.data);

                // Statuses not listed here, such as 401 or 503, call no handler and only log, and
                // they do not count toward the failure limit.
                switch ((HttpStatusCode)lRequest.responseCode)
                {
                    case HttpStatusCode.OK:
                        if (requestHandler.OK != null)
                        {
                            requestHandler.OK(lRequest.responseCode, lData);
                        }

                        if (EnableDebugging)
                        {
                            Debug.LogFormat("OK({0}) {1} : {2}", lRequest.responseCode, lUrl, lData);
                        }

                        // An OK reply from any endpoint resets the consecutive failure count used
                        // by DefaultNetworkError.
                        _FailedAttempts = 0;
                        break;

                    case HttpStatusCode.NotFound:
                        if (requestHandler.NotFound != null)
                        {
                            requestHandler.NotFound(lRequest.responseCode, lData);
                        }

                        if (EnableDebugging)
                        {
                            Debug.Log("Typically incorrect username or password");
                            Debug.LogFormat("NotFound({0}) {1} : {2}", lRequest.responseCode, lUrl, lData);
                        }
                        break;

                    case HttpStatusCode.Conflict:
                        if (requestHandler.Conflict != null)
                        {
                            requestHandler.Conflict(lRequest.responseCode, lData);
                        }

                        if (EnableDebugging)
                        {
                            Debug.Log("Typically incorrect version of BrilaRia");
                            Debug.LogFormat("Conflict({0}) {1} : {2}", lRequest.responseCode, lUrl, lData);
                        }
                        break;

                    case HttpStatusCode.BadRequest:
                        if (requestHandler.BadRequest != null)
                        {
                            requestHandler.BadRequest(lRequest.responseCode, lData);
                        }

                        if (EnableDebugging)
                        {
                            Debug.LogFormat("BadRequest({0}) {1} : {2}", lRequest.responseCode, lUrl, lData);
                        }
                        break;

                    case HttpStatusCode.InternalServerError:
                        if (requestHandler.InternalServerError != null)
                        {
                            requestHandler.InternalServerError(lRequest.responseCode, lData);
                        }

                        if (EnableDebugging)
                        {
                            Debug.LogFormat("InternalServerError({0}) {1} : {2}", lRequest.responseCode, lUrl, lData);
                        }
                        break;

                    case HttpStatusCode.Forbidden:
                        if (requestHandler.Forbidden != null)
                        {
                            requestHandler.Forbidden(lRequest.responseCode, lData);
                        }
                        else
                        {
                            DefaultForbidden(lRequest.responseCode, lData);
                        }

                        if (EnableDebugging)
                        {
                            Debug.Log("Typically mismatch with the server ExistingSession");
                            Debug.LogFormat("Forbidden({0}) {1} : {2}", lRequest.responseCode, lUrl, lData);
                        }
                        break;

                    default:
                        Debug.Log("unhandled response code.");
                        break;
                }
            }
            // Reached after every request that was sent, whatever its status.
            QueriesRunning--;
        }

        /// <summary>
        /// One optional callback per outcome; callers set only the ones they need with an object
        /// initializer, and a null field means that outcome is ignored unless OpenRequest has a
        /// fallback for it.
        /// </summary>
        private class RequestHandler
        {
            public Action<string> NetworkError;
            public Action<Int64, string> OK;
            public Action<Int64, string> NotFound;
            public Action<Int64, string> Conflict;
            public Action<Int64, string> BadRequest;
            public Action<Int64, string> Forbidden;
            public Action<Int64, string> InternalServerError;
        }
    }
}
