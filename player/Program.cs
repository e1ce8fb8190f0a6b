// The headless player: does Unity's part for the game's scripts. It builds the scene (Scene.cs), runs
// frames and hands the user's input lines to the game (Commands.cs), with game/ (or a copy of it that is
// the current directory) as working directory.
using System;
using System.IO;
using UnityEngine;

namespace HeadlessPlayer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (!Directory.Exists("NPS")) Directory.SetCurrentDirectory(Scene.GameFolder());
            EngineHost.QuitHandler = () => Environment.Exit(0);
            Scene.Build();
            EngineHost.Frame();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim() == "quit") break;
                Commands.Run(line);
            }
            return 0;
        }
    }
}
