using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using battle;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;
using scene.ui;

namespace drataVio.battle.play
{
	/// <summary>
	/// Plays a battle from its GetBattleInfo reply: both parties' start units on their positions
	/// with the name plates, then each unit that lost men is shot down to its end count by a unit
	/// of the other party, then the victory or defeat screen. Closing it leaves the battle.
	/// </summary>
	public class BattlePlayController : MonoBehaviour
	{
		private const float START_DELAY = 1f;
		private const float SHOOT_TIME = 2.2f;
		private const float END_DELAY = 2f;

		public BattleController battleController;
		public BattlePartyOverlayController attackerNamePlate;
		public BattlePartyOverlayController defenderNamePlate;
		public Transform attackerSpawnPoint;
		public Transform defenderSpawnPoint;
		public PositionController[] attackerPositions;
		public PositionController[] defenderPositions;
		public UnitUiController unitUiAttackerPrefab;
		public UnitUiController unitUiDefenderPrefab;

		private GetBattleInfo.Result _result;

		private void OnDisable()
		{
			UiController.headUpDisplay.Hide(HeadUpDisplayController.View.PLAY);
		}

		public void SetData(GetBattleInfo.Result result)
		{
			Clear();
			_result = result;
			UiController.headUpDisplay.Show(HeadUpDisplayController.View.PLAY);

			bool ownIsAttacker = IsOwn(result.attacker);
			var attackers = PlaceUnits(result.attacker, result.battle.attacker, attackerPositions, Models.con.battlePositions,
				ownIsAttacker ? BattlePartyType.OWN : BattlePartyType.OPPONENT, defenderSpawnPoint, unitUiAttackerPrefab);
			var defenders = PlaceUnits(result.defender, result.battle.defender, defenderPositions, Models.con.defensePositions,
				ownIsAttacker ? BattlePartyType.OPPONENT : BattlePartyType.OWN, attackerSpawnPoint, unitUiDefenderPrefab);

			attackerNamePlate.SetData(result.attacker, attackers, true, result.battle.attacker.boosters);
			defenderNamePlate.SetData(result.defender, defenders, false, result.battle.defender.boosters);

			StartCoroutine(Play(attackers, defenders));
		}

		public void Clear()
		{
			StopAllCoroutines();
			foreach (var position in attackerPositions)
				position.RemoveUnit();
			foreach (var position in defenderPositions)
				position.RemoveUnit();
			_result = null;
		}

		/// <summary>
		/// A party's start units stand on the positions the reply names, facing the other side.
		/// </summary>
		private List<UnitController> PlaceUnits(IProfile profile, GetBattleInfo.BattleTeam team, PositionController[] positions,
			List<Constants.UnitPosition> positionData, BattlePartyType partyType, Transform facing, UnitUiController uiPrefab)
		{
			var prefabType = BattleController.GetUnitPrefabType(profile);
			var units = new List<UnitController>();
			foreach (var entry in team.startUnits)
			{
				if (entry.Value <= 0)
					continue;

				int index = team.positions[entry.Key];
				var position = positions[index];
				position.SetData(battleController, partyType, positionData[index]);

				var model = new BattleUnitModel(partyType, entry.Key, entry.Value);
				var unit = position.SetUnit(prefabType, model, false);
				unit.RotateUiToCamera(battleController.worldCamera);
				unit.SetRotation(Quaternion.LookRotation(facing.position - unit.transform.position));

				var ui = unit.SetDisplayUi(uiPrefab);
				ui.ShowSmallInfo();
				ui.SetData(model);
				ui.SetSkin(team.skin);
				units.Add(unit);
			}
			return units;
		}

		/// <summary>
		/// All shots are fired before any loss lands, so no shooter is dead while it shoots.
		/// </summary>
		private IEnumerator Play(List<UnitController> attackers, List<UnitController> defenders)
		{
			yield return new WaitForSeconds(START_DELAY);

			var targets = new List<UnitController>();
			var shooters = new List<UnitController>();
			var losses = new List<int>();
			AddShots(attackers, _result.battle.attacker.endUnits, defenders, targets, shooters, losses);
			AddShots(defenders, _result.battle.defender.endUnits, attackers, targets, shooters, losses);

			int pending = targets.Count;
			for (int i = 0; i < targets.Count; i++)
				shooters[i].StartCoroutine(shooters[i].ShootAt(targets[i], SHOOT_TIME, () => pending--));

			while (pending > 0)
				yield return null;

			for (int i = 0; i < targets.Count; i++)
				targets[i].model.ApplyDamage(Models.con.units[shooters[i].model.type], losses[i]);

			yield return new WaitForSeconds(END_DELAY);
			ShowResult();
		}

		/// <summary>
		/// Each unit of the party that ends with fewer men is shot by the other party's units in
		/// turn.
		/// </summary>
		private static void AddShots(List<UnitController> party, Dictionary<string, int> endUnits, List<UnitController> opponents,
			List<UnitController> targets, List<UnitController> shooters, List<int> losses)
		{
			foreach (var unit in party)
			{
				int end;
				endUnits.TryGetValue(unit.model.type, out end);
				if (end >= unit.model.amount || opponents.Count == 0)
					continue;

				shooters.Add(opponents[targets.Count % opponents.Count]);
				targets.Add(unit);
				losses.Add(unit.model.amount - end);
			}
		}

		/// <summary>
		/// The report shows itself as "battleVictory" or "battleDefeat" by the winner; closing it
		/// leaves the battle.
		/// </summary>
		private void ShowResult()
		{
			var report = UiController.overlay.battleReport;
			report.Init(_result, false);
			report.SetCloseAction(() =>
			{
				UiController.overlay.HideFullscreen();
				battleController.Hide();
			});
			report.Show();
		}

		private static bool IsOwn(IProfile profile)
		{
			var user = profile as IUserProfile;
			return user != null && user.IsMyUser();
		}
	}
}
