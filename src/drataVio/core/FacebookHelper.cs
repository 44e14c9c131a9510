using System.Collections.Generic;
using Facebook.Unity;

namespace drataVio.core
{
	/// <summary>
	/// Simple helper class to access Facebook API.
	/// </summary>
	public static class FacebookHelper
	{
		/// <summary>
		/// The asynchronous callback to retrieve the Facebook access token.
		/// </summary>
		/// <param name="accessToken">The Facebook access token.</param>
		public delegate void FacebookAccessTokenDelegate(string accessToken);

		/// <summary>
		/// The requested Facebook permissions.
		/// </summary>
		private static List<string> SCOPE = new List<string> { "email" };

		/// <summary>
		/// Initializes access to the Facebook SDK.
		/// </summary>
		/// <param name="callback">The Callback called after the Facebook SDK is initialized.</param>
		public static void Init(InitDelegate callback = null)
		{
			// ActivateApp is called only once the SDK has finished initialising.
			FB.Init(delegate
			{
				FB.ActivateApp();
				if (callback != null)
				{
					callback();
				}
			});
		}

		/// <summary>
		/// Should be called at onApplicationPause.
		/// </summary>
		public static void OnResume()
		{
			// On resume the app is activated again, but only after Init has completed.
			if (FB.IsInitialized)
			{
				FB.ActivateApp();
			}
		}

		/// <summary>
		/// Gets the Facebook access token.
		/// </summary>
		/// <param name="callback">The callback which accesses the accesstoken/accesses the Accesstoken through the callback .</param>
		/// <exception cref="System.InvalidOperationException">Facebook needs to be initialized</exception>
		public static void GetAccessToken(FacebookAccessTokenDelegate callback)
		{
			// Init must have completed first, or this throws.
			if (!FB.IsInitialized)
			{
				throw new System.InvalidOperationException("facebook sdk isn't initialized");
			}

			if (IsLoggedIn())
			{
				// already logged in
				callback(AccessToken.CurrentAccessToken.TokenString);
				return;
			}

			// login in
			FB.LogInWithReadPermissions(SCOPE, delegate (ILoginResult result)
			{
				if (IsLoggedIn())
				{
					callback(result.AccessToken.TokenString);
				}
				else
				{
					// A failed or cancelled login still calls back, with an empty string in place
					// of a token.
					callback(string.Empty);
				}
			});
		}

		/// <summary>Determines if the user is facebook login.</summary>
		/// <returns>True if logged or false if not logged..</returns>
		public static bool IsLoggedIn()
		{
			return FB.IsLoggedIn;
		}
	}
}
