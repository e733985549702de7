// Runs the game server stand-in and the update host by hand, on loopback. Settings (environment):
// MINIHOCKEY_SERVER_PORT (9933), MINIHOCKEY_UPDATES_PORT (8093), MINIHOCKEY_VERSION (1, the example's version).
using System;
using System.Threading;

public static class Program {
	static string Env (string name, string value) { return Environment.GetEnvironmentVariable (name) ?? value; }

	public static void Main () {
		GameServer game = new GameServer (int.Parse (Env ("MINIHOCKEY_SERVER_PORT", "9933")));
		game.Log = Console.Out;
		game.Start ();
		UpdateHost updates = new UpdateHost (int.Parse (Env ("MINIHOCKEY_UPDATES_PORT", "8093")), "127.0.0.1:" + game.Port, Env ("MINIHOCKEY_VERSION", "1")).Start ();
		Console.WriteLine ("game server on 127.0.0.1:" + game.Port + ", update host on 127.0.0.1:" + updates.Port);
		Thread.Sleep (Timeout.Infinite);
	}
}
