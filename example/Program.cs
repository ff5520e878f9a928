using System;
using UnityEngine;

namespace GoopEscape.Example
{
    /// <summary>
    /// The start: does the engine's part. Registers the scenes, loads scene 0 (or, given a scene name, passes
    /// the splash screen and then loads that scene) and plays the commands read from standard input, one a line.
    /// The argument "social" (no scene has that name) runs SocialCalls instead.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            if (args.Length == 1 && args[0] == "social")
            {
                SocialCalls.Run();
                return;
            }
            Scenes.RegisterAll();
            Application.LoadLevel(0);
            EngineLoop.Run(2 * EngineLoop.FrameTime);
            if (args.Length > 0)
            {
                for (var i = 0; i < 120 && Application.loadedLevel == 0; i++)
                    EngineLoop.Run(0.5f);
                Application.LoadLevel(string.Join(" ", args));
                Player.Settle();
            }
            var echo = Console.IsInputRedirected;
            var scene = Application.loadedLevelName;
            Console.WriteLine("-- " + scene + " -- (type show, click NAME, toggle NAME on|off, drag NAME up|down|left|right, tap NAME [x y], back, wait SECONDS, quit)");
            string line;
            while (!EngineLoop.QuitRequested && (line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#", StringComparison.Ordinal))
                    continue;
                if (echo)
                    Console.WriteLine("> " + line);
                if (line == "quit")
                    break;
                var answer = Player.Execute(line);
                if (answer != null)
                    Console.WriteLine(answer);
                if (Application.loadedLevelName != scene)
                {
                    scene = Application.loadedLevelName;
                    Console.WriteLine("-- " + scene + " --");
                }
            }
        }
    }
}
