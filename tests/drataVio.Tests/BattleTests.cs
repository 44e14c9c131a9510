using System.Linq;
using battle;
using battle.defense;
using battle.start;
using drataVio.battle;
using drataVio.core;
using drataVio.models;
using Newtonsoft.Json.Linq;
using prefabs;
using scene;
using scene.ui;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace drataVio.Tests
{
	/// <summary>Jobs 16-19: battle start, town defence, battle play and reports, PvP details.</summary>
	public class BattleTests
	{
		static BattleController Battle { get { return GameController.instance.GetBattleController(); } }

		static T WindowPage<T>(string tag) where T : Page
		{
			return Player.Scenes.window.pages.OfType<T>().Single(p => p.tag == tag);
		}

		static void Press(Component page, string button)
		{
			page.gameObject.Children().Single(c => c.name == button).GetComponent<Button>().onClick.Invoke();
		}

		/// <summary>The PvP button's way to the battle start against the data's duel opponent.</summary>
		static BattleStartController OpenDuelStart()
		{
			GameController.instance.ShowPvPDetails();
			PvPDetailsPage pvp = WindowPage<PvPDetailsPage>("pvpDetails");
			Assert.True(GameFixture.RunUntil(() => pvp.gameObject.activeInHierarchy, 5));
			Press(pvp, "attackButton");
			BattleStartController start = Battle.battleStart;
			Assert.True(GameFixture.RunUntil(() => start.gameObject.activeSelf && start.defenderPositions[1].unitModel != null, 5));
			return start;
		}

		/// <summary>Closes what the test opened and waits until the battle views are gone and the own town is shown.</summary>
		static void Leave()
		{
			GameFixture.RunUntil(() => !Player.Scenes.screenFader.gameObject.activeSelf, 5); // a running fade drops camera callbacks
			UiController.overlay.HideFullscreen();
			if (Battle.IsActive()) Battle.Hide(false);
			GameFixture.RunUntil(() => !Battle.IsActive(), 5);
			if (GameController.instance.map.gameObject.activeSelf) GameController.instance.ShowTown(true, false, null);
			GameFixture.Step(45);
			if (Window.IsVisible()) Window.Hide(false);
		}

		// Job 19: the PvP button asks for the duel opponent; with no duel battle running the pvpDetails page shows the
		// opponent.
		[Fact]
		public void PvPDetailsShowsDuelOpponent()
		{
			GameFixture.Start();
			int before = GameFixture.Server.Requests.Count;
			try
			{
				GameController.instance.ShowPvPDetails();
				Assert.NotNull(GameFixture.WaitForRequest("getDuelOpponent", before));
				PvPDetailsPage page = WindowPage<PvPDetailsPage>("pvpDetails");
				Assert.True(GameFixture.RunUntil(() => page.gameObject.activeInHierarchy, 5));
				Assert.Equal("Rival", page.username.text);
				Assert.False(Battle.IsActive());
			}
			finally { Leave(); }
			Assert.Empty(EngineLoop.exceptions);
		}

		// Branch (job 19), active duel: a battle running in the duel sector (500) is played instead of the page.
		[Fact]
		public void PvPDetailsPlaysActiveDuelBattle()
		{
			GameFixture.Start();
			int before = GameFixture.Server.Requests.Count;
			Map.ActiveBattle active = new Map.ActiveBattle();
			active.battleID = 1001;
			Models.map.activeBattles[PvPDetailsPage.PVP_SECTOR_ID] = active;
			try
			{
				GameController.instance.ShowPvPDetails();
				var request = GameFixture.WaitForRequest("getBattleInfo", before);
				Assert.NotNull(request);
				Assert.Equal("1001", request.Fields["battleID"]);
				Assert.True(GameFixture.RunUntil(() => Battle.battlePlay.gameObject.activeSelf, 5));
				Assert.False(WindowPage<PvPDetailsPage>("pvpDetails").gameObject.activeInHierarchy);
			}
			finally
			{
				Models.map.activeBattles.Remove(PvPDetailsPage.PVP_SECTOR_ID);
				Leave();
			}
			Assert.Empty(EngineLoop.exceptions);
		}

		// Job 16: the battle start shows the duel's defence at its positions; a tapped position opens the unit page,
		// whose choice is placed; the start button sends startBattle with units, positions, boosters and defender, and
		// the reply's battle plays to its result.
		[Fact]
		public void BattleStartSendsPartyAndPlaysReply()
		{
			GameFixture.Start();
			int before = GameFixture.Server.Requests.Count;
			try
			{
				BattleStartController start = OpenDuelStart();
				Assert.Equal("bouncer", start.defenderPositions[0].unitModel.type);
				Assert.Equal(8, start.defenderPositions[0].unitModel.amount);
				Assert.Equal("gunner", start.defenderPositions[1].unitModel.type);

				start.attackerPositions[1].OnClick();
				BattleStartUnitPage unitPage = WindowPage<BattleStartUnitPage>("battleStartUnit");
				Assert.True(unitPage.gameObject.activeInHierarchy);
				unitPage.unitContainer.gameObject.Children().ElementAt(1).GetComponent<Button>().onClick.Invoke(); // assault
				unitPage.amount.value = 4;
				Press(unitPage, "submitButton");
				Assert.False(Window.IsVisible());
				UnitController unit = start.attackerPositions[1].GetUnit();
				Assert.Equal("assault", unit.model.type);
				Assert.True(GameFixture.RunUntil(() => unit.IsOnTargetPosition(), 5));

				start.booster.images[0].GetComponent<Button>().onClick.Invoke(); // powerOffensive, the user has a charge
				start.startButton.onClick.Invoke();
				var request = GameFixture.WaitForRequest("startBattle", before);
				Assert.NotNull(request);
				JObject sent = JObject.Parse(request.Fields["params"]);
				Assert.Equal(500, (int)sent["sectorID"]);
				Assert.Equal(4, (int)sent["units"]["assault"]);
				Assert.Equal(1, (int)sent["positions"]["assault"]);
				Assert.Equal(new[] { "powerOffensive" }, sent["boosters"].Select(b => (string)b));
				Assert.Equal(2, (int)sent["defenderUserID"]);

				Assert.True(GameFixture.RunUntil(() => Battle.battlePlay.gameObject.activeSelf, 5));
				Assert.False(start.gameObject.activeSelf);
				Assert.True(GameFixture.RunUntil(() => UiController.overlay.fullscreenWindow.activeTag != null, 15));
				Assert.Equal("battleVictory", UiController.overlay.fullscreenWindow.activeTag);
			}
			finally { Leave(); }
			Assert.Empty(EngineLoop.exceptions);
		}

		// A refused PvP start (error reply) leaves the battle view for where this start was asked to return, the map,
		// and opens no reports, whatever the last battle play's flags were.
		[Fact]
		public void RefusedPvPStartReturnsToTheMap()
		{
			GameFixture.Start();
			JObject actions = (JObject)GameFixture.Server.Data["actions"];
			JToken startBattle = actions["startBattle"];
			try
			{
				BattleStartController start = OpenDuelStart();
				start.attackerPositions[0].SetUnit(BattleController.UnitPrefabType.PLAYER, new BattleUnitModel(BattlePartyType.OWN, "trooper", 1));
				actions.Remove("startBattle"); // answered "unknown action"
				start.startButton.onClick.Invoke();
				Assert.True(GameFixture.RunUntil(() => !Battle.IsActive(), 5));
				Assert.True(GameController.instance.map.gameObject.activeSelf);
				Assert.False(Window.IsVisible());
			}
			finally
			{
				actions["startBattle"] = startBattle;
				Dialog.GetInstance().gameObject.SetActive(false);
				Leave();
			}
			Assert.Empty(EngineLoop.exceptions);
		}

		// Job 17: the defence view shows the saved defence; a unit chosen on the page is placed; save sends
		// setTownDefense with units and positions.
		[Fact]
		public void TownDefenseSavesPlacedUnits()
		{
			GameFixture.Start();
			int before = GameFixture.Server.Requests.Count;
			try
			{
				Battle.ShowBattleDefense();
				BattleDefenseController defense = Battle.battleDefense;
				Assert.True(GameFixture.RunUntil(() => defense.gameObject.activeSelf && defense.positions[0].unitModel != null, 5));
				Assert.Equal("bouncer", defense.positions[0].unitModel.type);

				defense.positions[2].OnClick();
				BattleDefenseUnitPage unitPage = WindowPage<BattleDefenseUnitPage>("battleDefenseUnit");
				Assert.True(unitPage.gameObject.activeInHierarchy);
				unitPage.SelectUnit("gunner");
				unitPage.amount.value = 2;
				Press(unitPage, "submitButton");
				Assert.Equal("gunner", defense.positions[2].unitModel.type);

				defense.saveButton.onClick.Invoke();
				var request = GameFixture.WaitForRequest("setTownDefense", before);
				Assert.NotNull(request);
				JObject sent = JObject.Parse(request.Fields["params"]);
				Assert.Equal(2, (int)sent["units"]["gunner"]);
				Assert.Equal(2, (int)sent["positions"]["gunner"]);
				Assert.Equal(0, (int)sent["positions"]["bouncer"]);
				Assert.True(GameFixture.RunUntil(() => defense.saveStateImage.activeSelf, 5));
			}
			finally { Leave(); }
			Assert.Empty(EngineLoop.exceptions);
		}

		// Job 18: getBattleInfo by id; both parties' start units at their positions with the name plates; the units end
		// at the reply's end counts (the wiped out one dead); the fullscreen by winner; closing it returns to the map and
		// opens the battle reports.
		[Fact]
		public void BattlePlayEndsAtEndCountsAndReturnsToMapWithReports()
		{
			GameFixture.Start();
			int before = GameFixture.Server.Requests.Count;
			try
			{
				Battle.ShowBattlePlay(1001, BattleReturnFlag.RETURN_TO_MAP | BattleReturnFlag.OPEN_REPORTS);
				var request = GameFixture.WaitForRequest("getBattleInfo", before);
				Assert.Equal("1001", request.Fields["battleID"]);
				var play = Battle.battlePlay;
				Assert.True(GameFixture.RunUntil(() => play.gameObject.activeSelf && play.defenderPositions[0].unitModel != null, 5));
				BattleUnitModel attacker = play.attackerPositions[0].unitModel, defender = play.defenderPositions[0].unitModel;
				Assert.Equal("trooper", attacker.type);
				Assert.Equal(6, attacker.amount);
				Assert.Equal("bouncer", defender.type);
				Assert.Equal(8, defender.amount);
				Assert.Equal("Rival", play.attackerNamePlate.username.text);
				Assert.Equal("Player", play.defenderNamePlate.username.text);

				// the own user defended and won
				Assert.True(GameFixture.RunUntil(() => UiController.overlay.fullscreenWindow.activeTag != null, 15));
				Assert.Equal("battleVictory", UiController.overlay.fullscreenWindow.activeTag);
				Assert.Equal(0, attacker.amount);
				Assert.Equal(5, defender.amount);
				Assert.True(play.attackerPositions[0].GetUnit().dead);

				// a shot ends at the last shot of its last whole loop (trooper: loops of 2.15 s, last shot at 1.17 s)
				UnitController shooter = play.defenderPositions[0].GetUnit();
				Assert.Equal(1.17, shooter.GetEndShootingTime(), 2);
				// shorter than a loop it ends at once, the second time too
				for (int shot = 1; shot <= 2; shot++)
				{
					bool ended = false;
					shooter.StartCoroutine(shooter.ShootAt(play.attackerPositions[0].GetUnit(), 1f, () => ended = true));
					GameFixture.Step(6);
					Assert.True(ended, "shot " + shot);
					GameFixture.Step(2);
				}

				UiController.overlay.battleReport.Close();
				Assert.True(GameFixture.RunUntil(() => !Battle.IsActive(), 5));
				Assert.Null(UiController.overlay.fullscreenWindow.activeTag);
				Assert.True(GameController.instance.map.gameObject.activeSelf);
				Assert.True(WindowPage<Page>("battleReports").gameObject.activeInHierarchy);
			}
			finally { Leave(); }
			Assert.Empty(EngineLoop.exceptions);
		}

		// Return flags: without RETURN_TO_MAP leaving goes back to the own town, and without OPEN_REPORTS no reports.
		[Fact]
		public void LeavingWithoutMapFlagReturnsToTownWithoutReports()
		{
			GameFixture.Start();
			try
			{
				Battle.ShowBattlePlay(1001, BattleReturnFlag.RETURN_TO_OUTPOST);
				Assert.True(GameFixture.RunUntil(() => UiController.overlay.fullscreenWindow.activeTag != null, 15));
				UiController.overlay.battleReport.Close();
				Assert.True(GameFixture.RunUntil(() => !Battle.IsActive(), 5));
				Assert.True(GameController.instance.town.gameObject.activeSelf);
				Assert.False(GameController.instance.map.gameObject.activeSelf);
				Assert.False(Window.IsVisible());
				Assert.Null(Battle.battlePlay.attackerPositions[0].unitModel);
			}
			finally { Leave(); }
			Assert.Empty(EngineLoop.exceptions);
		}

		// Position assignment and removal through the unit page's hand-back: a new type is placed on the position (the
		// bonus plate hides), the same type only changes the amount of the same unit, another type replaces the unit,
		// 0 clears the position (the bonus plate shows again).
		[Fact]
		public void UnitPageSubmitAssignsReplacesAndClearsPosition()
		{
			GameFixture.Start();
			try
			{
				BattleStartController start = OpenDuelStart();
				StartPositionController position = start.attackerPositions[0];
				Assert.True(position.bonusPlate.activeSelf);

				start.OnUnitPageSubmit(position, "trooper", 3);
				UnitController trooper = position.GetUnit();
				Assert.Equal(3, position.unitModel.amount);
				Assert.False(position.bonusPlate.activeSelf);
				Assert.True(start.isTypeAssigned("trooper"));
				Assert.True(start.startButton.gameObject.activeSelf);

				start.OnUnitPageSubmit(position, "trooper", 5);
				Assert.Equal(5, position.unitModel.amount);
				Assert.Same(trooper, position.GetUnit());

				start.OnUnitPageSubmit(position, "assault", 2);
				Assert.Equal("assault", position.unitModel.type);
				Assert.False(start.isTypeAssigned("trooper"));
				GameFixture.Step();
				Assert.True(trooper == null); // destroyed

				start.OnUnitPageSubmit(position, "assault", 0);
				Assert.Null(position.unitModel);
				Assert.False(start.isTypeAssigned("assault"));
				Assert.True(position.bonusPlate.activeSelf);
			}
			finally { Leave(); }
			Assert.Empty(EngineLoop.exceptions);
		}

		// The max count a unit page allows: the units not placed elsewhere (the position's own count added back); with
		// every unit placed an empty position opens no page while the occupied one still does.
		[Fact]
		public void UnitPageAllowsOnlyUnplacedUnits()
		{
			GameFixture.Start();
			try
			{
				BattleStartController start = OpenDuelStart();
				BattleStartUnitPage page = WindowPage<BattleStartUnitPage>("battleStartUnit");
				int total = UnitClass.BATTLE.GetUnitCount();
				start.OnUnitPageSubmit(start.attackerPositions[1], "assault", 4);

				start.attackerPositions[0].OnClick();
				Assert.True(page.gameObject.activeInHierarchy);
				Assert.Equal(total - 4, page.amount.maxValue);
				Window.Hide(false);

				start.attackerPositions[1].OnClick();
				Assert.True(page.gameObject.activeInHierarchy);
				Assert.Equal(total, page.amount.maxValue);
				Assert.Equal(4, page.amount.value);
				Window.Hide(false);

				start.OnUnitPageSubmit(start.attackerPositions[1], "assault", total);
				start.attackerPositions[0].OnClick();
				Assert.False(Window.IsVisible());
				start.attackerPositions[1].OnClick();
				Assert.True(page.gameObject.activeInHierarchy);
				Assert.Equal(total, page.amount.maxValue);
			}
			finally { Leave(); }
			Assert.Empty(EngineLoop.exceptions);
		}
	}
}
