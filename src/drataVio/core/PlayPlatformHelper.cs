/*
 * Wraps the device's social platform for sign-in, linking to the game's server account and
 * reporting achievements and scores. GetPlayPlatform lazily creates one shared platform, here the
 * Google Play variant. Connect authenticates through Social.localUser; a successful sign-in calls
 * LinkAccount, which subscribes to the UI's initialized event and then sends the platform's
 * credentials to the server. The reply's achievements and rankings are reported back to the
 * platform, and a "migration" account status asks the user whether to send a second,
 * device-linking request.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using scene;
using scene.ui;

using drataVio.models;
using drataVio.models.profiles;
using drataVio.core.actions;

namespace drataVio.core {
	public static class PlayPlatformHelper {
		
		/// <summary>
		/// Shared by all callers; created on the first GetPlayPlatform call.
		/// </summary>
		private static PlayPlatform instance;

		public static PlayPlatform GetPlayPlatform () {
			if (instance == null) {
				instance = new GooglePlay();
			}

			return instance;
		}
		
		public static void Connect() {
			PlayPlatform pp = GetPlayPlatform();

			// Skips authentication when the local user is already signed in.
			if (pp != null && !pp.IsConnected()) {
				pp.Connect();
			}
		}

		public class PlayPlatformAchievement {
			
			public string id;
			public double percentCompleted;
			
			public PlayPlatformAchievement () {
			}
			
			/// <summary>
			/// Copies id and progress into a Unity social achievement so ReportProgress can send
			/// it.
			/// </summary>
			public IAchievement ToSocialAchievement () {
				IAchievement achievement = Social.CreateAchievement();
				achievement.id = this.id;
				achievement.percentCompleted = this.percentCompleted;
				return achievement;
			}
			
		}

		public abstract class PlayPlatform {

			public abstract void Connect();

			public abstract void LinkAccount();

			/// <summary>
			/// Connected means the active social platform reports the local user as authenticated.
			/// </summary>
			public virtual bool IsConnected () {
				return Social.localUser.authenticated;
			}

			public virtual void ReportAchievements (List<PlayPlatformAchievement> achievements) {
				foreach (PlayPlatformAchievement achievement in achievements) {
					// Each achievement is reported on its own, and the result callback ignores
					// success.
					achievement.ToSocialAchievement().ReportProgress (success => {});
				}
			}

			public virtual void ReportRankings (Dictionary<string, long> rankings) {
				foreach (KeyValuePair<string, long> ranking in rankings) {
					Social.ReportScore(ranking.Value, ranking.Key, success => {});
				}
			}
		}

		/// <summary>
		/// Game Center variant: constructing it makes Game Center the active social platform, and
		/// linking first asks SealGameCenter for an identity verification signature.
		/// </summary>
		class GameCenter : PlayPlatform {

			public GameCenter () {
				Social.Active = new GameCenterPlatform();
			}

			public override void Connect () {
				Social.localUser.Authenticate(OnAuthFinished);
			}

			void OnAuthFinished (bool success) {
				if (success) {
					LinkAccount();
				}
			}

			public override void LinkAccount () {
				SealGameCenter.GetIdentityVerificationSignature(OnPlayerSignatureRetrieveResult);
			}
			
			/// <summary>
			/// The signature, salt and timestamp are sent with the local user's id once the UI is
			/// initialized, and the same values are reused if the user accepts migration.
			/// </summary>
			void OnPlayerSignatureRetrieveResult (string publicKeyUrl, string signature, string salt, string timestamp) {
				UiController.InitializedEvent += () => {
					new AddCredentialsGameCenter (Social.localUser.id, publicKeyUrl, signature, salt, timestamp)
					.Run (
						result => {
							// Either list may be absent from the reply; each one present is
							// reported to the platform.
							if (result.achievements != null) {
								ReportAchievements(result.achievements);
							}
							if (result.rankings != null) {
								ReportRankings(result.rankings);
							}
							// On migration, "yes" sends the device-linking request and reports its
							// results, while "no" only closes the dialog.
							if (result.accountStatus == "migration") {
								Dialog.Show(Models.i18n.Get("gameCenterMigrationTitle"), Models.i18n.Get("gameCenterMigrationText"), Models.i18n.Get("yes"), dialog => {
									dialog.SlideOut();
									new AddDeviceWithGameCenter (Social.localUser.id, publicKeyUrl, signature, salt, timestamp).Run (
										result2 => {
											if (result2.achievements != null) {
												ReportAchievements(result2.achievements);
											}
											if (result2.rankings != null) {
												ReportRankings(result2.rankings);
											}
										}
									);
								}, 
								Models.i18n.Get("no"), dialog => {
									dialog.SlideOut();
								});
							}
						}
					);
				};
			}

			/// <summary>
			/// Reports through SealGameCenter with progress cast to float, instead of the Social
			/// API used by the base class.
			/// </summary>
			public override void ReportAchievements (List<PlayPlatformAchievement> achievements) {
				foreach (PlayPlatformAchievement achievement in achievements) {
					SealGameCenter.ReportAchievement(achievement.id, (float) achievement.percentCompleted, true);
				}
			}
		}

		class GooglePlay : PlayPlatform {

			public GooglePlay () {
				// Builds a default Play Games configuration and makes Play Games the active Social
				// platform, which Connect's Authenticate then uses.
				var config = new PlayGamesClientConfiguration.Builder().Build();
				PlayGamesPlatform.InitializeInstance (config);
				PlayGamesPlatform.Activate ();
			}

			public override void Connect () {
				Social.localUser.Authenticate (OnUserAuthenticate);
			}

			void OnUserAuthenticate (bool success) {
				if (success) {
					LinkAccount ();
				}
			}

			public override void LinkAccount () {
				// The token fetch runs as a coroutine on GameController after the UI's initialized
				// event fires.
				UiController.InitializedEvent += () => {
					GameController.instance.StartCoroutine(FetchOAuthCoroutine());
				};
			}

			IEnumerator FetchOAuthCoroutine() {
				string accessToken = PlayGamesPlatform.Instance.GetAccessToken();
				
				float tries = 0F;
				// Retries with waits of 1, 2, … 10 seconds: at most 10 retries and 55 seconds in
				// total, stopping early once a token appears.
				while (string.IsNullOrEmpty(accessToken) && tries < 10F) {
					yield return new WaitForSeconds(++tries);
					// Retries read the token from the Play Games local user rather than from the
					// platform instance.
					accessToken = (((PlayGamesLocalUser) Social.localUser).accessToken);
				}
				
				// If no token arrived after all retries, nothing is sent to the server.
				if (!string.IsNullOrEmpty(accessToken)) {
					new AddCredentialsGooglePlay (Social.localUser.id, accessToken)
					.Run (
						result => {
							if (result.achievements != null) {
								ReportAchievements(result.achievements);
							}
							if (result.rankings != null) {
								ReportRankings(result.rankings);
							}
							if (result.accountStatus == "migration") {
								Dialog.Show(Models.i18n.Get("googlePlayMigrationTitle"), Models.i18n.Get("googlePlayMigrationText"), Models.i18n.Get("yes"), dialog => {
									dialog.SlideOut();
									// Reuses the access token captured for the first request.
									new AddDeviceWithGooglePlay (Social.localUser.id, accessToken).Run (
										result2 => {
											if (result2.achievements != null) {
												ReportAchievements(result2.achievements);
											}
											if (result2.rankings != null) {
												ReportRankings(result2.rankings);
											}
										}
									);
								}, 
								Models.i18n.Get("no"), dialog => {
									dialog.SlideOut();
								});
							}
						}
					);
				}
			}
		}
	}
}
