// Stand-in for the Facebook SDK (Facebook.Unity): Init calls back at once; logging in signs in a local stand-in user
// with a local access token (the user's answer is always yes).
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity {
	public delegate void InitDelegate();
	public delegate void FacebookDelegate<T>(T result);

	public class AccessToken {
		public AccessToken(string tokenString) {
			TokenString = tokenString;
		}

		public static AccessToken CurrentAccessToken { get; internal set; }

		public string TokenString { get; private set; }
	}

	public interface ILoginResult {
		AccessToken AccessToken { get; }
	}

	class LoginResult : ILoginResult {
		public AccessToken AccessToken { get; set; }
	}

	public static class FB {
		public static bool IsInitialized { get; private set; }

		public static bool IsLoggedIn {
			get { return AccessToken.CurrentAccessToken != null; }
		}

		public static void Init(InitDelegate onInitComplete) {
			IsInitialized = true;
			onInitComplete();
		}

		public static void ActivateApp() {
			Debug.Log("FB.ActivateApp");
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback) {
			string userId = "Facebook." + SystemInfo.deviceUniqueIdentifier;
			AccessToken.CurrentAccessToken = new AccessToken("local-token." + userId);
			Debug.Log("FB: logged in as " + userId + " with " + string.Join(",", permissions));
			callback(new LoginResult { AccessToken = AccessToken.CurrentAccessToken });
		}
	}
}
