// Test helpers: the game started as the README starts it (a process reading typed commands), and
// the game-service stand-in as a process of its own; and the game started in the test's own process.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using BrilaRia.Start;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BrilaRia.Tests
{
    /// <summary>A process whose output lines are collected as they come.</summary>
    public class Child : IDisposable
    {
        /// <summary>
        /// The child started by the constructor; Dispose kills it if it is still running.
        /// </summary>
        private readonly Process _Process;
        /// <summary>
        /// Shared by the output and error reader callbacks and by WaitFor, so every access locks
        /// it, and it also serves as the monitor that Add pulses when a line arrives.
        /// </summary>
        private readonly List<string> _Lines = new List<string>();

        /// <summary>
        /// Runs "dotnet" on a dll found next to the test assembly; each environment entry is added
        /// to, or replaces, what the child inherits.
        /// </summary>
        public Child(string dll, string arguments, IDictionary<string, string> environment)
        {
            ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, dll) + "\" " + arguments)
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false
            };
            foreach (KeyValuePair<string, string> pair in environment)
            {
                info.Environment[pair.Key] = pair.Value;
            }
            _Process = Process.Start(info);
            _Process.OutputDataReceived += (s, e) => Add(e.Data);
            _Process.ErrorDataReceived += (s, e) => Add(e.Data);
            // Standard output and standard error both feed Add, so Output and WaitFor see one list
            // in the order the lines were received.
            _Process.BeginOutputReadLine();
            _Process.BeginErrorReadLine();
        }

        public StreamWriter Input => _Process.StandardInput;

        /// <summary>Every line so far.</summary>
        public string Output
        {
            get
            {
                lock (_Lines)
                {
                    return string.Join("\n", _Lines);
                }
            }
        }

        /// <summary>
        /// A null line comes when a redirected stream closes, so it is skipped rather than stored.
        /// </summary>
        private void Add(string line)
        {
            if (line != null)
            {
                lock (_Lines)
                {
                    _Lines.Add(line);
                    // Wakes any WaitFor blocked in Monitor.Wait, so it rescans at once instead of
                    // waiting out its 200 ms.
                    Monitor.PulseAll(_Lines);
                }
            }
        }

        /// <summary>Waits for a line matching pattern after line index from; returns its index.</summary>
        public int WaitFor(string pattern, int from = 0, int seconds = 60)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            lock (_Lines)
            {
                while (true)
                {
                    // Each pass scans every line from the index given, so a line that arrived
                    // before the call is also found.
                    for (int i = from; i < _Lines.Count; i++)
                    {
                        if (Regex.IsMatch(_Lines[i], pattern))
                        {
                            return i;
                        }
                    }
                    // Fails on the deadline, or once the process has exited and no further line
                    // arrives within 200 ms; that short wait leaves room for the last lines of an
                    // exited process.
                    if (DateTime.Now > end || _Process.HasExited && !Monitor.Wait(_Lines, 200))
                    {
                        throw new TimeoutException("no line /" + pattern + "/ in:\n" + string.Join("\n", _Lines));
                    }
                    // Releases the lock while waiting so the reader callbacks can add lines.
                    Monitor.Wait(_Lines, 200);
                }
            }
        }

        /// <summary>How many lines have come so far.</summary>
        public int Count
        {
            get
            {
                lock (_Lines)
                {
                    return _Lines.Count;
                }
            }
        }

        public string[] Lines(int from, int to)
        {
            lock (_Lines)
            {
                return _Lines.Skip(from).Take(to - from).ToArray();
            }
        }

        public void Dispose()
        {
            if (!_Process.HasExited)
            {
                // Kill(true) also ends the processes the child started.
                _Process.Kill(true);
            }
            _Process.WaitForExit();
        }
    }

    /// <summary>The game-service stand-in on a free port of this machine.</summary>
    public class Service : Child
    {
        /// <summary>Starts the service; each account is "ID:PASSWORD:EMAIL".</summary>
        public Service(params string[] accounts) : this(FreePort(), accounts)
        {
        }

        /// <summary>
        /// The arguments come out as "--port 5000 --account a --account b" for two accounts; the
        /// constructor returns only after the service prints "listening on", so Url can be used at
        /// once.
        /// </summary>
        private Service(int port, string[] accounts)
            : base("GameService.dll", "--port " + port + string.Concat(accounts.Select(a => " --account " + a)), new Dictionary<string, string>())
        {
            Url = "http://127.0.0.1:" + port;
            WaitFor("listening on");
        }

        public string Url { get; }

        /// <summary>
        /// Port 0 lets the operating system pick an unused port, which is read and then released
        /// for the service to bind.
        /// </summary>
        private static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }

    /// <summary>The game, started at LoginScreen, with its data folder and the service's address.</summary>
    public class Game : Child
    {
        /// <summary>
        /// Counts Do calls, so each call's end marker is unique and a marker from an earlier call
        /// cannot match.
        /// </summary>
        private int _Sync;

        public Game(string serviceUrl, string dataPath = null)
            : this(serviceUrl ?? "http://127.0.0.1:9", dataPath ?? Directory.CreateTempSubdirectory("brilaria").FullName, 0)
        {
        }

        /// <summary>
        /// The unused int only sets this overload apart from the public one, whose defaults have
        /// already been filled in.
        /// </summary>
        private Game(string serviceUrl, string dataPath, int unused)
            : base("BrilaRia.Start.dll", string.Empty, new Dictionary<string, string>
            {
                ["BRILARIA_SERVICE_URL"] = serviceUrl,
                ["BRILARIA_DATA_PATH"] = dataPath
            })
        {
            DataPath = dataPath;
        }

        public string DataPath { get; }

        /// <summary>Logs in at LoginScreen as a player would, and waits for the next scene.</summary>
        public string LogIn(string id, string password)
        {
            const string menu = "UI Root/MenuController/LoginMenu";
            return Do("wait 0.5", "type " + menu + "/UserName " + id, "type " + menu + "/Password " + password,
                "click " + menu + "/LoginButton", "wait 12");
        }

        /// <summary>Runs typed commands; returns what they printed.</summary>
        public string Do(params string[] commands)
        {
            // Count is read before any command is written, so the lines returned start after
            // everything printed by earlier calls.
            string marker = "# done " + (++_Sync);
            int start = Count;
            foreach (string command in commands)
            {
                Input.WriteLine(command);
            }
            Input.WriteLine(marker);
            Input.Flush();
            // The marker command shows up as a line "> # done N"; that line's index becomes the
            // exclusive end, so the marker itself is left out of the result.
            int end = WaitFor("^> " + Regex.Escape(marker) + "$", start);
            return string.Join("\n", Lines(start, end));
        }

        /// <summary>The distance between two objects as `show` printed them.</summary>
        public static float Distance(string shown, string a, string b)
        {
            // Straight-line distance between the two positions: (0, 0, 0) and (3, 4, 0) give 5.
            float[] p = Position(shown, a), q = Position(shown, b);
            return MathF.Sqrt((p[0] - q[0]) * (p[0] - q[0]) + (p[1] - q[1]) * (p[1] - q[1]) + (p[2] - q[2]) * (p[2] - q[2]));
        }

        private static float[] Position(string shown, string path)
        {
            Match m = Regex.Match(shown, Regex.Escape(path) + @" active=\w+ position=\(([-\d.]+), ([-\d.]+), ([-\d.]+)\)");
            Assert.True(m.Success, "no position of " + path + " in:\n" + shown);
            return new[] { 1, 2, 3 }.Select(i => float.Parse(m.Groups[i].Value, CultureInfo.InvariantCulture)).ToArray();
        }
    }

    /// <summary>
    /// The game in this process, started as the start starts it, for what a test sets up through
    /// the game's own classes (an offline player, whose log-in stops at its expiry check).
    /// </summary>
    public sealed class Local : IDisposable
    {
        private readonly StringWriter _Output = new StringWriter();
        private readonly Runner _Runner;
        /// <summary>
        /// Holds each variable's value from before Set, so Dispose can put it back.
        /// </summary>
        private readonly Dictionary<string, string> _Before = new Dictionary<string, string>();

        public Local(string serviceUrl, string dataPath = null)
        {
            // Both variables are set before the engine is reset and Program.Boot runs.
            Set("BRILARIA_SERVICE_URL", serviceUrl ?? "http://127.0.0.1:9");
            Set("BRILARIA_DATA_PATH", dataPath ?? Directory.CreateTempSubdirectory("brilaria").FullName);
            UnityEngine.Engine.Reset();
            // Log messages go into the same writer as the runner's output, so Do returns them
            // together.
            UnityEngine.Debug.Logged += (type, text) => _Output.WriteLine(type + ": " + text);
            _Runner = Program.Boot(_Output);
        }

        private void Set(string name, string value)
        {
            _Before[name] = Environment.GetEnvironmentVariable(name);
            Environment.SetEnvironmentVariable(name, value);
        }

        public string Do(params string[] commands)
        {
            // Records the text length before the commands run, so Substring returns only what
            // these commands wrote.
            int start = _Output.GetStringBuilder().Length;
            foreach (string command in commands)
            {
                _Runner.Execute(command);
            }
            return _Output.ToString().Substring(start);
        }

        public void Dispose()
        {
            // Resets the engine and the IOController statics because they outlive this object in
            // the test process; tests run one at a time (see the assembly attribute), so the next
            // test starts without this one's player or objects.
            UnityEngine.Engine.Reset();
            IOController.Player = null;
            IOController.SpaceObjectList = null;
            IOController.FinishedLoadingSpaceObjects = false;
            foreach (KeyValuePair<string, string> pair in _Before)
            {
                // A variable that was unset before gets null here, which removes it again.
                Environment.SetEnvironmentVariable(pair.Key, pair.Value);
            }
        }
    }
}
