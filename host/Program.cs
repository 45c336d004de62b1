using System;

/// <summary>
/// The program's start: reads its settings from arguments (--server, --prefs, --version, --screen WxH,
/// --device) or the environment (GAME_SERVER_ADDRESS, GAME_PREFS_FILE, GAME_APP_VERSION, GAME_SCREEN,
/// GAME_DEVICE_ID), starts the game at the Loading scene, then runs one typed command a line.
/// </summary>
public static class Program
{
	public static int Main(string[] pArgs)
	{
		string lScreen = _Setting(pArgs, "--screen", "GAME_SCREEN", "1080x1920");
		string[] lSize = lScreen.Split('x');
		GameHost.Configure(
			_Setting(pArgs, "--server", "GAME_SERVER_ADDRESS", null),
			_Setting(pArgs, "--prefs", "GAME_PREFS_FILE", "game.prefs.json"),
			_Setting(pArgs, "--version", "GAME_APP_VERSION", "1.0.0"),
			int.Parse(lSize[0]), int.Parse(lSize[1]),
			_Setting(pArgs, "--device", "GAME_DEVICE_ID", "device-" + Environment.MachineName));

		GameHost.Start();
		Console.WriteLine(GameHost.Status());

		string lLine;
		while ((lLine = Console.ReadLine()) != null)
		{
			if (lLine.Trim().Length == 0)
				continue;
			Console.WriteLine(GameHost.Run(lLine));
			if (lLine.Trim() == "quit")
				return 0;
		}
		// The input ended: the application closes as on quit, so its prefs are kept.
		Console.WriteLine(GameHost.Run("quit"));
		return 0;
	}

	private static string _Setting(string[] pArgs, string pFlag, string pVariable, string pDefault)
	{
		int lIndex = Array.IndexOf(pArgs, pFlag);
		if (lIndex >= 0 && lIndex + 1 < pArgs.Length)
			return pArgs[lIndex + 1];
		return Environment.GetEnvironmentVariable(pVariable) ?? pDefault;
	}
}
