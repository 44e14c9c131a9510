// Stand-in for the engine's player: starts the game server stand-in unless GAME_SERVER_URL is set, registers the
// scenes, loads LoadingScreen and runs the frame loop (about 30 frames a second) until Application.Quit or, when
// PLAYER_SECONDS is set, for that many seconds.
using System;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using UnityEngine;

namespace Player
{
	public static class Program
	{
		const float FRAME = 1f / 30;

		public static int Main(string[] args)
		{
			GameServerStandIn.Server server = null;
			if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_SERVER_URL")))
			{
				// Set before any App code runs: App reads it in a static initializer.
				server = new GameServerStandIn.Server();
				string url = server.Start();
				Environment.SetEnvironmentVariable("GAME_SERVER_URL", url);
				Console.WriteLine("Game server stand-in listening at " + url);
			}

			string seconds = Environment.GetEnvironmentVariable("PLAYER_SECONDS");
			double limit = string.IsNullOrEmpty(seconds) ? double.MaxValue : double.Parse(seconds, CultureInfo.InvariantCulture);

			Scenes.Register();
			EngineLoop.LoadScene("LoadingScreen");

			Stopwatch clock = Stopwatch.StartNew();
			long frames = 0;
			while (!EngineLoop.quitRequested && clock.Elapsed.TotalSeconds < limit)
			{
				EngineLoop.Step(FRAME);
				frames++;
				double wait = frames * FRAME - clock.Elapsed.TotalSeconds;
				if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
			}

			Console.WriteLine("Player: stopped after " + frames + " frames, " + EngineLoop.exceptions.Count + " exceptions from scripts");
			if (server != null) server.Stop();
			return 0;
		}
	}
}
