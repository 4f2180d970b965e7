// dotnet run --project player [-- DATA_DIR]: starts the game and reads a person's taps from stdin.
using System;
using System.IO;

public static class Program
{
	public static void Main(string[] args)
	{
		string dataDir = args.Length > 0 ? Path.GetFullPath(args[0]) : GameServer.StandInServer.DefaultDataDir;
		int port = int.TryParse(Environment.GetEnvironmentVariable("GAME_SERVER_PORT"), out int p) ? p : 18080;
		GamePlayer.Start(dataDir, Path.Combine(Environment.CurrentDirectory, "run", "persistent"), port);
		Console.WriteLine("ready: tap <Component>[@object] <method> [args] | click <object> | touch [object [dx dy] | x y] | type <input> <text> | web <message> | show | wait <frames> | quit");
		string line;
		while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
			Console.Write(GamePlayer.Run(line));
		GamePlayer.Stop();
	}
}
