// Stand-in for the engine's Application, Time, Debug, PlayerPrefs, SystemInfo and QualitySettings, and their enums.
// Data lives in one folder: env GAME_DATA_PATH, default ~/.drataVio (Application.persistentDataPath). PlayerPrefs
// are kept in playerprefs.json there, the device id in device_id there.
// Test-only members: Application.internetReachability and Application.platform are settable (EngineLoop.Reset puts
// them back: reachable, Android).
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
		static int _loadedLevel = -1;
		static readonly List<string> levels = new List<string>();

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

		public static string temporaryCachePath { get { return persistentDataPath; } }

		/// <summary>Reachable unless a test sets NotReachable.</summary>
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

		/// <summary>The stand-in plays the mobile player: Android unless a test sets another.</summary>
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;

		public static bool isEditor { get { return false; } }
		public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
		public static string version { get; set; } = "1.0";
		public static int targetFrameRate { get; set; } = 30;
		public static bool runInBackground { get; set; }
		public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;

		/// <summary>From the process culture (LANG): de, fr, pt, es, tr, en, ... else Unknown.</summary>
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
					case "it": return SystemLanguage.Italian;
					case "nl": return SystemLanguage.Dutch;
					case "ru": return SystemLanguage.Russian;
					case "en": return SystemLanguage.English;
					default: return SystemLanguage.Unknown;
				}
			}
		}

		public static string loadedLevelName { get { return _loadedLevelName; } }
		public static int loadedLevel { get { return _loadedLevel; } }

		internal static void SetLoadedLevel(string name)
		{
			_loadedLevelName = name;
			if (!levels.Contains(name)) levels.Add(name);
			_loadedLevel = levels.IndexOf(name);
		}

		/// <summary>The scene is built by the builder registered with EngineLoop.RegisterScene, at the next Step.</summary>
		public static AsyncOperation LoadLevelAsync(string name) { return EngineLoop.LoadSceneAsync(name); }

		public static void LoadLevel(string name) { EngineLoop.LoadScene(name); }

		/// <summary>Sends OnApplicationQuit to the scripts, saves PlayerPrefs and sets EngineLoop.quitRequested.</summary>
		public static void Quit()
		{
			EngineLoop.RequestQuit();
			PlayerPrefs.Save();
		}

		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }

		internal static void ResetState()
		{
			internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			platform = RuntimePlatform.Android;
			_loadedLevelName = "";
			_loadedLevel = -1;
		}
	}

	/// <summary>Game time, advanced by EngineLoop.Step.</summary>
	public static class Time
	{
		static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float timeScale { get; set; } = 1;
		public static int frameCount { get; private set; }
		public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }

		internal static void Advance(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt;
			unscaledTime += dt;
			deltaTime = dt * timeScale;
			time += deltaTime;
		}

		internal static void ResetTime()
		{
			time = deltaTime = unscaledTime = unscaledDeltaTime = 0;
			timeScale = 1;
			frameCount = 0;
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
		public static void Log(object message, Object context) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogError(object message, Object context) { Write("Error: ", message); }
		public static void LogException(Exception exception) { Write("Exception: ", exception); }
		public static void LogException(Exception exception, Object context) { Write("Exception: ", exception); }
		public static void LogFormat(string format, params object[] args) { Write("", string.Format(format, args)); }
		public static void LogWarningFormat(string format, params object[] args) { Write("Warning: ", string.Format(format, args)); }
		public static void LogErrorFormat(string format, params object[] args) { Write("Error: ", string.Format(format, args)); }
	}

	/// <summary>Key/value settings kept in playerprefs.json in the data folder; Save writes the file.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, string>();
					try
					{
						if (File.Exists(FilePath))
							values = System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) ?? values;
					}
					catch (Exception e) { Debug.LogException(e); }
				}
				return values;
			}
		}

		static string Get(string key, string prefix)
		{
			lock (typeof(PlayerPrefs))
			{
				string v;
				return Values.TryGetValue(key, out v) && v.StartsWith(prefix) ? v.Substring(prefix.Length) : null;
			}
		}

		static void Set(string key, string value) { lock (typeof(PlayerPrefs)) Values[key] = value; }

		public static int GetInt(string key, int defaultValue = 0)
		{
			string v = Get(key, "i:");
			return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture);
		}

		public static float GetFloat(string key, float defaultValue = 0)
		{
			string v = Get(key, "f:");
			return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture);
		}

		public static string GetString(string key, string defaultValue = "") { return Get(key, "s:") ?? defaultValue; }

		public static void SetInt(string key, int value) { Set(key, "i:" + value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, "f:" + value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, "s:" + value); }

		public static bool HasKey(string key) { lock (typeof(PlayerPrefs)) return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { lock (typeof(PlayerPrefs)) Values.Remove(key); }
		public static void DeleteAll() { lock (typeof(PlayerPrefs)) Values.Clear(); }

		public static void Save()
		{
			lock (typeof(PlayerPrefs))
				File.WriteAllText(FilePath, System.Text.Json.JsonSerializer.Serialize(Values));
		}

		/// <summary>For tests: forget the in-memory values so they are read again from the data folder.</summary>
		public static void Reload() { lock (typeof(PlayerPrefs)) values = null; }
	}

	public static class SystemInfo
	{
		/// <summary>A GUID kept in the data folder, so stable for that folder.</summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				lock (typeof(SystemInfo))
				{
					string path = Path.Combine(Application.persistentDataPath, "device_id");
					if (File.Exists(path)) return File.ReadAllText(path).Trim();
					string id = Guid.NewGuid().ToString("N");
					File.WriteAllText(path, id);
					return id;
				}
			}
		}

		public static string deviceModel { get { return "Stand-in Player (" + Environment.OSVersion.Platform + ")"; } }
		public static string deviceName { get { return Environment.MachineName; } }
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }

		/// <summary>The machine's memory in MB.</summary>
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }

		public static bool SupportsTextureFormat(TextureFormat format) { return true; }
	}

	public static class QualitySettings
	{
		static int level = 3;
		public static void SetQualityLevel(int index) { level = index; }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = index; }
		public static int GetQualityLevel() { return level; }
	}

	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

	/// <summary>The engine's numeric values (sent to the server).</summary>
	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
		LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
	}

	public enum SystemLanguage
	{
		Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7, Danish = 8,
		Dutch = 9, English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15, Greek = 16, Hebrew = 17,
		Icelandic = 19, Indonesian = 20, Italian = 21, Japanese = 22, Korean = 23, Latvian = 24, Lithuanian = 25, Norwegian = 26,
		Polish = 27, Portuguese = 28, Romanian = 29, Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33, Spanish = 34,
		Swedish = 35, Thai = 36, Turkish = 37, Ukrainian = 38, Vietnamese = 39, Hungarian = 18, Unknown = 42
	}

	public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, ETC_RGB4 = 34, ETC2_RGB = 45, ETC2_RGBA8 = 47 }

	public enum TouchScreenKeyboardType { Default = 0, ASCIICapable = 1, NumbersAndPunctuation = 2, URL = 3, NumberPad = 4, PhonePad = 5, NamePhonePad = 6, EmailAddress = 7 }

	public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }
}
