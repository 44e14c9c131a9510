// Stand-in for UnityEngine.CrashLog: crash reporting is not set up, its settings are printed.
namespace UnityEngine.CrashLog {
	public static class CrashReporting {
		public static void Init(string appID, string version, string userID) {
			Debug.Log("CrashReporting.Init app=" + appID + " version=" + version + " user=" + userID);
		}
	}
}
