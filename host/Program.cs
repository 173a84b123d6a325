using System;
using System.Collections.Generic;
using System.Globalization;
using Stubs;

namespace Host
{
    /// <summary>
    /// `dotnet run --project host [-- --data DIR] [--set KEY=VALUE ...] [--snuck-server PORT[:CLIENT=BALANCE]]`. Boots the game,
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
                else if (args[i] == "--snuck-server" && i + 1 < args.Length)
                {
                    // PORT[:CLIENT=BALANCE,...]: the SNUCK wallet stand-in on 127.0.0.1 with these balances.
                    var spec = args[++i].Split(new[] { ':' }, 2);
                    var balances = new Dictionary<string, float>();
                    if (spec.Length > 1)
                        foreach (var entry in spec[1].Split(','))
                        {
                            var pair = entry.Split('=');
                            balances[pair[0]] = float.Parse(pair[1], CultureInfo.InvariantCulture);
                        }
                    SnuckServer.Start(int.Parse(spec[0]), balances);
                }
                else
                {
                    Console.Error.WriteLine("usage: Host [--data DIR] [--set KEY=VALUE]... [--snuck-server PORT[:CLIENT=BALANCE,...]]");
                    return 2;
                }
            }
            var game = HostGame.Start(dataDir);
            Console.Write(game.Show(null));
            string line;
            while (!game.Quitted && (line = Console.ReadLine()) != null)
                Console.Write(game.Run(line));
            game.Quit();
            SnuckServer.Stop();
            return 0;
        }
    }
}
