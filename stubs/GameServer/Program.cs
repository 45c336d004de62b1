// Stand-in for the game's server, as a program: serves on http://127.0.0.1:<port>/ until killed.
// The port is the first argument, else GAME_SERVER_PORT, else 8400.
using System;
using System.Threading;

public static class Program
{
	public static void Main(string[] pArgs)
	{
		string lPort = pArgs.Length > 0 ? pArgs[0] : Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
		GameServer lServer = new GameServer();
		Console.WriteLine("GameServer: serving on " + lServer.Start(string.IsNullOrEmpty(lPort) ? 8400 : int.Parse(lPort)));
		Thread.Sleep(Timeout.Infinite);
	}
}
