using System;
using System.Net;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The start: loads Splash (or the scene named on the command line), runs the player loop and
    /// reads commands from standard input, one a line.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            WebRequest.DefaultWebProxy = new WebProxy(System.Environment.GetEnvironmentVariable("GAME_HTTP_PROXY") ?? "http://127.0.0.1:9");
            Player.Start(args.Length > 0 ? args[0] : "Splash");
            string line;
            while (!Engine.quitRequested && (line = Console.ReadLine()) != null)
            {
                try
                {
                    Console.Write(Player.Command(line));
                }
                catch (Exception e)
                {
                    Console.WriteLine("error: " + e.Message);
                }
            }
            return 0;
        }
    }
}
