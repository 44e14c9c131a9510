using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using drataVio.core;
using drataVio.core.actions;
using drataVio.map;
using drataVio.models;
using drataVio.models.profiles;
using drataVio.town;
using Newtonsoft.Json.Linq;
using scene;
using scene.ui;
using UnityEngine;
using Xunit;

namespace drataVio.Tests
{
	/// <summary>
	/// Jobs 3-7 in the Player's Game scene: town view and taps, visits, unit production, camera/traffic/walkers,
	/// map and town toggle; and the rules they rest on.
	/// </summary>
	public class TownTests
	{
		static BuildingController Building(string type)
		{
			return Array.Find(Player.Scenes.town.buildingList, b => b.tag == type);
		}

		static void Drag(Vector2 from, Vector2 to)
		{
			foreach (Touch touch in new[] { new Touch(from, TouchPhase.Began), new Touch(to, TouchPhase.Moved), new Touch(to, TouchPhase.Ended) })
			{
				Input.SetTouches(touch);
				GameFixture.Step();
			}
		}

		/// <summary>A one-finger tap (touch began, then ended a frame later) on the screen point above world.</summary>
		static void Tap(Vector3 world)
		{
			Vector3 p = Camera.main.WorldToScreenPoint(world);
			Input.SetTouches(new Touch(new Vector2(p.x, p.y), TouchPhase.Began));
			GameFixture.Step();
			Input.SetTouches(new Touch(new Vector2(p.x, p.y), TouchPhase.Ended));
			GameFixture.Step();
		}

		/// <summary>A point on the building, beside its floating icon.</summary>
		static Vector3 OnBuilding(string type)
		{
			return Building(type).transform.position + new Vector3(1.5f, 0, 1.5f);
		}

		static readonly Vector3 GROUND = new Vector3(10, 0, -28);

		/// <summary>Edits the server's model (version raised, so it is sent) and runs a refresh until answered.</summary>
		static void RefreshWith(string model, Action<JObject> edit)
		{
			JObject m = (JObject)GameFixture.Server.Data["models"][model];
			edit(m);
			if (m["version"] != null) m["version"] = (int)m["version"] + 1;
			bool done = false;
			new Refresh().Run(r => done = true);
			Assert.True(GameFixture.RunUntil(() => done, 5));
		}

		static void SetNext(JToken next)
		{
			RefreshWith("town", t => t["next"] = next.DeepClone());
		}

		// Job 3: buildings show level and upgrade, a tap on a building opens its menu, on a wares icon collects its
		// wares, on empty ground closes menu and window.
		[Fact]
		public void TapsSelectBuildingCollectWaresAndGroundClosesMenu()
		{
			GameFixture.Start();
			Assert.Equal("2", Building("casino").infoText.text);
			Assert.True(Building("bank").upgradingIcon.gameObject.activeSelf);
			Assert.True(GameFixture.RunUntil(() => Building("bank").infoText.text.EndsWith("%"), 3));
			Assert.False(Building("cig").built.activeSelf);

			Tap(OnBuilding("church"));
			BuildingController church = Building("church");
			Assert.True(UiController.headUpDisplay.buildingMenu.gameObject.activeSelf);
			Assert.EndsWith(" 1", UiController.headUpDisplay.buildingMenu.level.text);
			Assert.Equal("Standard", church.built.GetComponentInChildren<MeshRenderer>().material.shader.name);

			WaresIcon icon = Building("casino").waresIcon;
			Assert.True(icon.gameObject.activeSelf);
			int before = GameFixture.Server.Requests.Count;
			Tap(icon.transform.position);
			var transfer = GameFixture.WaitForRequest("transferWares", before);
			Assert.NotNull(transfer);
			Assert.Equal("casino", transfer.Fields["type"]);

			prefabs.Window.Show("battleReports");
			Tap(GROUND);
			Assert.False(UiController.headUpDisplay.buildingMenu.gameObject.activeSelf);
			Assert.False(prefabs.Window.IsVisible());
			Assert.Equal("Mobile/Diffuse", church.built.GetComponentInChildren<MeshRenderer>().material.shader.name);
			Assert.True(EngineLoop.exceptions.Count == 0, string.Join("\n", EngineLoop.exceptions));
		}

		// A wares icon collects what it shows: an arrived transport is unloaded by its ware type.
		[Fact]
		public void WaresIconUnloadsAnArrivedTransport()
		{
			GameFixture.Start();
			JToken wares = GameFixture.Server.Data["models"]["wares"].DeepClone();
			JToken transport = GameFixture.Server.Data["models"]["map"]["transports"]["car"].DeepClone();
			try
			{
				((JObject)GameFixture.Server.Data["models"]["wares"]["buildings"]).Remove("car");
				RefreshWith("map", m => m["transports"]["car"]["dtEnd"] = "@now-10");
				WaresIcon icon = Building("car").waresIcon;
				Assert.True(icon.gameObject.activeSelf);

				int before = GameFixture.Server.Requests.Count;
				Tap(icon.transform.position);
				var unload = GameFixture.WaitForRequest("unloadTransport", before);
				Assert.NotNull(unload);
				Assert.Equal("car", unload.Fields["wareType"]);
				Assert.Null(GameFixture.Server.Requests.Skip(before).FirstOrDefault(r => r.Action == "transferWares"));
			}
			finally
			{
				GameFixture.Server.Data["models"]["wares"] = wares;
				RefreshWith("map", m => m["transports"]["car"] = transport);
			}
			Assert.False(Building("car").waresIcon.gameObject.activeSelf);
		}

		// Rule: an upgrade's countdown ticks each second and ends at dtEnd, hiding the upgrading icon.
		[Fact]
		public void BuildingCountdownTicksToDone()
		{
			GameFixture.Start();
			JToken next = GameFixture.Server.Data["models"]["town"]["next"].DeepClone();
			BuildingController bank = Building("bank");
			try
			{
				SetNext(new JObject { ["1"] = new JObject { ["class"] = "building", ["type"] = "bank", ["dtStart"] = "@now-1", ["dtEnd"] = "@now+2", ["num"] = 1, ["completed"] = 0 } });
				Assert.True(bank.upgradingIcon.gameObject.activeSelf);
				var texts = new List<string> { bank.infoText.text }; // until the first tick: the text shown before
				Assert.True(GameFixture.RunUntil(() =>
				{
					if (texts.Last() != bank.infoText.text) texts.Add(bank.infoText.text);
					return !bank.upgradingIcon.gameObject.activeSelf;
				}, 5));
				List<string> ticked = texts.Skip(1).ToList();
				Assert.True(ticked.Count >= 2 && ticked.All(t => t.EndsWith("%")), string.Join(", ", texts));
				Assert.Equal(ticked.OrderBy(t => int.Parse(t.TrimEnd('%', ' '))).ToList(), ticked);
			}
			finally
			{
				SetNext(next);
			}
			Assert.True(bank.upgradingIcon.gameObject.activeSelf);
		}

		// Job 4: a visit shows the other player's built buildings and decorations with the own icons hidden, and
		// taps do nothing; exit restores the own town.
		[Fact]
		public void VisitShowsOtherTownAndExitRestoresOwn()
		{
			GameFixture.Start();
			TownController town = Player.Scenes.town;
			Camera camera = Player.Scenes.cameraController.camera;
			int layer = 1 << LayerMask.NameToLayer(CameraController.IGNORE_DURING_VISIT_LAYER);
			GameObject decoration = town.townDecorations[0].go;
			var other = new UserProfileable { userID = 99, name = "Other", builtBuildings = new List<string> { "church", "cig" }, townDecorations = new List<int> { 1 } };

			town.VisitTown(other);
			Assert.True(Building("cig").built.activeSelf);
			Assert.False(Building("casino").built.activeSelf);
			Assert.False(Building("bank").upgradingIcon.gameObject.activeSelf);
			Assert.True(decoration.activeSelf);
			Assert.Equal(0, camera.cullingMask & layer);
			Tap(OnBuilding("church"));
			Assert.False(UiController.headUpDisplay.buildingMenu.gameObject.activeSelf);

			town.ExitTown();
			Assert.False(Building("cig").built.activeSelf);
			Assert.True(Building("casino").built.activeSelf);
			Assert.Equal("2", Building("casino").infoText.text);
			Assert.True(Building("bank").upgradingIcon.gameObject.activeSelf);
			Assert.False(decoration.activeSelf);
			Assert.Equal(layer, camera.cullingMask & layer);

			// an NPC town paints only the group colour materials gold, so the exit recolours all it painted
			MeshRenderer[] renderers = town.groupColorMeshRenderers;
			MeshRenderer walls = new GameObject("walls").AddComponent<MeshRenderer>();
			walls.sharedMaterials = new[] { new Material((Shader)null) { name = "EXTRAOBJ_ind" }, new Material((Shader)null) { name = "wall" } };
			town.groupColorMeshRenderers = renderers.Concat(new[] { walls }).ToArray();
			Color gold = new Color32(220, 181, 41, 255);
			try
			{
				town.VisitTown(null);
				Assert.Equal(gold, walls.materials[0].color);
				Assert.Equal(Color.white, walls.materials[1].color);
				town.ExitTown();
				Assert.NotEqual(gold, walls.materials[0].color);
				Assert.Equal(Color.white, walls.materials[1].color);
			}
			finally
			{
				town.groupColorMeshRenderers = renderers;
				UnityEngine.Object.Destroy(walls.gameObject);
			}
			Assert.True(EngineLoop.exceptions.Count == 0, string.Join("\n", EngineLoop.exceptions));
		}

		// Rule: own-town changes during a visit are not shown; an exit with a delegate calls it at once and
		// restores the own town, with the changes, one second later.
		[Fact]
		public void VisitIgnoresOwnChangesAndDelayedExitReplaysThem()
		{
			GameFixture.Start();
			TownController town = Player.Scenes.town;
			int exited = 0, reset = 0;
			town.VisitTown(null, () => exited++, () => reset++);
			try
			{
				RefreshWith("town", t => t["buildings"]["casino"]["level"] = 3);
				Assert.Equal(3, Models.town.buildings["casino"].level);
				Assert.NotEqual("3", Building("casino").infoText.text);

				town.ExitTown();
				Assert.Equal(1, exited);
				Assert.Equal(0, reset);
				GameFixture.Step(15);
				Assert.Equal(0, reset);
				Assert.True(GameFixture.RunUntil(() => reset == 1, 3));
				Assert.Equal("3", Building("casino").infoText.text);
			}
			finally
			{
				RefreshWith("town", t => t["buildings"]["casino"]["level"] = 2);
			}
			Assert.Equal("2", Building("casino").infoText.text);
		}

		// Job 5: a unit batch's completed count rises as each unit's time passes, and the town fires Changed.
		[Fact]
		public void UnitBatchCompletesAsEachUnitsTimePasses()
		{
			GameFixture.Start();
			JToken next = GameFixture.Server.Data["models"]["town"]["next"].DeepClone();
			var seen = new List<int>();
			EventHandler<ChangedArgs<Town>> onChanged = (sender, e) =>
			{
				Town.NextEntry batch = e.Now.next.Values.FirstOrDefault(n => n.type == "bouncer");
				if (batch != null && sender != null) seen.Add(batch.completed);
			};
			try
			{
				// a longer batch of the type runs first: the new batch replaces it with its own end and unit interval
				JObject batches = (JObject)next.DeepClone();
				batches["3"] = new JObject { ["class"] = "unitDefense", ["type"] = "bouncer", ["dtStart"] = "@now", ["dtEnd"] = "@now+600", ["num"] = 3, ["completed"] = 0 };
				SetNext(batches);
				batches["3"]["dtEnd"] = "@now+3";
				SetNext(batches);
				Town.NextEntry bouncer = Models.town.next[3];
				Assert.InRange(bouncer.completed, 0, 1);
				Town.Changed += onChanged;
				// a late reply to an earlier request may bring the town again: its batch is the one to watch
				Assert.True(GameFixture.RunUntil(() => Models.town.next[3].completed == 3, 5));
				Assert.True(GameFixture.RunUntil(() => seen.Contains(3), 2));
				Assert.Contains(2, seen);
				Assert.Equal(seen.OrderBy(c => c).ToList(), seen);
			}
			finally
			{
				Town.Changed -= onChanged;
				SetNext(next);
			}
			Assert.True(EngineLoop.exceptions.Count == 0, string.Join("\n", EngineLoop.exceptions));
		}

		// Rule: completed is the elapsed share of the batch times its units, between 0 (a batch queued to start later)
		// and num; only unit batches.
		[Fact]
		public void UnitCompletionFollowsElapsedTime()
		{
			GameFixture.Start();
			JToken next = GameFixture.Server.Data["models"]["town"]["next"].DeepClone();
			try
			{
				SetNext(new JObject
				{
					["2"] = new JObject { ["class"] = "unitBattle", ["type"] = "trooper", ["dtStart"] = "@now-270", ["dtEnd"] = "@now+330", ["num"] = 10, ["completed"] = 0 },
					["4"] = new JObject { ["class"] = "unitBattle", ["type"] = "assault", ["dtStart"] = "@now-100", ["dtEnd"] = "@now-10", ["num"] = 5, ["completed"] = 1 },
					["5"] = new JObject { ["class"] = "unitDefense", ["type"] = "gunner", ["dtStart"] = "@now+200", ["dtEnd"] = "@now+400", ["num"] = 4, ["completed"] = 2 },
					["6"] = new JObject { ["class"] = "building", ["type"] = "car", ["dtStart"] = "@now-100", ["dtEnd"] = "@now+100", ["num"] = 2, ["completed"] = 0 }
				});
				Assert.Equal(4, Models.town.next[2].completed);
				Assert.Equal(5, Models.town.next[4].completed);
				Assert.Equal(0, Models.town.next[5].completed);
				Assert.Equal(0, Models.town.next[6].completed);
			}
			finally
			{
				SetNext(next);
			}
		}

		// Rule: a timer loop starting with a tick that registers another timer stays one loop (it used to start a
		// second loop from inside the first tick; with a unit finishing on that tick this recursed without end).
		[Fact]
		public void FirstTickThatRegistersATimerStartsNoSecondLoop()
		{
			GameFixture.Start();
			FieldInfo instance = typeof(TimerController).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static);
			FieldInfo timers = typeof(TimerController).GetField("_timers", BindingFlags.NonPublic | BindingFlags.Instance);
			object live = instance.GetValue(null);
			object fresh = new TimerController(); // no loop running, as before the first timer
			instance.SetValue(null, fresh);
			TimerController.Timer first = null, second = null;
			int ticks = 0, ticksWhenRegistered = 0;
			bool registered = false;
			try
			{
				first = TimerController.RegisterTimer(App.ServerNow.AddSeconds(30), remaining =>
				{
					ticks++;
					if (registered) return;
					registered = true;
					second = TimerController.RegisterTimer(App.ServerNow.AddSeconds(30), r => { }, 1);
					ticksWhenRegistered = ticks;
				}, 1);
				Assert.True(GameFixture.RunUntil(() => second != null, 3));
				Assert.Equal(1, ticksWhenRegistered);
			}
			finally
			{
				// the game's own timers registered meanwhile go back to the live controller
				var game = ((List<TimerController.ITimer>)timers.GetValue(fresh)).Where(t => t != first && t != second).ToList();
				foreach (TimerController.ITimer t in ((List<TimerController.ITimer>)timers.GetValue(fresh)).ToList())
					TimerController.DeregisterTimer(t);
				instance.SetValue(null, live);
				((List<TimerController.ITimer>)timers.GetValue(live)).AddRange(game);
			}
		}

		// Job 6: the camera reaches its view through the fader; cars spawn, drive and go; the walker walks its
		// waypoints; the police light blinks.
		[Fact]
		public void CameraTrafficWalkerAndPoliceLightMove()
		{
			GameFixture.Start();
			CameraController cameraController = Player.Scenes.cameraController;
			int black = 0;
			cameraController.SetView(CameraController.BATTLE, true, () => black++);
			try
			{
				Assert.True(Player.Scenes.screenFader.gameObject.activeSelf);
				Assert.True(GameFixture.RunUntil(() => cameraController.transform.position == CameraController.BATTLE.position, 5), cameraController.transform.position + " " + CameraController.BATTLE.position);
				Assert.True(GameFixture.RunUntil(() => !Player.Scenes.screenFader.gameObject.activeSelf, 5), "fader");
				Assert.Equal(1, black);
				Assert.Equal(CameraController.BATTLE.fieldOfView, cameraController.camera.fieldOfView);
			}
			finally
			{
				cameraController.SetView(CameraController.TOWN, false);
			}
			Assert.Equal(CameraController.TOWN.position, cameraController.transform.position);

			// a ready handler added while no animation runs is called at once and only once
			int ready = 0;
			cameraController.OnCameraReady += c => ready++;
			Assert.Equal(1, ready);
			// a new animated view half way through another stops it: ready handlers wait the new one's whole second
			cameraController.SetView(CameraController.BATTLE, true);
			GameFixture.Step(15);
			cameraController.SetView(CameraController.TOWN, true);
			bool townReady = false;
			cameraController.OnCameraReady += c => townReady = true;
			int frames = 0;
			Assert.True(GameFixture.RunUntil(() => { frames++; return townReady; }, 5));
			Assert.InRange(frames, 28, 32);
			Assert.Equal(CameraController.TOWN.position, cameraController.transform.position);
			Assert.Equal(1, ready);
			Assert.True(GameFixture.RunUntil(() => !Player.Scenes.screenFader.gameObject.activeSelf, 5), "fader");

			// a one-finger drag slides the camera in its rig's plane; a drag back returns it
			Drag(new Vector2(640, 360), new Vector2(740, 360));
			float moved = Vector3.Distance(CameraController.TOWN.position, cameraController.transform.position);
			Assert.InRange(moved, 1f, 10f);
			Drag(new Vector2(740, 360), new Vector2(640, 360));
			Assert.InRange(Vector3.Distance(CameraController.TOWN.position, cameraController.transform.position), 0f, 0.01f);

			TrafficController traffic = Player.Scenes.town.GetComponentInChildren<TrafficController>();
			CarController car = null;
			CarController[] old = traffic.GetComponentsInChildren<CarController>(); // a new car drives the whole check
			Assert.True(GameFixture.RunUntil(() => (car = traffic.GetComponentsInChildren<CarController>().FirstOrDefault(c => !old.Contains(c))) != null, 5));
			PoliceCarBlink police = car.GetComponent<PoliceCarBlink>();
			GameFixture.Step(2);
			Vector3 start = car.transform.position;
			bool red = police.redLight.enabled;
			Assert.NotEqual(red, police.blueLight.enabled);
			GameFixture.Step(16);
			Assert.True(car.transform.position.x > start.x);
			Assert.NotEqual(red, police.redLight.enabled);
			Assert.True(GameFixture.RunUntil(() => car == null, 5));

			Walk walker = Player.Scenes.town.GetComponentInChildren<Walk>();
			Rigidbody body = walker.GetComponent<Rigidbody>();
			Vector3 velocity = body.velocity;
			Vector3 from = walker.transform.position;
			Assert.NotEqual(Vector3.zero, velocity);
			Assert.True(GameFixture.RunUntil(() => body.velocity != velocity, 5));
			Assert.NotEqual(from, walker.transform.position);
			Assert.Contains(walker.Waypoints, w => Vector3.Distance(w.position, walker.transform.position) < 1.1f); // reached, then one frame on
			Assert.True(EngineLoop.exceptions.Count == 0, string.Join("\n", EngineLoop.exceptions));
		}

		// Job 7: the map toggle switches town and map objects and the HUD views; the map queues its tutorial steps.
		[Fact]
		public void ToggleMapSwitchesTownMapAndHud()
		{
			GameFixture.Start();
			GameController game = GameController.instance;
			HeadUpDisplayController hud = UiController.headUpDisplay;
			try
			{
				game.ToggleMap();
				Assert.True(game.map.gameObject.activeSelf);
				Assert.False(game.town.gameObject.activeSelf);
				Assert.True(MapController.visible);
				Assert.True(hud.main.activeSelf && hud.map.activeSelf);
				Assert.Equal(1, PlayerPrefs.GetInt("tutorial_map"));
				Assert.Contains(GameFixture.Server.Requests, r => r.Action == "setTutorialStepRead" && r.Fields["name"] == "map");

				game.ToggleMap();
				Assert.True(game.town.gameObject.activeSelf);
				Assert.False(game.map.gameObject.activeSelf);
				Assert.False(MapController.visible);
				Assert.True(hud.main.activeSelf);
				Assert.False(hud.map.activeSelf);
				Assert.Equal(CameraController.TOWN.position, game.town.cameraController.transform.position);

				game.ShowMap();
				game.ShowTown();
				Assert.True(game.town.gameObject.activeSelf);
				Assert.False(hud.map.activeSelf);
				Assert.True(hud.main.activeSelf);
				Assert.True(Building("bank").upgradingIcon.gameObject.activeSelf);
			}
			finally
			{
				game.ShowTownSimple();
				hud.Show(HeadUpDisplayController.View.MAIN);
			}
			Assert.True(EngineLoop.exceptions.Count == 0, string.Join("\n", EngineLoop.exceptions));
		}

		// Rule: Show replaces the set of HUD views, Hide takes flags away from it.
		[Fact]
		public void HudShowReplacesViewsAndHideRemovesFlags()
		{
			GameFixture.Start();
			HeadUpDisplayController hud = UiController.headUpDisplay;
			Func<bool[]> active = () => new[] { hud.main, hud.battlePlay, hud.battleStart, hud.battleDefence, hud.map, hud.btnExitTown }.Select(g => g.activeSelf).ToArray();
			try
			{
				hud.Show(HeadUpDisplayController.View.MAIN | HeadUpDisplayController.View.MAP);
				Assert.Equal(new[] { true, false, false, false, true, false }, active());
				hud.Show(HeadUpDisplayController.View.START | HeadUpDisplayController.View.EXIT_TOWN);
				Assert.Equal(new[] { false, false, true, false, false, true }, active());
				hud.Hide(HeadUpDisplayController.View.START | HeadUpDisplayController.View.MAP);
				Assert.Equal(new[] { false, false, false, false, false, true }, active());
				hud.Show(HeadUpDisplayController.View.PLAY | HeadUpDisplayController.View.DEFENCE);
				hud.HideAll();
				Assert.Equal(new bool[6], active());
			}
			finally
			{
				hud.Show(HeadUpDisplayController.View.MAIN);
			}
		}

		// Rule: with showAds an interstitial shows every 8 to 14 calls of HandleAdvertising; without it none.
		[Fact]
		public void AdCountdownShowsAnAdEvery8To14Calls()
		{
			GameFixture.Start();
			TextWriter console = Console.Out;
			var output = new StringWriter();
			Func<bool> call = () =>
			{
				output.GetStringBuilder().Clear();
				UiController.HandleAdvertising();
				return output.ToString().Contains("Advertisement.Show interstitial");
			};
			bool showAds = Models.user.showAds;
			Console.SetOut(output);
			try
			{
				Models.user.showAds = true;
				int calls = 0;
				while (!call()) Assert.True(++calls < 15);
				for (int ad = 0; ad < 5; ad++)
				{
					calls = 1;
					while (!call()) Assert.True(++calls <= 14);
					Assert.InRange(calls, 8, 14);
				}
				Models.user.showAds = false;
				for (int i = 0; i < 20; i++) Assert.False(call());
			}
			finally
			{
				Console.SetOut(console);
				Models.user.showAds = showAds;
			}
		}
	}
}
