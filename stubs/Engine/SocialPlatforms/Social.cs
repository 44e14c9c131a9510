// Stand-in for UnityEngine.Social and UnityEngine.SocialPlatforms(.GameCenter): the social platform API. Sign-in always
// succeeds for a local stand-in user; achievements and scores are printed and reported as done.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine {
	public static class Social {
		/// <summary>
		/// Null until set, so localUser, CreateAchievement and ReportScore throw before a platform
		/// is assigned; Unity instead picks a default platform for the device.
		/// </summary>
		public static ISocialPlatform Active { get; set; }

		public static ILocalUser localUser {
			get { return Active.localUser; }
		}

		public static IAchievement CreateAchievement() {
			return Active.CreateAchievement();
		}

		public static void ReportScore(long score, string board, Action<bool> callback) {
			Active.ReportScore(score, board, callback);
		}
	}
}

namespace UnityEngine.SocialPlatforms {
	public interface ILocalUser {
		string id { get; }
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface IAchievement {
		string id { get; set; }
		double percentCompleted { get; set; }
		void ReportProgress(Action<bool> callback);
	}

	public interface ISocialPlatform {
		ILocalUser localUser { get; }
		IAchievement CreateAchievement();
		void ReportScore(long score, string board, Action<bool> callback);
	}

	// The local stand-in user: signing in always succeeds, the id is kept per device.
	internal class LocalUser : ILocalUser {
		readonly string _platform;

		public LocalUser(string platform) {
			_platform = platform;
		}

		public string id { get; private set; }
		public bool authenticated { get; private set; }

		public void Authenticate(Action<bool> callback) {
			id = _platform + "." + SystemInfo.deviceUniqueIdentifier;
			authenticated = true;
			Debug.Log(_platform + ": signed in as " + id);
			if (callback != null) callback(true);
		}
	}

	internal class LocalAchievement : IAchievement {
		public string id { get; set; }
		public double percentCompleted { get; set; }

		public void ReportProgress(Action<bool> callback) {
			Debug.Log("Social: achievement " + id + " at " + percentCompleted + "%");
			if (callback != null) callback(true);
		}
	}

	internal class LocalPlatform : ISocialPlatform {
		readonly ILocalUser _localUser;

		public LocalPlatform(string name) {
			_localUser = new LocalUser(name);
		}

		public ILocalUser localUser {
			get { return _localUser; }
		}

		public IAchievement CreateAchievement() {
			return new LocalAchievement();
		}

		public void ReportScore(long score, string board, Action<bool> callback) {
			Debug.Log("Social: score " + score + " on " + board);
			if (callback != null) callback(true);
		}
	}
}

namespace UnityEngine.SocialPlatforms.GameCenter {
	public class GameCenterPlatform : ISocialPlatform {
		/// <summary>
		/// Works like the local platform: sign-in always succeeds and scores only print, unlike
		/// Unity's, which goes to Game Center.
		/// </summary>
		readonly ISocialPlatform _platform = new LocalPlatform("GameCenter");

		public ILocalUser localUser {
			get { return _platform.localUser; }
		}

		public IAchievement CreateAchievement() {
			return _platform.CreateAchievement();
		}

		public void ReportScore(long score, string board, Action<bool> callback) {
			_platform.ReportScore(score, board, callback);
		}
	}
}
