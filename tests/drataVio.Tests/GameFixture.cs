using System;
using System.Linq;
using System.Threading;
using GameServerStandIn;
using scene.ui;
using UnityEngine;

// One running game for the whole test process: the models, UiController and App keep static state, so tests run one
// at a time. Both that and the fresh GAME_DATA_PATH are set in Rules/AssemblyInfo.cs.

namespace drataVio.Tests
{
	/// <summary>
	/// The game started once per test process as the Player starts it: the game server stand-in on loopback
	/// (GAME_SERVER_URL), the Player's scenes, LoadingScreen loaded and the frame loop stepped until the Game scene is
	/// loaded and UiController.InitializedEvent fired. Call Start() first in every test.
	/// </summary>
	public static class GameFixture
	{
		public const float FRAME = 1f / 30;

		static readonly object sync = new object();
		static bool started;
		static bool initialized;

		/// <summary>The game server stand-in: its Requests (oldest first) and Data (may be changed between requests).</summary>
		public static Server Server { get; private set; }

		/// <summary>The data folder of this run (GAME_DATA_PATH; a fresh temp folder unless the run names one).</summary>
		public static string DataPath { get; private set; }

		public static void Start()
		{
			lock (sync)
			{
				if (started) return;
				started = true;
				DataPath = Application.persistentDataPath;
				Server = new Server();
				// Set before any App code runs: App reads it in a static initializer.
				Environment.SetEnvironmentVariable("GAME_SERVER_URL", Server.Start());

				Player.Scenes.Register();
				UiController.InitializedEvent += () => initialized = true;
				EngineLoop.LoadScene("LoadingScreen");
				if (!RunUntil(() => initialized && Application.loadedLevelName == "Game", 20))
					throw new TimeoutException("the game did not reach the Game scene with the UI initialized");
			}
		}

		/// <summary>n frames of 1/30 s game time, each followed by a short sleep so HTTP replies can arrive.</summary>
		public static void Step(int n = 1)
		{
			for (int i = 0; i < n; i++)
			{
				EngineLoop.Step(FRAME);
				Thread.Sleep(2);
			}
		}

		/// <summary>Steps until condition holds or seconds of real time pass; true when it holds.</summary>
		public static bool RunUntil(Func<bool> condition, double seconds)
		{
			DateTime end = DateTime.UtcNow.AddSeconds(seconds);
			while (!condition())
			{
				if (DateTime.UtcNow > end) return false;
				Step();
			}
			return true;
		}

		/// <summary>
		/// Steps until the server received a request with the action beyond the first `after` requests (e.g.
		/// Server.Requests.Count taken before the action) and returns it; null after the timeout.
		/// </summary>
		public static ReceivedRequest WaitForRequest(string action, int after = 0, double seconds = 5)
		{
			ReceivedRequest found = null;
			RunUntil(() => (found = Server.Requests.Skip(after).FirstOrDefault(r => r.Action == action)) != null, seconds);
			return found;
		}
	}
}
