// The start: registers the game's scenes, loads LoginScreen and runs typed commands from standard input.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace BrilaRia.Start
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Run(Console.In, Console.Out);
            return 0;
        }

        /// <summary>Starts the game at LoginScreen and runs each command line until quit or the input ends.</summary>
        public static void Run(TextReader input, TextWriter output)
        {
            Runner runner = Boot(output);
            string line;
            while (!Application.QuitRequested && (line = input.ReadLine()) != null)
            {
                if (!runner.Execute(line))
                {
                    break;
                }
            }
        }

        /// <summary>Sets the culture and the service address, registers the scenes and loads LoginScreen.</summary>
        public static Runner Boot(TextWriter output)
        {
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            string service = Environment.GetEnvironmentVariable("BRILARIA_SERVICE_URL");
            if (!string.IsNullOrEmpty(service))
            {
                DatabaseController.WEBSERVICELOCATION = service.TrimEnd('/');
            }
            Runner runner = new Runner(output);
            Scenes.Register();
            SceneManager.LoadScene("LoginScreen");
            return runner;
        }
    }
}
