using System;
using System.IO;
using Stubs;

namespace Host
{
    /// <summary>
    /// THE START: `dotnet run --project host [-- --data DIR] [--set KEY=VALUE ...]`. Boots the game,
    /// prints the scene, then reads one command a line from stdin until quit or end of input.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            var dataDir = "save";
            for (var i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data" && i + 1 < args.Length)
                    dataDir = args[++i];
                else if (args[i] == "--set" && i + 1 < args.Length)
                {
                    var pair = args[++i].Split(new[] { '=' }, 2);
                    StandInSettings.Set(pair[0], pair.Length > 1 ? pair[1] : "");
                }
                else
                {
                    Console.Error.WriteLine("usage: Host [--data DIR] [--set KEY=VALUE]...");
                    return 2;
                }
            }
            var game = HostGame.Start(dataDir);
            Console.Write(game.Show(null));
            string line;
            while (!game.Quitted && (line = Console.ReadLine()) != null)
                Console.Write(game.Run(line));
            game.Quit();
            return 0;
        }
    }
}
