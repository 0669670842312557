// Stand-in for the game's web service data and endpoints: players (account, password, session,
// Player XML), high scores, contracts, space objects, equations, uploaded files and visitor IP
// addresses, all kept in memory and answered in the formats DatabaseController parses.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace GameService
{
    public sealed class Account
    {
        public string PlayerId;
        /// <summary>As the game sends it: UtilityMethods.WeakEncryption(password).</summary>
        public string Password;
        public string RegisteredTo;
        /// <summary>The Player XML the game last posted (plain quotes), or null while "new".</summary>
        public string PlayerXml;
        public string Session;
        public string LastLogin;
        public List<Entry> Contracts = new List<Entry>();
        public List<Entry> SpaceObjects = new List<Entry>();
        public List<Equation> Equations = new List<Equation>();
        public Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
    }

    /// <summary>A contract or space object: its id and the XML the game posted.</summary>
    public sealed class Entry
    {
        public string Id;
        public string Xml;
        public string TimeStamp;
    }

    public sealed class Score
    {
        public Account Player;
        public string Statistic;
        public double Value;
        public string TimeStamp;
    }

    public sealed class Equation
    {
        public string QuestionType;
        public string Question;
        public string Answer;
        public bool Correct;
        public string TimeStamp;
    }

    public sealed class Visit
    {
        public string Address;
        public string LastLogin;
        public string Version;
    }

    /// <summary>An answer other than 200, thrown from anywhere in a handler.</summary>
    sealed class Fail : Exception
    {
        public readonly int Status;

        public Fail(int status, string message) : base(message)
        {
            Status = status;
        }
    }

    public sealed class Store
    {
        /// <summary>The game version the service accepts (LoginMenuController.VERSION).</summary>
        const string CurrentVersion = "0.8.9";
        const int ScoreRows = 10;

        readonly Dictionary<string, Account> _Accounts = new Dictionary<string, Account>(StringComparer.OrdinalIgnoreCase);
        readonly List<Score> _Scores = new List<Score>();
        readonly List<Visit> _Visits = new List<Visit>();
        readonly Dictionary<string, Func<Dictionary<string, string>, string, string>> _Endpoints;

        public Store()
        {
            _Endpoints = new Dictionary<string, Func<Dictionary<string, string>, string, string>>(StringComparer.OrdinalIgnoreCase)
            {
                ["InsertIpAddress"] = InsertIpAddress,
                ["ValidateNewPlayer"] = (f, ip) => ValidateNewPlayer(f),
                ["GetNewPlayer"] = (f, ip) => GetNewPlayer(f),
                ["UpdateNewPlayerLastLogin"] = (f, ip) => UpdateNewPlayerLastLogin(f),
                ["GetValidPlayerName"] = (f, ip) => GetValidPlayerName(),
                ["InsertNewPlayer"] = (f, ip) => InsertNewPlayer(f),
                ["ResetPlayerPassword"] = (f, ip) => ResetPlayerPassword(f),
                ["CheckNewPlayerNameIsUnique"] = (f, ip) => CheckNewPlayerNameIsUnique(f),
                ["UpdateNewPlayerColumn"] = (f, ip) => UpdatePlayerColumn(f),
                ["UpdatePlayerColumn"] = (f, ip) => UpdatePlayerColumn(f),
                ["UpdateNewPlayer"] = (f, ip) => UpdateNewPlayer(f),
                ["GetPlayerScores"] = (f, ip) => GetPlayerScores(f),
                ["InsertHighscoresNew"] = (f, ip) => InsertHighscore(f),
                ["GetHighScoresNew"] = (f, ip) => GetHighScores(f, false, false),
                ["GetLowestScoresNew"] = (f, ip) => GetHighScores(f, true, false),
                ["GetHighScoresExcludeZero"] = (f, ip) => GetHighScores(f, false, true),
                ["GetLowestScoresExcludeZero"] = (f, ip) => GetHighScores(f, true, true),
                ["GetContracts"] = (f, ip) => GetEntries(f, a => a.Contracts),
                ["InsertContract"] = (f, ip) => InsertEntry(f, a => a.Contracts, "ContractId", "Contract"),
                ["UpdateContract"] = (f, ip) => UpdateEntry(f, a => a.Contracts, "ContractId", "Contract"),
                ["RemoveContract"] = (f, ip) => RemoveEntry(f, a => a.Contracts, "ContractId", "Contract"),
                ["GetSpaceObjects"] = (f, ip) => GetEntries(f, a => a.SpaceObjects),
                ["InsertSpaceObject"] = (f, ip) => InsertEntry(f, a => a.SpaceObjects, "ObjectId", "SpaceObject"),
                ["UpdateSpaceObject"] = (f, ip) => UpdateEntry(f, a => a.SpaceObjects, "ObjectId", "SpaceObject"),
                ["RemoveSpaceObject"] = (f, ip) => RemoveEntry(f, a => a.SpaceObjects, "ObjectId", "SpaceObject"),
                ["InsertEquation"] = (f, ip) => InsertEquation(f),
                ["SendMail"] = (f, ip) => SendMail(f),
                ["UploadFile"] = (f, ip) => UploadFile(f),
            };
        }

        /// <summary>Answers one request: 200 with the body the game parses, or an error status.</summary>
        public Reply Handle(string endpoint, Dictionary<string, string> fields, string remoteAddress)
        {
            if (!_Endpoints.TryGetValue(endpoint, out var handler))
            {
                return Reply.Error(404, "Unknown endpoint " + endpoint);
            }
            try
            {
                return Reply.Ok(handler(fields, remoteAddress));
            }
            catch (Fail fail)
            {
                return Reply.Error(fail.Status, fail.Message);
            }
        }

        /// <summary>Registers a player from the command line; returns an error or null.</summary>
        public string AddAccount(string playerId, string password, string email)
        {
            try
            {
                CreateAccount(playerId, email, password);
                Console.WriteLine("Account " + playerId + " registered to " + email);
                return null;
            }
            catch (Fail fail)
            {
                return fail.Message;
            }
        }

        // ---- players ----

        string InsertIpAddress(Dictionary<string, string> f, string remoteAddress)
        {
            CheckVersion(f);
            _Visits.Add(new Visit { Address = remoteAddress, LastLogin = Need(f, "LastLogin"), Version = f["Version"] });
            return Json.Quote(remoteAddress);
        }

        string ValidateNewPlayer(Dictionary<string, string> f)
        {
            CheckVersion(f);
            if (!_Accounts.TryGetValue(Need(f, "PlayerId"), out Account account) || account.Password != Need(f, "Password"))
            {
                throw new Fail(404, "Incorrect player id or password");
            }
            // A new session ends any other: requests still using the old one get 403.
            account.Session = Guid.NewGuid().ToString("N");
            return Json.Quote(account.Session);
        }

        string GetNewPlayer(Dictionary<string, string> f)
        {
            Account account = InSession(f);
            return account.PlayerXml == null ? Json.Quote("new") : ForGame(account.PlayerXml);
        }

        string UpdateNewPlayerLastLogin(Dictionary<string, string> f)
        {
            Account account = InSession(f);
            account.LastLogin = Need(f, "LastLogin");
            return Json.Quote(account.LastLogin);
        }

        /// <summary>A player id nobody holds yet ("Player" and the lowest free number).</summary>
        string GetValidPlayerName()
        {
            int number = 1;
            while (_Accounts.ContainsKey("Player" + number))
            {
                number++;
            }
            return Json.Quote("Player" + number);
        }

        string InsertNewPlayer(Dictionary<string, string> f)
        {
            CheckVersion(f);
            string password = NewPassword();
            Account account = CreateAccount(Need(f, "PlayerId"), Need(f, "RegisteredTo").Trim(), password);
            PrintMail(account.RegisteredTo, "Your BrilaRia account",
                "Welcome to BrilaRia!\nPlayer id: " + account.PlayerId + "\nPassword: " + password
                + "\nLog in with these; you pick your own player name in the game.");
            return Json.Quote(account.PlayerId);
        }

        string ResetPlayerPassword(Dictionary<string, string> f)
        {
            CheckVersion(f);
            string email = Need(f, "RegisteredTo").Trim();
            Account account = _Accounts.Values.FirstOrDefault(a => string.Equals(a.RegisteredTo, email, StringComparison.OrdinalIgnoreCase));
            if (account == null)
            {
                throw new Fail(404, "No player is registered to " + email);
            }
            string password = NewPassword();
            account.Password = AsGameSends(password);
            PrintMail(account.RegisteredTo, "Your new BrilaRia password",
                "Player id: " + account.PlayerId + "\nNew password: " + password);
            return Json.Quote(account.PlayerId);
        }

        /// <summary>200 when the name is free and usable, 404 when taken (the game then shows its error).</summary>
        string CheckNewPlayerNameIsUnique(Dictionary<string, string> f)
        {
            string name = Need(f, "NewPlayerId");
            if (!IsValidName(name) || _Accounts.ContainsKey(name))
            {
                throw new Fail(404, "Player name " + name + " is taken");
            }
            return Json.Quote(name);
        }

        /// <summary>
        /// Column "PlayerId" renames the player, "Password" sets the password (as the game sends it);
        /// any other column is that element of the stored Player XML (Credits, RnD, Reputation...).
        /// </summary>
        string UpdatePlayerColumn(Dictionary<string, string> f)
        {
            Account account = InSession(f);
            string column = Need(f, "Column");
            string value = Need(f, "Value");
            if (column.Equals("PlayerId", StringComparison.OrdinalIgnoreCase))
            {
                if (!IsValidName(value))
                {
                    throw new Fail(400, "Invalid player id " + value);
                }
                if (_Accounts.TryGetValue(value, out Account holder) && holder != account)
                {
                    throw new Fail(400, "Player id in use");
                }
                if (account.PlayerXml != null)
                {
                    account.PlayerXml = SetElement(account.PlayerXml, "Id", value);
                }
                _Accounts.Remove(account.PlayerId);
                account.PlayerId = value;
                _Accounts[value] = account;
            }
            else if (column.Equals("Password", StringComparison.OrdinalIgnoreCase))
            {
                account.Password = value;
            }
            else
            {
                if (account.PlayerXml == null)
                {
                    throw new Fail(400, "Player " + account.PlayerId + " has no saved data for column " + column);
                }
                account.PlayerXml = SetElement(account.PlayerXml, column, value);
            }
            return Json.Quote(value);
        }

        string UpdateNewPlayer(Dictionary<string, string> f)
        {
            Account account = InSession(f);
            account.PlayerXml = FromGame(Need(f, "Player"), "Player");
            return Json.Quote(account.PlayerId);
        }

        // ---- scores ----

        /// <summary>"name;value;name;value..." of a numeric Player element (Credits, Reputation...), best first.</summary>
        string GetPlayerScores(Dictionary<string, string> f)
        {
            string column = Need(f, "Column");
            string order = Need(f, "Value");
            bool lowest = order.Equals("Lowest", StringComparison.OrdinalIgnoreCase);
            if (!lowest && !order.Equals("Highest", StringComparison.OrdinalIgnoreCase))
            {
                throw new Fail(400, "Value must be Highest or Lowest");
            }
            var rows = new List<KeyValuePair<string, double>>();
            foreach (Account account in _Accounts.Values)
            {
                if (account.PlayerXml == null)
                {
                    continue;
                }
                XElement element = XDocument.Parse(account.PlayerXml).Root.Element(column);
                if (element != null && !element.HasElements
                    && double.TryParse(element.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out double value))
                {
                    rows.Add(new KeyValuePair<string, double>(account.PlayerId, value));
                }
            }
            return ScoreList(rows, lowest);
        }

        string InsertHighscore(Dictionary<string, string> f)
        {
            Account account = InSession(f);
            string score = Need(f, "Score");
            if (!double.TryParse(score, NumberStyles.Float, CultureInfo.InvariantCulture, out double value))
            {
                throw new Fail(400, "Score is not a number: " + score);
            }
            _Scores.Add(new Score { Player = account, Statistic = Need(f, "Statistic"), Value = value, TimeStamp = Get(f, "TimeStamp") });
            return Json.Quote(score);
        }

        /// <summary>Each player's best score of a statistic (highest, or lowest for timed games), best first.</summary>
        string GetHighScores(Dictionary<string, string> f, bool lowest, bool excludeZero)
        {
            string statistic = Need(f, "Statistic");
            var rows = _Scores
                .Where(s => s.Statistic.Equals(statistic, StringComparison.OrdinalIgnoreCase) && (!excludeZero || s.Value != 0))
                .GroupBy(s => s.Player)
                .Select(g => new KeyValuePair<string, double>(g.Key.PlayerId, lowest ? g.Min(s => s.Value) : g.Max(s => s.Value)))
                .ToList();
            return ScoreList(rows, lowest);
        }

        static string ScoreList(List<KeyValuePair<string, double>> rows, bool lowest)
        {
            IEnumerable<KeyValuePair<string, double>> ordered = lowest
                ? rows.OrderBy(r => r.Value).ThenBy(r => r.Key, StringComparer.OrdinalIgnoreCase)
                : rows.OrderByDescending(r => r.Value).ThenBy(r => r.Key, StringComparer.OrdinalIgnoreCase);
            return Json.Quote(string.Join(";", ordered.Take(ScoreRows)
                .Select(r => r.Key + ";" + r.Value.ToString("R", CultureInfo.InvariantCulture))));
        }

        // ---- contracts and space objects ----

        /// <summary>Every XML, each followed by ';', in one JSON string ("" when there are none).</summary>
        string GetEntries(Dictionary<string, string> f, Func<Account, List<Entry>> list)
        {
            List<Entry> entries = list(InSession(f));
            if (entries.Count == 0)
            {
                return "\"\"";
            }
            return "\"" + string.Concat(entries.Select(e => Escape(e.Xml) + ";")) + "\"";
        }

        string InsertEntry(Dictionary<string, string> f, Func<Account, List<Entry>> list, string idField, string root)
        {
            List<Entry> entries = list(InSession(f));
            string id = Need(f, idField);
            string xml = FromGame(Need(f, "Xml"), root);
            if (entries.Any(e => e.Id == id))
            {
                throw new Fail(409, root + " " + id + " already exists");
            }
            entries.Add(new Entry { Id = id, Xml = xml, TimeStamp = Get(f, "TimeStamp") });
            return Json.Quote(id);
        }

        string UpdateEntry(Dictionary<string, string> f, Func<Account, List<Entry>> list, string idField, string root)
        {
            Entry entry = Find(list(InSession(f)), Need(f, idField), root);
            entry.Xml = FromGame(Need(f, "Xml"), root);
            return Json.Quote(entry.Id);
        }

        string RemoveEntry(Dictionary<string, string> f, Func<Account, List<Entry>> list, string idField, string root)
        {
            List<Entry> entries = list(InSession(f));
            Entry entry = Find(entries, Need(f, idField), root);
            entries.Remove(entry);
            return Json.Quote(entry.Id);
        }

        static Entry Find(List<Entry> entries, string id, string root)
        {
            Entry entry = entries.FirstOrDefault(e => e.Id == id);
            if (entry == null)
            {
                throw new Fail(404, "No " + root + " " + id);
            }
            return entry;
        }

        // ---- the rest ----

        string InsertEquation(Dictionary<string, string> f)
        {
            Account account = InSession(f);
            string correct = Need(f, "Correct");
            if (!bool.TryParse(correct, out bool isCorrect))
            {
                throw new Fail(400, "Correct must be True or False");
            }
            account.Equations.Add(new Equation
            {
                QuestionType = Need(f, "QuestionType"),
                Question = Need(f, "Question"),
                Answer = Need(f, "Answer"),
                Correct = isCorrect,
                TimeStamp = Get(f, "TimeStamp"),
            });
            return Json.Quote(account.Equations.Count.ToString(CultureInfo.InvariantCulture));
        }

        string SendMail(Dictionary<string, string> f)
        {
            string email = Need(f, "email");
            if (!IsEmail(email))
            {
                throw new Fail(400, "Bad email formatting");
            }
            PrintMail(email, Need(f, "subject"), Need(f, "body"));
            return Json.Quote(email);
        }

        string UploadFile(Dictionary<string, string> f)
        {
            Account account = InSession(f);
            string name = Need(f, "Filename");
            try
            {
                account.Files[name] = Convert.FromBase64String(Need(f, "File"));
            }
            catch (FormatException)
            {
                throw new Fail(400, "File is not base64");
            }
            Console.WriteLine("  stored file " + name + " (" + account.Files[name].Length + " bytes) for " + account.PlayerId);
            return Json.Quote(name);
        }

        // ---- helpers ----

        Account CreateAccount(string playerId, string email, string password)
        {
            if (!IsEmail(email))
            {
                throw new Fail(400, "Bad email formatting");
            }
            if (_Accounts.Values.Any(a => string.Equals(a.RegisteredTo, email, StringComparison.OrdinalIgnoreCase)))
            {
                throw new Fail(400, "Email in use");
            }
            if (!IsValidName(playerId))
            {
                throw new Fail(400, "Invalid player id " + playerId);
            }
            if (_Accounts.ContainsKey(playerId))
            {
                throw new Fail(400, "Player id in use");
            }
            var account = new Account { PlayerId = playerId, RegisteredTo = email, Password = AsGameSends(password) };
            _Accounts[playerId] = account;
            return account;
        }

        /// <summary>The player of PlayerId, if ExistingSession is the one its last login got.</summary>
        Account InSession(Dictionary<string, string> f)
        {
            if (!_Accounts.TryGetValue(Need(f, "PlayerId"), out Account account))
            {
                throw new Fail(404, "Unknown player " + f["PlayerId"]);
            }
            if (account.Session == null || account.Session != Need(f, "ExistingSession"))
            {
                throw new Fail(403, "Not the player's current session (logged in elsewhere?)");
            }
            return account;
        }

        static void CheckVersion(Dictionary<string, string> f)
        {
            string version = Need(f, "Version");
            if (version != CurrentVersion)
            {
                throw new Fail(409, "Version " + version + " is not the current version " + CurrentVersion);
            }
        }

        static string Need(Dictionary<string, string> f, string field)
        {
            if (!f.TryGetValue(field, out string value))
            {
                throw new Fail(400, "Missing " + field);
            }
            return value;
        }

        static string Get(Dictionary<string, string> f, string field)
        {
            return f.TryGetValue(field, out string value) ? value : null;
        }

        /// <summary>Names go into "name;score" lists, so ';', quotes and backslashes are refused; "guest" is the game's own.</summary>
        static bool IsValidName(string name)
        {
            return !string.IsNullOrWhiteSpace(name)
                && !name.Equals("guest", StringComparison.OrdinalIgnoreCase)
                && !name.Any(c => c == ';' || c == '"' || c == '\\' || char.IsControl(c));
        }

        static bool IsEmail(string email)
        {
            return Regex.IsMatch(email, @"^[^@\s;""]+@[^@\s;""]+\.[^@\s;""]+$");
        }

        static string NewPassword()
        {
            // No 'Y': the game's WeakEncryption would turn it into a backslash inside its JSON.
            const string Letters = "ABCDEFGHJKLMNPQRSTUVWXZabcdefghijkmnpqrstuvwxyz23456789";
            var password = new StringBuilder();
            for (int i = 0; i < 8; i++)
            {
                password.Append(Letters[Random.Shared.Next(Letters.Length)]);
            }
            return password.ToString();
        }

        /// <summary>
        /// A password as the game's requests carry it: each char shifted up by 3
        /// (UtilityMethods.WeakEncryption), sent as ASCII, read back from the JSON.
        /// </summary>
        static string AsGameSends(string password)
        {
            var shifted = new StringBuilder();
            foreach (char c in password)
            {
                int code = c + 3;
                shifted.Append(code > 127 ? '?' : (char)code);
            }
            var fields = new Dictionary<string, string>();
            Json.TryParseObject("{\"Password\":\"" + shifted + "\"}", fields);
            return fields["Password"];
        }

        /// <summary>
        /// The XML the game posts: '"' replaced by U+001C (DatabaseController.CleanXML); anything
        /// before the first '<' is left out.
        /// Returned with plain quotes once it parses with the expected root element.
        /// </summary>
        static string FromGame(string sent, string root)
        {
            string xml = sent.Replace('\u001C', '"');
            int start = xml.IndexOf('<');
            if (start < 0)
            {
                throw new Fail(400, "Bad XML");
            }
            xml = xml.Substring(start);
            try
            {
                if (XDocument.Parse(xml).Root.Name.LocalName != root)
                {
                    throw new Fail(400, "Expected a " + root + " XML");
                }
            }
            catch (System.Xml.XmlException e)
            {
                throw new Fail(400, "Bad XML: " + e.Message);
            }
            return xml;
        }

        /// <summary>
        /// XML as DatabaseController.UnparseXML reads it back: quotes as the six characters
        /// \u001c, CR and LF as \r and \n (what a JSON serializer makes of the stored U+001C text).
        /// </summary>
        static string Escape(string xml)
        {
            return xml.Replace("\"", "\\u001c").Replace("\r", "\\r").Replace("\n", "\\n");
        }

        static string ForGame(string xml)
        {
            return "\"" + Escape(xml) + "\"";
        }

        /// <summary>Sets the text of a simple child element of the root.</summary>
        static string SetElement(string xml, string name, string value)
        {
            XDocument document = XDocument.Parse(xml);
            XElement element = document.Root.Element(name);
            if (element == null || element.HasElements)
            {
                throw new Fail(400, "Unknown column " + name);
            }
            element.Value = value;
            return (document.Declaration != null ? document.Declaration + "\r\n" : string.Empty) + document.ToString();
        }

        static void PrintMail(string to, string subject, string body)
        {
            Console.WriteLine("---- mail (not sent) ----");
            Console.WriteLine("To: " + to);
            Console.WriteLine("Subject: " + subject);
            Console.WriteLine();
            Console.WriteLine(body);
            Console.WriteLine("-------------------------");
        }
    }
}
