// Stand-in for the Facebook SDK (Facebook.Unity): Init calls back at once; logging in signs in a local stand-in user
// with a local access token (the user's answer is always yes).
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity {
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate<T>(T result);

	public class AccessToken {
		public AccessToken(string tokenString, string userId) {
			TokenString = tokenString;
			UserId = userId;
		}

		public static AccessToken CurrentAccessToken { get; internal set; }

		public string TokenString { get; private set; }
		public string UserId { get; private set; }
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

		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null) {
			IsInitialized = true;
			if (onInitComplete != null) onInitComplete();
		}

		public static void ActivateApp() {
			Debug.Log("FB.ActivateApp");
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null) {
			string userId = "Facebook." + SystemInfo.deviceUniqueIdentifier;
			AccessToken.CurrentAccessToken = new AccessToken("local-token." + userId, userId);
			Debug.Log("FB: logged in as " + userId + " with " + string.Join(",", permissions ?? new string[0]));
			if (callback != null) callback(new LoginResult { AccessToken = AccessToken.CurrentAccessToken });
		}
	}
}
