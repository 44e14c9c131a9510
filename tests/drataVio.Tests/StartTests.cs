using System;
using System.IO;
using drataVio.core.actions;
using drataVio.models;
using drataVio.town;
using Newtonsoft.Json.Linq;
using scene.ui;
using UnityEngine;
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
	}
}
