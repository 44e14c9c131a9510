/*
 * Moves the camera into battle view and shows one of three battle views (play, start or defense)
 * over the town, and owns the unit objects shown there. Each Show method hides all views and sets
 * the camera to the battle view, and most then show the simple town, visit the opponent's town and
 * turn one view on. Units are stored by unit type, so each type has at most one UnitController;
 * PositionController adds, looks up and removes them through this class. Hide clears units and
 * views, then returns to the map or the player's town according to the stored return flags.
 */
using UnityEngine;

using battle;
using battle.defense;
using drataVio.battle.play;
using battle.start;

using drataVio.core;
using drataVio.models;
using drataVio.models.profiles;
using prefabs;
using scene;
using scene.audio;
using scene.ui;
using drataVio.town;
using drataVio.core.actions;

using System.Collections.Generic;

namespace drataVio.battle
{
	public class BattleController : MonoBehaviour 
	{
		/// <summary>
		/// NPC selects a prefab from unitNpcPrefabs and PLAYER from unitPrefabs.
		/// </summary>
		public enum UnitPrefabType
		{
			NPC = 0,
			PLAYER = 1
		}

		public TownController townController;

		public Camera worldCamera;
		public BattlePlayController battlePlay;
		public BattleStartController battleStart;
		public BattleDefenseController battleDefense;

		public GameObject unitsContainer;
		/// <summary>
		/// Indexed by a unit type's position in Models.con.battleUnits or, for defense types, in
		/// Models.con.defenseUnits; both lists index into these same arrays, so their order must
		/// match.
		/// </summary>
		public GameObject[] unitPrefabs;
		public GameObject[] unitNpcPrefabs;
		public GameObject attackerSpawnPoint;
		public GameObject defenderSpawnPoint;

		/// <summary>
		/// Set by ShowBattlePlay, ShowBattlePlayWithoutFade and ShowBattleStart, and read by Hide.
		/// </summary>
		private BattleReturnFlag _returnFlags;
		/// <summary>
		/// Keyed by BattleUnitModel.type, so two models of the same type share one UnitController.
		/// </summary>
		private Dictionary<string, UnitController> _units = new Dictionary<string, UnitController>();

		private void HideViews()
		{
			battlePlay.gameObject.SetActive(false);
			battleStart.gameObject.SetActive(false);
			battleDefense.gameObject.SetActive(false);
		}
		
		/// <summary>
		/// Fetches the battle by id, then continues in the overload that takes the result once the
		/// reply arrives.
		/// </summary>
		public void ShowBattlePlay(int battleID, BattleReturnFlag returnFlags, ScreenFader.BlackFinishedDelegate blackFinishedDelegate = null, bool skipBlackFade = false)
		{
			new GetBattleInfo(battleID).Run(result => ShowBattlePlay(result, returnFlags, blackFinishedDelegate, skipBlackFade));
		}

		/// <summary>
		/// Switches to the battle view without animation or fade and does not visit the defender's
		/// town.
		/// </summary>
		public void ShowBattlePlayWithoutFade(GetBattleInfo.Result battle, BattleReturnFlag returnFlags)
		{
			_returnFlags = returnFlags;

			HideViews();
			townController.cameraController.SetView(CameraController.BATTLE, false);
			townController.cameraController.IgnoreLayer("ignoreDuringVisit");
			GameController.instance.ShowTownSimple();

			battlePlay.gameObject.SetActive(true);
			battlePlay.SetData(battle);
		}

		public void ShowBattlePlay(GetBattleInfo.Result battle, BattleReturnFlag returnFlags, ScreenFader.BlackFinishedDelegate blackFinishedDelegate = null, bool skipBlackFade = false)
		{
			_returnFlags = returnFlags;

			HideViews();
			// Snaps to the town view first, so the animated move to battle always starts from
			// there. The caller's delegate runs before the town and view are set up.
			townController.cameraController.SetView(CameraController.TOWN, false);
			townController.cameraController.SetView(CameraController.BATTLE, true, () => 
			{
				if (blackFinishedDelegate != null)
					blackFinishedDelegate();
				
				GameController.instance.ShowTownSimple();

				PrepareTownForBattle(battle.defender);
				battlePlay.gameObject.SetActive(true);
				battlePlay.SetData(battle);

			}, skipBlackFade);
		}

		public void ShowBattleStart(BattleTargetModel target, BattleReturnFlag returnFlags)
		{
			_returnFlags = returnFlags;

			HideViews();
			// Animates from whatever view is current; the start view receives the same return
			// flags.
			townController.cameraController.SetView(CameraController.BATTLE, true, () => 
			{
				GameController.instance.ShowTownSimple();

				PrepareTownForBattle(target.profile);
				battleStart.gameObject.SetActive(true);
				battleStart.SetData(target, returnFlags);
			});
		}

		/// <summary>
		/// Plays the window sound at once and leaves the stored return flags unchanged; no opponent
		/// town is visited.
		/// </summary>
		public void ShowBattleDefense()
		{
			HideViews();
			SoundController.PlaySound(Sound.WINDOW_OPEN);
			townController.cameraController.SetView(CameraController.BATTLE, true, () => 
			{
				GameController.instance.ShowTownSimple();

				battleDefense.gameObject.SetActive(true);
				townController.cameraController.IgnoreLayer("ignoreDuringVisit");
			});	
		}

		/// <summary>
		/// Units and views are cleared before any navigation. For RETURN_TO_MAP, views are hidden
		/// and the town is exited immediately; otherwise this happens in the ShowTown callback
		/// after the camera move. OPEN_REPORTS then opens battle reports. The feedback queue is
		/// resumed right away in both cases.
		/// </summary>
		public void Hide(bool animateCamera = true)
		{
			RemoveAllUnits();
			battlePlay.Clear();
			battleDefense.Clear();
			battleStart.Clear();

			// Got here from the map, go back to the map.
			if ((_returnFlags & BattleReturnFlag.RETURN_TO_MAP) != 0)
			{
				HideViews();
				ResetTownFromBattle();
				GameController.instance.ShowMap();

				if ((_returnFlags & BattleReturnFlag.OPEN_REPORTS) != 0)
					Window.Show("battleReports");

			}

			// Otherwise, go back to players town
			else
			{
				GameController.instance.ShowTown(true, animateCamera, () =>
				{
					HideViews();
					ResetTownFromBattle();

					if ((_returnFlags & BattleReturnFlag.OPEN_REPORTS) != 0)
						Window.Show("battleReports");
				});
			}
			UiController.overlay.feedback.Continue();
		}

		public UnitController GetUnit(BattleUnitModel unitModel)
		{
			UnitController unit;
			if (!_units.TryGetValue(unitModel.type, out unit))
				return null;

			return unit;
		}

		/// <summary>
		/// Returns the existing controller for a type already present, without moving it. A type
		/// found in battleUnits spawns at the attacker point; otherwise its defenseUnits index and
		/// the defender point are used. The offset is (index - 2) * 0.08 on x and z: index 4 gives
		/// 0.16 and index 0 gives -0.16, spreading units diagonally.
		/// </summary>
		public UnitController AddUnit(UnitPrefabType type, BattleUnitModel unitModel)
		{
			UnitController unit;
			if (_units.TryGetValue(unitModel.type, out unit))
				return unit;

			int index = Models.con.battleUnits.FindIndex(e => e.type == unitModel.type);
			var spawnPosition = attackerSpawnPoint.transform.localPosition;

			if (index == -1)
			{
				index = Models.con.defenseUnits.FindIndex(e => e.type == unitModel.type);
				spawnPosition = defenderSpawnPoint.transform.localPosition;
			}

			unit = unitsContainer.AddInstance<UnitController>(
				type == UnitPrefabType.NPC
					? unitNpcPrefabs[index]
					: unitPrefabs[index]);
			
			unit.SetWorldPosition(new Vector3(spawnPosition.x + (index - 2) * 0.08f, spawnPosition.y, spawnPosition.z + (index - 2) * 0.08f));
			_units.Add(unitModel.type, unit);
			return unit;
		}

		/// <summary>
		/// Does nothing if no unit of that type is present.
		/// </summary>
		public void RemoveUnit(BattleUnitModel unitModel)
		{
			UnitController unit;
			if (!_units.TryGetValue(unitModel.type, out unit))
				return;

			Destroy(unit.gameObject);
			_units.Remove(unitModel.type);
		}

		public void RemoveAllUnits()
		{
			foreach (var unit in _units.Values)
				Destroy(unit.gameObject);

			_units.Clear();
		}

		/// <summary>
		/// Only NpcProfile instances map to NPC; every other profile, including null, maps to
		/// PLAYER.
		/// </summary>
		public static UnitPrefabType GetUnitPrefabType(IProfile profile)
		{
			return profile is NpcProfile
				? UnitPrefabType.NPC
				: UnitPrefabType.PLAYER;
		}

		/// <summary>
		/// True while any of the three battle views is active.
		/// </summary>
		public bool IsActive()
		{
			return battlePlay.gameObject.activeSelf || battleStart.gameObject.activeSelf || battleDefense.gameObject.activeSelf;
		}

		private void PrepareTownForBattle(IProfile defender)
		{
			// A profile that is not IUserProfileable is passed as null.
			townController.VisitTown(defender as IUserProfileable);
		}

		private void ResetTownFromBattle()
		{
			townController.ExitTown();
		}
	}
}
