// Stand-in for the Google Play Games SDK (GooglePlayGames, GooglePlayGames.BasicApi): activating it makes it the
// social platform; sign-in always succeeds for a local stand-in user, who then has a local access token.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi {
	public struct PlayGamesClientConfiguration {
		public class Builder {
			public PlayGamesClientConfiguration Build() {
				return new PlayGamesClientConfiguration();
			}
		}
	}
}

namespace GooglePlayGames {
	public class PlayGamesLocalUser : ILocalUser {
		public string id { get; private set; }
		public bool authenticated { get; private set; }
		// Empty until signed in.
		public string accessToken { get; private set; } = string.Empty;

		public void Authenticate(Action<bool> callback) {
			id = "GooglePlay." + SystemInfo.deviceUniqueIdentifier;
			accessToken = "local-token." + id;
			authenticated = true;
			Debug.Log("PlayGamesPlatform: signed in as " + id);
			if (callback != null) callback(true);
		}
	}

	public class PlayGamesPlatform : ISocialPlatform {
		readonly PlayGamesLocalUser _localUser = new PlayGamesLocalUser();
		readonly ISocialPlatform _reports = new LocalPlatform("GooglePlay");

		public static PlayGamesPlatform Instance { get; private set; }

		// Only the first call counts, as with the SDK.
		public static void InitializeInstance(PlayGamesClientConfiguration configuration) {
			if (Instance == null) Instance = new PlayGamesPlatform();
		}

		public static void Activate() {
			Social.Active = Instance;
		}

		public ILocalUser localUser {
			get { return _localUser; }
		}

		public string GetAccessToken() {
			return _localUser.accessToken;
		}

		public IAchievement CreateAchievement() {
			return _reports.CreateAchievement();
		}

		public void ReportScore(long score, string board, Action<bool> callback) {
			_reports.ReportScore(score, board, callback);
		}
	}
}
