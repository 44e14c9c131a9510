using System;
using System.Linq;
using System.Reflection;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.types;
using GameServerStandIn;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using prefabs;
using scene.audio;
using scene.ui;
using Unibill.Impl;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

namespace drataVio.Tests
{
	/// <summary>
	/// Jobs 20-23, 25, 26: account and platform links, sound settings, rewarded videos and ads, in-app purchase
	/// completion, logout and quit, buying with coins; run in the Player's Game scene against the game server stand-in.
	/// </summary>
	public class AccountTests
	{
		// Seconds to wait for a request or its result (requests go out one after another; the machine may be busy).
		const double WAIT = 10;

		// Job 20: the e-mail fullscreen: a too short address turns the field red and sends nothing; a valid one turns it
		// white again and sends addCredentials, then the success dialog shows and the window closes.
		[Fact]
		public void AddCredentialsSendsAddressAndRejectsShortOne()
		{
			GameFixture.Start();
			prefabs.AddCredentials window = UiController.overlay.fullscreenWindow.windows.OfType<prefabs.AddCredentials>().Single();
			Image field = window.emailInput.GetComponent<Image>();
			Button submit = window.buttonText.GetComponent<Button>();
			try
			{
				UiController.overlay.ShowFullscreen("addCredentials");
				Assert.True(window.gameObject.activeSelf);
				Assert.Equal(Models.i18n.Get("create"), window.buttonText.text);

				int before = GameFixture.Server.Requests.Count;
				window.emailInput.text = "a@bc";
				Assert.Equal(Color.red, field.color);
				submit.onClick.Invoke();
				GameFixture.Step(5);
				Assert.DoesNotContain(GameFixture.Server.Requests.Skip(before), r => r.Action == "addCredentials");

				window.emailInput.text = "player@example.org";
				Assert.Equal(Color.white, field.color);
				submit.onClick.Invoke();
				ReceivedRequest request = GameFixture.WaitForRequest("addCredentials", before, WAIT);
				Assert.NotNull(request);
				Assert.Equal("player@example.org", request.Fields["email"]);
				Assert.True(GameFixture.RunUntil(() => !window.gameObject.activeSelf, WAIT));
				AssertDialog("addCredentialsSuccessfulTitle");
				Assert.Empty(EngineLoop.exceptions);
			}
			finally
			{
				CloseDialog();
				if (window.gameObject.activeSelf) UiController.overlay.HideFullscreen();
				window.emailInput.text = "";
				field.color = Color.white;
			}
		}

		// Job 20: the Facebook row links through FacebookHelper (the SDK stand-in signs in) and sends
		// addCredentialsFacebook with the token, then the success dialog shows.
		[Fact]
		public void FacebookRowLinksAccount()
		{
			GameFixture.Start();
			try
			{
				Window.Show("settings");
				var row = SettingsRow<FacebookSettingEntity>();
				Assert.Equal(Models.i18n.Get("connect"), row.buttonText.text);
				Assert.Equal(row.buttonColorOff, row.buttonImage.color);

				int before = GameFixture.Server.Requests.Count;
				row.buttonImage.GetComponent<Button>().onClick.Invoke();
				ReceivedRequest request = GameFixture.WaitForRequest("addCredentialsFacebook", before, WAIT);
				Assert.NotNull(request);
				Assert.False(string.IsNullOrEmpty(request.Fields["facebookToken"]));
				Assert.True(GameFixture.RunUntil(() => Dialog.GetInstance().gameObject.activeSelf, WAIT));
				AssertDialog("addFacebookCredentialsSuccessfulTitle");
				Assert.Empty(EngineLoop.exceptions);
			}
			finally
			{
				CloseDialog();
				Window.Hide(false);
			}
		}

		// Job 20: the start's PlayPlatformHelper.Connect signed in with the Google Play stand-in and linked the account;
		// the play account row links again, and a reply with accountStatus "migration" asks before
		// addDeviceWithGooglePlay is sent (only on yes).
		[Fact]
		public void PlayAccountLinksAndAsksBeforeMigration()
		{
			GameFixture.Start();
			JObject linked = (JObject)GameFixture.Server.Data["actions"]["addCredentialsGooglePlay"].DeepClone();
			try
			{
				Assert.True(Social.localUser.authenticated);
				ReceivedRequest atStart = GameFixture.WaitForRequest("addCredentialsGooglePlay", 0, WAIT);
				Assert.NotNull(atStart);
				Assert.Equal(Social.localUser.id, atStart.Fields["playerID"]);

				GameFixture.Server.Data["actions"]["addCredentialsGooglePlay"]["result"]["accountStatus"] = "migration";
				Window.Show("settings");
				var row = SettingsRow<PlayAccountSettingEntity>();
				Assert.Equal(Models.i18n.Get("connect"), row.buttonText.text);

				int before = GameFixture.Server.Requests.Count;
				row.button.GetComponent<Button>().onClick.Invoke();
				ReceivedRequest request = GameFixture.WaitForRequest("addCredentialsGooglePlay", before, WAIT);
				Assert.NotNull(request);
				Assert.False(string.IsNullOrEmpty(request.Fields["accessToken"]));
				Assert.True(GameFixture.RunUntil(() => Dialog.GetInstance().gameObject.activeSelf, WAIT));
				Assert.Equal(Models.i18n.Get("googlePlayMigrationTitle"), Dialog.GetInstance().title.text);
				GameFixture.Step(5);
				Assert.DoesNotContain(GameFixture.Server.Requests.Skip(before), r => r.Action == "addDeviceWithGooglePlay");

				PressDialog(0);
				ReceivedRequest migrate = GameFixture.WaitForRequest("addDeviceWithGooglePlay", before, WAIT);
				Assert.NotNull(migrate);
				Assert.Equal(request.Fields["playerID"], migrate.Fields["playerID"]);
				Assert.Equal(request.Fields["accessToken"], migrate.Fields["accessToken"]);
				Assert.Empty(EngineLoop.exceptions);
			}
			finally
			{
				GameFixture.Server.Data["actions"]["addCredentialsGooglePlay"] = linked;
				CloseDialog();
				Window.Hide(false);
			}
		}

		// Job 20: delete and reset ask first: cancel sends nothing (the dialog's one cancel path, tried on delete); yes
		// sends deleteUser/resetUser and the app quits. The quit request is cleared afterwards so the shared game goes on.
		[Fact]
		public void DeleteAndResetAskFirstThenSendAndQuit()
		{
			GameFixture.Start();
			try
			{
				Window.Show("settings");
				Button delete = SettingsRow<DeleteAccountSettingEntity>().buttonImage.GetComponent<Button>();
				int before = GameFixture.Server.Requests.Count;
				delete.onClick.Invoke();
				Assert.True(GameFixture.RunUntil(() => Dialog.GetInstance().gameObject.activeSelf, WAIT));
				PressDialog(1);
				GameFixture.Step(5);
				Assert.DoesNotContain(GameFixture.Server.Requests.Skip(before), r => r.Action == "deleteUser");

				foreach (var (button, action, title) in new[] {
					(delete, "deleteUser", "deleteAccountDialogTitle"),
					(SettingsRow<ResetAccountSettingEntity>().buttonImage.GetComponent<Button>(), "resetUser", "resetAccountDialogTitle") })
				{
					ClearQuit();
					before = GameFixture.Server.Requests.Count;
					button.onClick.Invoke();
					Assert.True(GameFixture.RunUntil(() => Dialog.GetInstance().gameObject.activeSelf, WAIT));
					Assert.Equal(Models.i18n.Get(title), Dialog.GetInstance().title.text);
					Dialog.GetInstance().btn1.onClick.Invoke();
					Assert.NotNull(GameFixture.WaitForRequest(action, before, WAIT));
					Assert.True(GameFixture.RunUntil(() => EngineLoop.quitRequested, WAIT));
					CloseDialog();
				}
				Assert.Empty(EngineLoop.exceptions);
			}
			finally
			{
				ClearQuit();
				CloseDialog();
				Window.Hide(false);
			}
		}

		// Job 21: sounds, music and ambience play on their child sources; toggling Settings.SOUND/MUSIC mutes and
		// unmutes their mixer channels, is kept in PlayerPrefs, and turning sound on restarts the default ambience.
		[Fact]
		public void SoundPlaysAndSettingsMuteChannels()
		{
			GameFixture.Start();
			SoundController sound = UnityEngine.Object.FindObjectOfType<SoundController>();
			try
			{
				Assert.True(Settings.SOUND.IsEnabled());
				Assert.True(Settings.MUSIC.IsEnabled());
				Assert.Equal(0f, Volume(sound, "soundVol"));
				Assert.Equal(-8f, Volume(sound, "musicVol"));
				Assert.True(Source(sound.musicSource, "default").isPlaying);
				Assert.True(Source(sound.ambientSource, "default").isPlaying);

				AudioSource click = Source(sound.soundSource, "buttonClick");
				int clicks = click.playCount;
				sound.PlayButtonClickSound();
				Assert.Equal(clicks + 1, click.playCount);

				SoundController.PlayBattleMusic();
				Assert.True(Source(sound.musicSource, "battle").isPlaying);
				Assert.False(Source(sound.musicSource, "default").isPlaying);
				SoundController.PlayDefaultMusic();
				Assert.True(Source(sound.musicSource, "default").isPlaying);

				Assert.False(Settings.SOUND.ToogleValue());
				Assert.Equal(SoundController.VOLUME_OFF, Volume(sound, "soundVol"));
				Assert.Equal(SoundController.VOLUME_OFF, Volume(sound, "ambientVol"));
				Assert.Equal(0, PlayerPrefs.GetInt("setting_sound", 1));
				SoundController.PlaySound(Sound.BUTTON);
				Assert.Equal(clicks + 1, click.playCount);

				int ambience = Source(sound.ambientSource, "default").playCount;
				Assert.True(Settings.SOUND.ToogleValue());
				Assert.Equal(0f, Volume(sound, "soundVol"));
				Assert.Equal(0f, Volume(sound, "ambientVol"));
				Assert.Equal(1, PlayerPrefs.GetInt("setting_sound", 0));
				Assert.Equal(ambience + 1, Source(sound.ambientSource, "default").playCount);

				Assert.False(Settings.MUSIC.ToogleValue());
				Assert.Equal(SoundController.VOLUME_OFF, Volume(sound, "musicVol"));
				Assert.Equal(0, PlayerPrefs.GetInt("setting_music", 1));
				Assert.True(Settings.MUSIC.ToogleValue());
				Assert.Equal(-8f, Volume(sound, "musicVol"));
				Assert.Empty(EngineLoop.exceptions);
			}
			finally
			{
				if (!Settings.SOUND.IsEnabled()) Settings.SOUND.SetValue(true);
				if (!Settings.MUSIC.IsEnabled()) Settings.MUSIC.SetValue(true);
			}
		}

		// Rule (job 21): a server-side setting is changed on the user and sent as modifyUser "0"/"1".
		[Fact]
		public void ServerSideSettingSendsModifyUser()
		{
			GameFixture.Start();
			bool was = Settings.PUSH_MESSAGES.IsEnabled();
			int before = GameFixture.Server.Requests.Count;
			try
			{
				Assert.Equal(!was, Settings.PUSH_MESSAGES.ToogleValue());
				Assert.Equal(!was, Models.user.settings["pushMessages"]);
				ReceivedRequest request = GameFixture.WaitForRequest("modifyUser", before, WAIT);
				Assert.NotNull(request);
				Assert.Equal("pushMessages", request.Fields["field"]);
				Assert.Equal(was ? "0" : "1", request.Fields["value"]);
			}
			finally
			{
				before = GameFixture.Server.Requests.Count;
				Settings.PUSH_MESSAGES.SetValue(was);
				GameFixture.WaitForRequest("modifyUser", before, WAIT);
			}
		}

		// Job 22: the icon shows while a video token exists and opens rewardedAds; one button per token is enabled; a
		// finished ad sends getVideoCoins with the token, a skipped one shows the error dialog and sends nothing.
		[Fact]
		public void RewardedVideoSendsTokenAndSkipShowsError()
		{
			GameFixture.Start();
			JObject user = (JObject)GameFixture.Server.Data["models"]["user"];
			JToken tokens = user["videoTokens"].DeepClone();
			GameObject icon = UiController.headUpDisplay.main.transform.Find("videoAdIcon").gameObject;
			try
			{
				Assert.True(icon.activeSelf);
				SetServerUser(user, new JArray());
				Assert.True(GameFixture.RunUntil(() => !icon.activeSelf, WAIT));
				SetServerUser(user, new JArray("video-1", "video-2"));
				Assert.True(GameFixture.RunUntil(() => icon.activeSelf, WAIT));

				icon.GetComponent<Button>().onClick.Invoke();
				var page = Player.Scenes.window.pages.OfType<RewardedAdsPage>().Single();
				Assert.True(page.gameObject.activeInHierarchy);
				AdButton[] buttons = page._content.GetComponentsInChildren<AdButton>(true);
				Assert.Equal(new[] { true, true, false }, buttons.Select(b => b.interactable));

				int before = GameFixture.Server.Requests.Count;
				buttons[0].onClick.Invoke();
				ReceivedRequest request = GameFixture.WaitForRequest("getVideoCoins", before, WAIT);
				Assert.NotNull(request);
				Assert.Equal("video-1", request.Fields["videoToken"]);

				before = GameFixture.Server.Requests.Count;
				Advertisement.resultForTest = ShowResult.Skipped;
				buttons[1].onClick.Invoke();
				Assert.True(GameFixture.RunUntil(() => Dialog.GetInstance().gameObject.activeSelf, WAIT));
				Assert.Equal(Models.i18n.Get("rewardedAds.errorSkip"), Dialog.GetInstance().message.text);
				Assert.DoesNotContain(GameFixture.Server.Requests.Skip(before), r => r.Action == "getVideoCoins");
				Assert.Empty(EngineLoop.exceptions);
			}
			finally
			{
				Advertisement.resultForTest = ShowResult.Finished;
				CloseDialog();
				Window.Hide(false);
				SetServerUser(user, tokens);
			}
		}

		// Job 23: with no purchase the game sends no payment; a purchase raised by the test is sent as each store needs
		// it (Google Play, Apple, Amazon), then the payment refresh follows; a store without a branch throws and sends
		// nothing.
		[Fact]
		public void PurchaseSendsReceiptPerStoreThenRefreshesPayment()
		{
			GameFixture.Start();
			int before = GameFixture.Server.Requests.Count;
			GameFixture.Step(30);
			Assert.DoesNotContain(GameFixture.Server.Requests.Skip(before), r => r.Action.StartsWith("pay"));
			try
			{
				Unibiller.BillingPlatform = BillingPlatform.GooglePlay;
				ReceivedRequest google = Purchase(JsonConvert.SerializeObject(new { json = "{\"orderId\":\"GPA.1\"}", signature = "sig-1" }), "payGooglePayment");
				Assert.Equal("{\"orderId\":\"GPA.1\"}", google.Fields["receiptJsonString"]);
				Assert.Equal("sig-1", google.Fields["signature"]);

				Unibiller.BillingPlatform = BillingPlatform.AppleAppStore;
				Assert.Equal("apple-receipt", Purchase("apple-receipt", "payApplePayment").Fields["receipt"]);

				Unibiller.BillingPlatform = BillingPlatform.AmazonAppstore;
				ReceivedRequest amazon = Purchase(JsonConvert.SerializeObject(new { isSandbox = false, userId = "amzn-user", receiptId = "amzn-receipt" }), "payAmazonPayment");
				Assert.Equal("amzn-user", amazon.Fields["amazonUserID"]);
				Assert.Equal("amzn-receipt", amazon.Fields["receiptID"]);

				Unibiller.BillingPlatform = BillingPlatform.WindowsPhone8;
				before = GameFixture.Server.Requests.Count;
				Assert.Throws<ArgumentException>(() => Unibiller.RaisePurchaseForTest("receipt"));
				GameFixture.Step(5);
				Assert.DoesNotContain(GameFixture.Server.Requests.Skip(before), r => r.Action.StartsWith("pay"));
				Assert.Empty(EngineLoop.exceptions);
			}
			finally
			{
				Unibiller.BillingPlatform = BillingPlatform.GooglePlay;
			}
		}

		// Job 25: logout sends logoutUser and the app quits; Quit quits. The quit request is cleared afterwards so the
		// shared game goes on.
		[Fact]
		public void LogoutSendsLogoutUserAndQuits()
		{
			GameFixture.Start();
			try
			{
				ClearQuit();
				int before = GameFixture.Server.Requests.Count;
				Player.Scenes.game.Logout();
				Assert.NotNull(GameFixture.WaitForRequest("logoutUser", before, WAIT));
				Assert.True(GameFixture.RunUntil(() => EngineLoop.quitRequested, WAIT));

				ClearQuit();
				Player.Scenes.game.Quit();
				Assert.True(EngineLoop.quitRequested);
				Assert.Empty(EngineLoop.exceptions);
			}
			finally
			{
				ClearQuit();
			}
		}

		// Job 26: with too few coins ConfirmBuy opens the coin shop with the shop tutorial step and buys nothing; with
		// enough it asks, "no" buys nothing and "yes" runs the action.
		[Fact]
		public void ConfirmBuyOpensCoinShopOrAsksBeforeBuying()
		{
			GameFixture.Start();
			Shop shop = UiController.overlay.shop;
			bool shopStepRead = PlayerPrefs.HasKey("tutorial_shop");
			PlayerPrefs.DeleteKey("tutorial_shop");
			try
			{
				int before = GameFixture.Server.Requests.Count;
				Dialog.ConfirmBuy(Models.user.coin + 1, new BuyBoosterItem("medEvac", 1));
				Assert.True(shop.gameObject.activeSelf);
				Assert.Equal(new[] { "shop_coins" }, shop.pages.Where(p => p.gameObject.activeSelf).Select(p => p.tag));
				ReceivedRequest step = GameFixture.WaitForRequest("setTutorialStepRead", before, WAIT);
				Assert.NotNull(step);
				Assert.Equal("shop", step.Fields["name"]);
				Assert.False(Dialog.GetInstance().gameObject.activeSelf);
				shop.gameObject.SetActive(false);

				Dialog.ConfirmBuy(Models.user.coin, new BuyBoosterItem("medEvac", 1));
				Assert.True(GameFixture.RunUntil(() => Dialog.GetInstance().gameObject.activeSelf, WAIT));
				Assert.Equal(Models.i18n.Get("buy.confirm.title"), Dialog.GetInstance().title.text);
				PressDialog(1);
				GameFixture.Step(5);
				Assert.DoesNotContain(GameFixture.Server.Requests.Skip(before), r => r.Action == "buyBoosterItem");

				Dialog.ConfirmBuy(Models.user.coin, new BuyBoosterItem("medEvac", 1));
				Assert.True(GameFixture.RunUntil(() => Dialog.GetInstance().gameObject.activeSelf, WAIT));
				PressDialog(0);
				ReceivedRequest buy = GameFixture.WaitForRequest("buyBoosterItem", before, WAIT);
				Assert.NotNull(buy);
				Assert.Equal("medEvac", buy.Fields["type"]);
				Assert.False(shop.gameObject.activeSelf);
				Assert.Empty(EngineLoop.exceptions);
			}
			finally
			{
				shop.gameObject.SetActive(false);
				if (!shopStepRead) PlayerPrefs.DeleteKey("tutorial_shop");
				CloseDialog();
			}
		}

		// ------------------------------------------------------------------ helpers

		static T SettingsRow<T>() where T : Component
		{
			return Player.Scenes.window.pages.Single(p => p.tag == "settings").GetComponentInChildren<T>(true);
		}

		static AudioSource Source(AudioSource parent, string name)
		{
			return parent.transform.Find(name).GetComponent<AudioSource>();
		}

		static float Volume(SoundController sound, string channel)
		{
			float value;
			Assert.True(sound.master.GetFloat(channel, out value));
			return value;
		}

		/// <summary>Raises a purchase and returns its payment request, after which the payment refresh must follow.</summary>
		static ReceivedRequest Purchase(string receipt, string action)
		{
			int before = GameFixture.Server.Requests.Count;
			Unibiller.RaisePurchaseForTest(receipt);
			ReceivedRequest pay = GameFixture.WaitForRequest(action, before, WAIT);
			Assert.NotNull(pay);
			int at = GameFixture.Server.Requests.IndexOf(pay);
			Assert.NotNull(GameFixture.WaitForRequest("refreshPayment", at + 1, WAIT));
			return pay;
		}

		/// <summary>Gives the server's user these video tokens (a new user version) and refreshes.</summary>
		static void SetServerUser(JObject user, JToken videoTokens)
		{
			user["videoTokens"] = videoTokens;
			user["version"] = (int)user["version"] + 1;
			bool done = false;
			new Refresh().Run(result => done = true);
			Assert.True(GameFixture.RunUntil(() => done, WAIT));
		}

		static void AssertDialog(string titleKey)
		{
			Assert.True(Dialog.GetInstance().gameObject.activeSelf);
			Assert.Equal(Models.i18n.Get(titleKey), Dialog.GetInstance().title.text);
			PressDialog(0);
		}

		/// <summary>Presses the dialog's first or second button and waits until it has closed.</summary>
		static void PressDialog(int button)
		{
			Dialog dialog = Dialog.GetInstance();
			(button == 0 ? dialog.btn1 : dialog.btn2).onClick.Invoke();
			Assert.True(GameFixture.RunUntil(() => !dialog.gameObject.activeSelf, WAIT));
		}

		static void CloseDialog()
		{
			Dialog dialog = Dialog.GetInstance();
			if (dialog.gameObject.activeSelf) dialog.gameObject.SetActive(false);
		}

		/// <summary>Clears the engine stand-in's quit request (Application.Quit), so the shared game runs on.</summary>
		static void ClearQuit()
		{
			typeof(EngineLoop).GetField("quit", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		}
	}
}
