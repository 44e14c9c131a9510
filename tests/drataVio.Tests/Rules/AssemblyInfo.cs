using System;
using System.IO;
using System.Runtime.CompilerServices;

// The rule tests swap the static models (ChangeEventSource<T>) that the live game (GameFixture) also uses, so no two
// tests may run at once.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace drataVio.Tests.Rules {
	static class TestDataFolder {
		/// <summary>
		/// Unless the run names one, the engine stand-in's data folder (PlayerPrefs, caches) is a fresh temp folder
		/// per test process, set before any test can read Application.persistentDataPath, never the user's home.
		/// </summary>
		[ModuleInitializer]
		internal static void Init() {
			if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_DATA_PATH")))
				Environment.SetEnvironmentVariable("GAME_DATA_PATH", Path.Combine(Path.GetTempPath(), "drataVio.Tests." + Guid.NewGuid().ToString("N")));
		}
	}
}
