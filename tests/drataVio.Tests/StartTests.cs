using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.town;
using Newtonsoft.Json.Linq;
using prefabs;
using scene.ui;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace drataVio.Tests
{
	public class StartTests
	{
		// Job 1: the start reaches the Game scene with the UI initialized and the town filled from the server's town.
		[Fact]
		public void StartReachesGameWithTownFromServer()
		{
			GameFixture.Start();

			Assert.Equal("Game", Application.loadedLevelName);
			Assert.NotNull(UiController.overlay);
			Assert.NotNull(GameFixture.WaitForRequest("initApp"));
			Assert.NotNull(GameFixture.WaitForRequest("setDevicePush"));
			Assert.NotNull(GameFixture.WaitForRequest("refreshPayment"));

			JObject casino = (JObject)GameFixture.Server.Data["models"]["town"]["buildings"]["casino"];
			BuildingController building = Array.Find(Player.Scenes.town.buildingList, b => b.tag == "casino");
			Assert.Equal((string)casino["level"], building.infoText.text);
			Assert.True(building.built.activeSelf);

			Assert.True(File.Exists(Path.Combine(GameFixture.DataPath, "data", "con.data")));
			Assert.True(File.Exists(Path.Combine(GameFixture.DataPath, "data", "i18n.data")));
			Assert.Empty(EngineLoop.exceptions);
		}

		// Job 2: a request carries action, versions, lang, v and token; its reply updates the models and fires their
		// Changed, sets the server clock delta and schedules the auto refresh.
		[Fact]
		public void RequestCarriesStateAndReplyUpdatesModels()
		{
			GameFixture.Start();
			JObject user = (JObject)GameFixture.Server.Data["models"]["user"];
			int coin = (int)user["coin"] + 7;
			user["coin"] = coin;
			user["version"] = (int)user["version"] + 1;

			User changed = null;
			EventHandler<ChangedArgs<User>> onChanged = (sender, e) => changed = e.Now;
			ChangeEventSource<User>.Changed += onChanged;
			changed = null;
			App.serverTimeDelta = TimeSpan.FromHours(1);
			var oldTimer = App.refreshTimer;
			bool done = false;
			int before = GameFixture.Server.Requests.Count;

			new Refresh().Run(result => done = true);
			var request = GameFixture.WaitForRequest("refresh", before);
			Assert.True(GameFixture.RunUntil(() => done, 5));
			ChangeEventSource<User>.Changed -= onChanged;

			Assert.NotNull(request);
			foreach (string field in new[] { "i", "c", "a", "u", "t", "m", "g", "lang", "v", "token" })
				Assert.True(request.Fields.ContainsKey(field), "missing field " + field);
			Assert.Equal(((int)user["version"] - 1).ToString(), request.Fields["u"]);
			Assert.Equal(App.APP_VERSION, request.Fields["v"]);
			Assert.False(string.IsNullOrEmpty(request.Fields["token"]));

			Assert.Equal(coin, Models.user.coin);
			Assert.NotNull(changed);
			Assert.Equal(coin, changed.coin);
			Assert.True(Math.Abs(App.serverTimeDelta.TotalMinutes) < 1);
			Assert.NotNull(App.refreshTimer);
			Assert.NotSame(oldTimer, App.refreshTimer);
			Assert.Empty(EngineLoop.exceptions);
		}

		// ---------------------------------------------------------------- helpers

		static readonly DateTime EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		static JObject User { get { return (JObject)GameFixture.Server.Data["models"]["user"]; } }

		static FeedbackController Feedback { get { return UiController.overlay.feedback; } }

		/// <summary>Runs test while the server answers action from entry (as data.json's "actions" entries), then puts
		/// the action's own entry back. The error path tests use getNews: nothing in the game sends it by itself.</summary>
		static void WithEntry(string action, string entry, Action test)
		{
			JObject actions = (JObject)GameFixture.Server.Data["actions"];
			JToken old = actions[action];
			actions[action] = JObject.Parse(entry);
			try { test(); }
			finally
			{
				if (old == null) actions.Remove(action);
				else actions[action] = old;
			}
		}

		/// <summary>Changes the server's user (a new version, so the next reply carries it).</summary>
		internal static void ChangeUser(Action<JObject> change)
		{
			change(User);
			User["version"] = (int)User["version"] + 1;
		}

		/// <summary>Runs a refresh and waits for its reply, so the game holds the server's models again.</summary>
		internal static void Refresh()
		{
			bool done = false;
			new Refresh().Run(result => done = true);
			Assert.True(GameFixture.RunUntil(() => done, 5));
		}

		static void CloseDialog()
		{
			Dialog dialog = Dialog.GetInstance();
			if (dialog.gameObject.activeSelf) dialog.gameObject.SetActive(false);
		}

		/// <summary>Moves the feedback queue on until nothing is queued or shown.</summary>
		static void ClearFeedback()
		{
			for (int i = 0; i < 50 && (Feedback.gameObject.activeSelf || Feedback.queueContainer.transform.childCount > 0); i++)
			{
				Feedback.Next();
				GameFixture.Step();
			}
		}

		// ---------------------------------------------------------------- job 1: unread news and battles

		// App.Start's InitApp callback: with unread news the news window opens; with unread battles a notice is queued
		// whose showing sends markBattlesRead. The game starts once per process, so the running App's Start is called
		// again as the engine calls it (its loadedLevel check keeps the Game scene).
		[Fact]
		public void StartWithUnreadNewsAndBattlesOpensNewsAndSendsMarkBattlesRead()
		{
			GameFixture.Start();
			ClearFeedback();
			ChangeUser(u => { u["numUnreadNews"] = 1; u["numUnreadBattles"] = 2; });
			int before = GameFixture.Server.Requests.Count;
			try
			{
				typeof(App).GetMethod("Start", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(App.instance, null);

				Assert.NotNull(GameFixture.WaitForRequest("initApp", before));
				Assert.NotNull(GameFixture.WaitForRequest("markBattlesRead", before));
				Assert.True(Window.IsVisible());
				Assert.True(UiController.content.window.pages.Find(p => p.tag == "news").gameObject.activeSelf);
				Assert.Equal(Models.i18n.Get("feedback.battleReports.unread"),
					Feedback.showContainer.GetComponentInChildren<MessageFeedback>().text.text);
			}
			finally
			{
				ChangeUser(u => { u["numUnreadNews"] = 0; u["numUnreadBattles"] = 0; });
				Refresh();
				Window.Hide(false);
				ClearFeedback();
			}
			Assert.Empty(EngineLoop.exceptions);
		}

		// ---------------------------------------------------------------- job 2: error paths

		// An error reply reaches OnError: the button is enabled again, the error delegate gets the result and the error
		// dialog shows the server's msg (the general error text when the reply has none).
		[Fact]
		public void ErrorReplyShowsTheServersMessage()
		{
			GameFixture.Start();
			Button button = new GameObject("button").AddComponent<Button>();
			Dialog dialog = Dialog.GetInstance();
			try
			{
				foreach (string msg in new[] { "Not enough money.", null })
				{
					WithEntry("getNews", new JObject { ["result"] = new JObject { ["status"] = "error", ["msg"] = msg } }.ToString(), () =>
					{
						GetNews.Result error = null;
						bool success = false;
						new GetNews().SetButton(button).Run(r => success = true, r => error = r);
						Assert.False(button.interactable);
						Assert.True(GameFixture.RunUntil(() => error != null, 5));

						Assert.False(success);
						Assert.True(button.interactable);
						Assert.True(dialog.gameObject.activeSelf);
						Assert.Equal(Models.i18n.Get("error"), dialog.title.text);
						Assert.Equal(msg ?? Models.i18n.Get("errServerGeneral"), dialog.message.text);
					});
					CloseDialog();
				}
			}
			finally
			{
				CloseDialog();
				UnityEngine.Object.Destroy(button.gameObject);
			}
			Assert.Empty(EngineLoop.exceptions);
		}

		// No reply (the connection closed): the action's OnHttpError enables its button again; neither delegate runs
		// and no client error is reported (that is the bad JSON path).
		[Fact]
		public void NoReplyEnablesTheButtonAgain()
		{
			GameFixture.Start();
			Button button = new GameObject("button").AddComponent<Button>();
			int before = GameFixture.Server.Requests.Count;
			try
			{
				WithEntry("getNews", "{ 'drop': true }", () =>
				{
					bool called = false;
					new GetNews().SetButton(button).Run(r => called = true, r => called = true);
					Assert.False(button.interactable);
					Assert.True(GameFixture.RunUntil(() => button.interactable, 5));
					GameFixture.Step(10);

					Assert.False(called);
					Assert.NotNull(GameFixture.WaitForRequest("getNews", before, 0));
					Assert.Null(GameFixture.WaitForRequest("reportClientError", before, 0));
				});
			}
			finally
			{
				UnityEngine.Object.Destroy(button.gameObject);
			}
			Assert.Empty(EngineLoop.exceptions);
		}

		// A reply that is no JSON reaches OnJsonError (button enabled again, neither delegate runs) after App reported
		// it to the server with the raw body (over 1,024 characters as a multipart form); so does an empty body, which
		// parses to no reply. (The internal JSON error panel is shown outside the Game scene only.)
		[Theory]
		[InlineData("<html>Bad gateway</html>", 1)]
		[InlineData("<html>Bad gateway</html>", 50)]
		[InlineData("", 1)]
		public void BadJsonIsReportedAndEnablesTheButtonAgain(string part, int repeat)
		{
			string body = string.Concat(Enumerable.Repeat(part, repeat));
			GameFixture.Start();
			Button button = new GameObject("button").AddComponent<Button>();
			int before = GameFixture.Server.Requests.Count;
			try
			{
				WithEntry("getNews", "{ 'raw': '" + body + "' }", () =>
				{
					bool called = false;
					new GetNews().SetButton(button).Run(r => called = true, r => called = true);
					Assert.True(GameFixture.RunUntil(() => button.interactable, 5));

					var report = GameFixture.WaitForRequest("reportClientError", before);
					Assert.False(called);
					Assert.NotNull(report);
					Assert.Equal("SendRequest->HandleResponse", report.Fields["error"]);
					Assert.Equal(body, report.Fields["raw data"]);
				});
			}
			finally
			{
				UnityEngine.Object.Destroy(button.gameObject);
			}
			Assert.Empty(EngineLoop.exceptions);
		}

		// No network: nothing is sent and the "not reachable" dialog shows (the Game scene's form of the panel); a newer
		// request replaces the waiting one; once reachable the dialog slides out and the waiting request is sent once.
		[Fact]
		public void NoNetworkWaitsAndSendsTheRequestOnceReachable()
		{
			GameFixture.Start();
			Dialog dialog = Dialog.GetInstance();
			int before = GameFixture.Server.Requests.Count;
			try
			{
				WithEntry("getNews", "{}", () =>
				{
					Application.internetReachability = NetworkReachability.NotReachable;
					bool first = false, second = false;
					new GetNews().Run(r => first = true);
					new GetNews().Run(r => second = true);
					GameFixture.Step(10);

					Assert.True(dialog.gameObject.activeSelf);
					Assert.Equal(Models.i18n.Get("errNetworkNotReachable"), dialog.message.text);
					Assert.Null(GameFixture.WaitForRequest("getNews", before, 0));

					Application.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
					Assert.True(GameFixture.RunUntil(() => second && !dialog.gameObject.activeSelf, 5));
					GameFixture.Step(10);
					Assert.False(first);
					Assert.Single(GameFixture.Server.Requests.Skip(before).Where(r => r.Action == "getNews"));
				});
			}
			finally
			{
				Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
				CloseDialog();
			}
			Assert.Empty(EngineLoop.exceptions);
		}

		// A reply with isBlocked shows the userBlocked fullscreen.
		[Fact]
		public void BlockedUserGetsTheBlockedFullscreen()
		{
			GameFixture.Start();
			try
			{
				WithEntry("getNews", "{ 'result': { 'isBlocked': true } }", () =>
				{
					bool done = false;
					new GetNews().Run(r => done = true);
					Assert.True(GameFixture.RunUntil(() => done, 5));
					Assert.Equal("userBlocked", UiController.overlay.fullscreenWindow.activeTag);
				});
			}
			finally
			{
				UiController.overlay.HideFullscreen();
			}
			Assert.Empty(EngineLoop.exceptions);
		}

		// ---------------------------------------------------------------- job 2: rules

		// The server clock delta: the server's reply time, plus the flight time (half of the round trip less the
		// server's time), minus the client's receive time; i.e. serverOut - (serverOut - serverIn) / 2 - the middle of
		// send and receive. The reply's server clock runs 3 s behind and took 2 s: the delta is -4 s less half the trip.
		[Fact]
		public void ServerClockDeltaFromTheReplyTimes()
		{
			GameFixture.Start();
			TimeSpan oldDelta = App.serverTimeDelta;
			double sent = (DateTime.UtcNow - EPOCH).TotalSeconds;
			double serverOut = sent - 3;
			string raw = new JObject { ["result"] = new JObject {
				["status"] = "ok", ["serverIn"] = serverOut - 2, ["serverOut"] = serverOut } }.ToString();
			try
			{
				WithEntry("getNews", new JObject { ["raw"] = raw }.ToString(), () =>
				{
					bool done = false;
					new GetNews().Run(r => done = true);
					Assert.True(GameFixture.RunUntil(() => done, 5));
					double received = (DateTime.UtcNow - EPOCH).TotalSeconds;

					Assert.InRange(App.serverTimeDelta.TotalSeconds, -4 - (received - sent) - 0.002, -4 + 0.002);
				});
			}
			finally
			{
				App.serverTimeDelta = oldDelta;
			}
			Assert.Empty(EngineLoop.exceptions);
		}

		// TimerController: a timer ticks with the remaining seconds only when they, rounded up, are a multiple of its
		// interval; once none remain it is deregistered and done runs once. Time is the server clock (ServerNow), which
		// the test moves through App.serverTimeDelta.
		[Fact]
		public void TimerTicksOnItsIntervalAndEndsOnce()
		{
			GameFixture.Start();
			TimeSpan oldDelta = App.serverTimeDelta;
			DateTime end = App.ServerNow.AddSeconds(4);
			var ticks = new List<double>();
			int done = 0;
			TimerController.Timer timer = TimerController.RegisterTimer(end, remaining => ticks.Add(remaining), 2, () => done++);
			Action<double> remainingSeconds = s => App.serverTimeDelta = end - DateTime.UtcNow - TimeSpan.FromSeconds(s);
			try
			{
				remainingSeconds(3.9);
				Assert.True(GameFixture.RunUntil(() => ticks.Count > 0, 3));
				Assert.InRange(ticks[0], 3, 3.9);
				remainingSeconds(2.9);
				GameFixture.Step(35);
				remainingSeconds(1.9);
				int count = ticks.Count;
				Assert.True(GameFixture.RunUntil(() => ticks.Count > count, 3));
				remainingSeconds(-0.5);
				Assert.True(GameFixture.RunUntil(() => done > 0, 3));
				count = ticks.Count;
				GameFixture.Step(35);

				Assert.Equal(1, done);
				Assert.Equal(count, ticks.Count);
				Assert.All(ticks, r => Assert.Equal(0, Math.Ceiling(r) % 2));
			}
			finally
			{
				App.serverTimeDelta = oldDelta;
				TimerController.DeregisterTimer(timer);
			}
			Assert.Empty(EngineLoop.exceptions);
		}

		// The auto refresh runs at the earliest pending end when that comes before the default delay; after a refresh
		// reply it runs no sooner than 5 s later, even when an end is already past.
		[Fact]
		public void RefreshRunsAtTheEarliestEndButNotSoonerThanFiveSecondsAfterARefresh()
		{
			GameFixture.Start();
			try
			{
				ChangeUser(u => u["durationItems"] = new JObject { ["speedUp"] = "@now+12" });
				Refresh();
				int before = GameFixture.Server.Requests.Count;
				App.serverTimeDelta = TimeSpan.FromSeconds(8);
				GameFixture.Step(45);
				Assert.Null(GameFixture.WaitForRequest("refresh", before, 0));
				App.serverTimeDelta = TimeSpan.FromSeconds(13);
				Assert.NotNull(GameFixture.WaitForRequest("refresh", before));

				ChangeUser(u => u["durationItems"] = new JObject { ["speedUp"] = "@now-60" });
				Refresh();
				before = GameFixture.Server.Requests.Count;
				App.serverTimeDelta = TimeSpan.FromSeconds(3.5);
				GameFixture.Step(45);
				Assert.Null(GameFixture.WaitForRequest("refresh", before, 0));
				App.serverTimeDelta = TimeSpan.FromSeconds(6.5);
				Assert.NotNull(GameFixture.WaitForRequest("refresh", before));
			}
			finally
			{
				ChangeUser(u => u["durationItems"] = new JObject());
				Refresh();
			}
			Assert.Empty(EngineLoop.exceptions);
		}
	}
}
