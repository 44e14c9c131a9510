// Stand-in for the engine's Application, Time, Debug, PlayerPrefs, SystemInfo and QualitySettings, and their enums.
// Data lives in one folder: env GAME_DATA_PATH, default ~/.drataVio (Application.persistentDataPath). PlayerPrefs
// are kept in playerprefs.json there, the device id in device_id there.
// Test member: Application.internetReachability is settable.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		static string dataPath;
		static string _loadedLevelName = "";

		/// <summary>The data folder: GAME_DATA_PATH, else ~/.drataVio; made when first asked.</summary>
		public static string persistentDataPath
		{
			get
			{
				if (dataPath == null)
				{
					string p = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
					if (string.IsNullOrEmpty(p)) p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".drataVio");
					Directory.CreateDirectory(p);
					dataPath = p;
				}
				return dataPath;
			}
		}

		/// <summary>Reachable unless a test sets NotReachable.</summary>
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

		/// <summary>The stand-in plays the Android player.</summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

		public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;

		/// <summary>From the process culture (LANG): de, fr, pt, es, tr, else Unknown.</summary>
		public static SystemLanguage systemLanguage
		{
			get
			{
				switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
				{
					case "de": return SystemLanguage.German;
					case "fr": return SystemLanguage.French;
					case "pt": return SystemLanguage.Portuguese;
					case "es": return SystemLanguage.Spanish;
					case "tr": return SystemLanguage.Turkish;
					default: return SystemLanguage.Unknown;
				}
			}
		}

		public static string loadedLevelName { get { return _loadedLevelName; } internal set { _loadedLevelName = value; } }

		/// <summary>The scene is built by the builder registered with EngineLoop.RegisterScene, at the next Step.</summary>
		public static AsyncOperation LoadLevelAsync(string name) { return EngineLoop.LoadSceneAsync(name); }

		/// <summary>Sends OnApplicationQuit to the scripts, saves PlayerPrefs and sets EngineLoop.quitRequested.</summary>
		public static void Quit()
		{
			EngineLoop.RequestQuit();
			PlayerPrefs.Save();
		}
	}

	/// <summary>Game time, advanced by EngineLoop.Step.</summary>
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }

		internal static void Advance(float dt)
		{
			deltaTime = dt;
			time += dt;
		}
	}

	/// <summary>Prints to standard output.</summary>
	public static class Debug
	{
		static void Write(string level, object message)
		{
			Console.Out.WriteLine(level + (message == null ? "Null" : message.ToString()));
		}

		public static void Log(object message) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogException(Exception exception) { Write("Exception: ", exception); }
	}

	/// <summary>Int settings kept in playerprefs.json in the data folder; Save writes the file.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, int> values;
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

		static Dictionary<string, int> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, int>();
					try
					{
						if (File.Exists(FilePath))
							values = System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, int>>(File.ReadAllText(FilePath)) ?? values;
					}
					catch (Exception e) { Debug.LogException(e); }
				}
				return values;
			}
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			int v;
			return Values.TryGetValue(key, out v) ? v : defaultValue;
		}

		public static void SetInt(string key, int value) { Values[key] = value; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); }

		public static void Save() { File.WriteAllText(FilePath, System.Text.Json.JsonSerializer.Serialize(Values)); }

		/// <summary>For tests: forget the in-memory values so they are read again from the data folder.</summary>
		public static void Reload() { values = null; }
	}

	public static class SystemInfo
	{
		/// <summary>A GUID kept in the data folder, so stable for that folder.</summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				string path = Path.Combine(Application.persistentDataPath, "device_id");
				if (File.Exists(path)) return File.ReadAllText(path).Trim();
				string id = Guid.NewGuid().ToString("N");
				File.WriteAllText(path, id);
				return id;
			}
		}

		public static string deviceModel { get { return "Stand-in Player (" + Environment.OSVersion.Platform + ")"; } }
		public static string deviceName { get { return Environment.MachineName; } }

		/// <summary>The machine's memory in MB.</summary>
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }

		public static bool SupportsTextureFormat(TextureFormat format) { return true; }
	}

	/// <summary>Nothing is drawn, so there is no quality to set.</summary>
	public static class QualitySettings
	{
		public static void SetQualityLevel(int index) { }
	}

	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

	/// <summary>The engine's numeric values (sent to the server).</summary>
	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
		LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
	}

	public enum SystemLanguage { French = 14, German = 15, Portuguese = 28, Spanish = 34, Turkish = 37, Unknown = 42 }

	public enum ThreadPriority { Low = 0, Normal = 2 }

	public enum TextureFormat { RGBA32 = 4, ETC2_RGBA8 = 47 }

	public enum TouchScreenKeyboardType { Default = 0, EmailAddress = 7 }

	public enum TextAnchor { UpperLeft = 0, MiddleLeft = 3, MiddleCenter = 4 }
}
