/*
 * Runs the pre-battle setup screen. SetData places the opponent's units on the defender slots,
 * clears the player's attacker slots and fills the name plates. Taps on the 3D scene go from
 * Update through ProcessTouch to a StartPositionController, which calls OpenBattleStartUnitPage;
 * the unit page reports back through OnUnitPageSubmit, which creates, changes or removes the unit
 * on that slot. UpdateUiComponents recomputes the player's counts after every change and on town
 * changes, but only after SetData has run. OnStartButtonClicked checks the setup and sends a
 * StartBattle action built from the occupied attacker slots.
 */
using drataVio.battle;
using drataVio.core;
using drataVio.core.actions;
using drataVio.map;
using drataVio.models;
using drataVio.models.profiles;
using drataVio.town;
using prefabs;
using scene;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using scene.ui;

namespace battle.start
{
	public class BattleStartController : MonoBehaviour
	{
		public BattleController battleController;
		public Button startButton;
		public BoosterController booster;
		public BattlePartyOverlayController opponentNamePlate;
		public BattlePartyOverlayController ownNamePlate;
		public Transform attackerSpawnPoint;
		public Transform defenderSpawnPoint;
		public StartPositionController[] attackerPositions;
		public PositionController[] defenderPositions;
		public UnitUiController unitUiAttackerPrefab;
		public UnitUiController unitUiDefenderPrefab;

		private BattleTargetModel _target;
		private Vector2 _touchStartPos;
		/// <summary>
		/// Not read during setup; handed on to the battle play screen when the start request
		/// succeeds.
		/// </summary>
		private BattleReturnFlag _returnFlags;

		/// <summary>
		/// Set as the last step of SetData so that OnTownChanged does not update counts before
		/// positions and target exist.
		/// </summary>
		private bool _initizialised;

		private void OnEnable()
		{
			startButton.enabled = true;

			// Once the UI is ready, the START head-up view is shown and the start button is
			// hidden; UpdateUiComponents shows the button again as soon as at least one unit is
			// placed.
			UiController.InitializedEvent += delegate
			{
				UiController.headUpDisplay.Show(HeadUpDisplayController.View.START);
				startButton.gameObject.SetActive(false);
			};

			Town.Changed += OnTownChanged;
		}

		private void OnDisable()
		{
			UiController.headUpDisplay.Hide(HeadUpDisplayController.View.START);
			Town.Changed -= OnTownChanged;
		}

		public void SetData(BattleTargetModel target, BattleReturnFlag returnFlags)
		{
			_target = target;
			_returnFlags = returnFlags;
			// Positions must be initialised first, because UpdateUiComponents sums the units on
			// the attacker slots.
			InitPositions();
			UpdateUiComponents();
			_initizialised = true;
		}

		public void Clear()
		{
			foreach (StartPositionController position in attackerPositions)
			{
				position.RemoveUnit();
			}
			foreach (PositionController position in defenderPositions)
			{
				position.RemoveUnit();
			}
		}

		private void InitPositions()
		{
			ownNamePlate.SetData(Models.user, 0);
			for (int i = 0; i < attackerPositions.Length; i++)
			{
				StartPositionController positionController = attackerPositions[i];
				// Attacker slot i takes its configuration from battlePositions[i], so that list
				// needs at least as many entries as attackerPositions.
				positionController.SetData(this, BattlePartyType.OWN, Models.con.battlePositions[i]);
				positionController.RemoveUnit();
			}

			// Total of all opponent units across types, e.g. {a: 30, b: 20} gives 50; it goes to
			// the name plate and to every defender UI as the reference total.
			var opponentAmount = _target.units.Sum(e => e.Value);

			opponentNamePlate.SetData(_target.profile, opponentAmount);

			BattleController.UnitPrefabType prefabType = BattleController.GetUnitPrefabType(_target.profile);

			foreach (var unit in _target.units)
			{
				// The slot comes from the target's own positions map, while the slot configuration
				// comes from the index of the unit type in defenseUnits.
				int positionIndex = Models.con.defenseUnits.FindIndex(element => element.type == unit.Key);
				PositionController position = defenderPositions[_target.positions[unit.Key]];

				position.SetData(battleController, BattlePartyType.OPPONENT, Models.con.defensePositions[positionIndex]);
				position.RemoveUnit();

				BattleUnitModel battleUnitModel = new BattleUnitModel(BattlePartyType.OPPONENT, unit.Key, unit.Value);

				UnitController unitController = position.SetUnit(prefabType, battleUnitModel);
				unitController.RotateUiToCamera(battleController.worldCamera);
				// Turns each defender to face the attacker spawn point.
				Vector3 direction = attackerSpawnPoint.position - unitController.transform.position;
				unitController.SetRotation(Quaternion.LookRotation(direction));

				UnitUiController unitUiDefender = unitController.SetDisplayUi(unitUiDefenderPrefab);

				// Without a unit UI, the amount, data and skin setup for this defender is skipped
				// and the loop goes on to the next unit.
				if (unitUiDefender == null)
				{
					Debug.LogError("unit ui is not type of BattleStartUnitUi");
					continue;
				}
				unitUiDefender.ShowFullInfo();
				unitUiDefender.HideAmount();
				unitUiDefender.SetData(battleUnitModel, opponentAmount);
				unitUiDefender.SetSkin(_target.skin);
			}

			// For user opponents in a group, the patch texture is loaded through a callback and
			// applied only to defender slots that hold a unit.
			IUserProfile userProfile = _target.profile as IUserProfile;
			if (userProfile != null && userProfile.group != null)
			{
				GroupHelpers.GetGroupPatchTexture2D(userProfile.group, delegate (Texture2D groupPatchTexture)
				{
					foreach (PositionController position in defenderPositions)
					{
						if (position.unitModel != null)
						{
							position.GetUnit().SetClanPatch(groupPatchTexture);
						}
					}
				});
			}
		}

		public void OpenBattleStartUnitPage(StartPositionController position)
		{
			if (UnitClass.BATTLE.GetUnitCount() <= 0)
			{
				Dialog.Show(Models.i18n.Get("error"), Models.i18n.Get("errNoBattleUnits"));
				return;
			}

			// Opening is worthwhile if the tapped slot is already occupied, so it can be edited,
			// or if some unlocked battle unit type is not yet placed on any slot.
			bool existsAvailableDef = position.unitModel != null;
			foreach (Constants.Unit unitDef in Models.con.battleUnits)
			{
				if (!isTypeAssigned(unitDef.type) && unitDef.IsUnlocked())
				{
					existsAvailableDef = true;
				}
			}

			if (!existsAvailableDef)
			{
				// player already placed all available defenders,
				// and the clicked position is empty
				return;
			}

			// Units left to place, e.g. 100 owned with 60 already on slots gives 40; the tapped
			// slot's own amount is counted as placed too.
			int occupiedAmount = attackerPositions.Sum(e => e.unitModel == null ? 0 : e.unitModel.amount);
			int maxSetableUnits = UnitClass.BATTLE.GetUnitCount() - occupiedAmount;

			// When every unit is used, empty slots do nothing, but occupied slots can still be
			// opened.
			if (maxSetableUnits <= 0 && position.unitModel == null)
			{
				return;
			}

			Window.Show<BattleStartUnitPage>("battleStartUnit", (BattleStartUnitPage page) =>
			{
				page.SetData(this, position, maxSetableUnits);
			});
		}

		private void RemoveAssignment(StartPositionController position)
		{
			position.RemoveUnit();
			UpdateUiComponents();
		}

		/// <summary>
		/// An amount of 0 on an occupied slot removes the unit. The same type only updates the
		/// amount. A different type removes the old unit, and the null check below then builds the
		/// new one.
		/// </summary>
		public void OnUnitPageSubmit(StartPositionController position, string unitType, int value)
		{
			if (position.unitModel != null)
			{
				if (value == 0)
				{
					RemoveAssignment(position);
					return;
				}
				// different unit, remove old and create new one
				if (position.unitModel.type == unitType)
				{
					position.unitModel.amount = value;
				}
				else
				{
					RemoveAssignment(position);
				}
			}
			if (position.unitModel == null && value > 0)
			{
				BattleUnitModel battleUnitModel = new BattleUnitModel(BattlePartyType.OWN, unitType, value);

				UnitController unitController = position.SetUnit(BattleController.UnitPrefabType.PLAYER, battleUnitModel, true);
				unitController.RotateUiToCamera(battleController.worldCamera);
				unitController.SetRotationToTargetPosition();
				unitController.RunToCurrentPosition();
				// After the run-in, the unit turns to face the defender spawn point and clears its
				// handlers, so this runs once.
				unitController.OnDestinationReached += delegate (UnitController controller)
				{
					Vector3 direction = defenderSpawnPoint.position - unitController.transform.position;
					unitController.SetRotation(Quaternion.LookRotation(direction));
					unitController.ClearOnDestinationReched();
				};

				UnitUiController unitUiAttacker = unitController.SetDisplayUi(unitUiAttackerPrefab);

				if (unitUiAttacker == null)
				{
					Debug.LogError("unit ui is not type of BattleStartUnitUi");
				}
				else
				{
					unitUiAttacker.ShowFullInfo();
					// The attacker UI measures the placed amount against all owned battle units.
					unitUiAttacker.SetData(battleUnitModel, UnitClass.BATTLE.GetUnitCount());
					unitUiAttacker.SetSkin(Models.user.currentSkin);
					if (Models.user.hasGroup)
					{
						GroupHelpers.GetGroupPatchTexture2D(Models.group, delegate (Texture2D groupPatchTexture)
						{
							unitController.SetClanPatch(groupPatchTexture);
						});
					}
				}
			}
			UpdateUiComponents();
		}

		/// <summary>
		/// Returns silently if nothing is placed, and shows a dialog if the placed total exceeds
		/// the owned units. Both dictionaries are keyed by unit type, so each type may be on only
		/// one slot; a repeated type makes ToDictionary throw.
		/// </summary>
		public void OnStartButtonClicked()
		{
			// error: missing party configuration
			bool noUnitsSet = !attackerPositions.Any(e => e.unitModel != null);
			if (noUnitsSet)
			{
				return;
			}

			// error: more units than allowed used
			if (attackerPositions.Sum(e => e.unitModel == null ? 0 : e.unitModel.amount) > UnitClass.BATTLE.GetUnitCount())
			{
				Dialog.Show(Models.i18n.Get("error"), Models.i18n.Get("errUnitsExceedingMax"));
				return;
			}

			// optimistic asynchronous UI update
			startButton.enabled = false;

			//create parameters
			List<string> boosters = booster.GetActiveBooster();

			// Stays -1 when the target profile is not a user profile.
			int userID = -1;

			if (_target.profile is IUserProfile)
			{
				userID = (_target.profile as IUserProfile).userID;
			}

			// create and execute action
			new StartBattle(_target.sectorID, attackerPositions
					.Where(e => e.unitModel != null)
					.ToDictionary(e => e.unitModel.type, e => e.unitModel.amount),
				attackerPositions
					.Where(e => e.unitModel != null)
					.ToDictionary(e => e.unitModel.type, e => e.con.position), boosters, userID)
				.SetButton(startButton)
				.Run(delegate (GetBattleInfo.Result result)
				{
					// On success, all windows close and the battle play view starts with the
					// server result and the stored return flags.
					Window.Hide(true);

					GameController.instance.GetBattleController().ShowBattlePlayWithoutFade(result, _returnFlags);
				}, delegate
				{
					// On failure, the PvP sector closes the battle view; any other sector returns
					// to the map and zooms to the group war region when a group war exists and the
					// sector ID is within its range, otherwise to the iteration region.
					if (_target.sectorID == PvPDetailsPage.PVP_SECTOR_ID)
					{
						GameController.instance.GetBattleController().Hide(true);
					}
					else
					{
						GameController.instance.ShowMap();
						if (Models.group.groupWar != null && _target.sectorID >= Group.GroupWar.MIN_SECTOR_ID && _target.sectorID <= Group.GroupWar.MAX_SECTOR_ID)
						{
							// the user just challanged the enemy group, zoom to the group war region (and all challangeables regions)
							GameController.instance.map.GetComponent<MapController>().ZoomToGroupWarRegion();
						}
						else
						{
							GameController.instance.map.GetComponent<MapController>().ZoomToIterationRegion();
						}
					}
				});
		}

		private void UpdateUiComponents()
		{
			// Name plate fields: start is the owned battle units, losses is the placed amount,
			// current is the rest, e.g. 100, 60 and 40. The start button is only ever shown here,
			// never hidden.
			int defCount = attackerPositions.Sum(e => e.unitModel == null ? 0 : e.unitModel.amount);
			int availableForUser = UnitClass.BATTLE.GetUnitCount();
			ownNamePlate.start.text = availableForUser.ToString();
			ownNamePlate.losses.text = defCount.ToString();
			ownNamePlate.current.text = (availableForUser - defCount).ToString();
			if (defCount > 0)
			{
				startButton.gameObject.SetActive(true);
			}
		}

		void OnTownChanged(object sender, ChangedArgs<Town> e)
		{
			if (_initizialised)
			{
				UpdateUiComponents();
			}
		}

		/// <summary>
		/// A touch that begins only records its start point for that frame. On a later non-UI
		/// click, a finger that moved less than 100 pixels from that point counts as a tap; a
		/// longer move is treated as a drag and ignored.
		/// </summary>
		private void Update()
		{
			//catch touch start position
			if (Input.touchCount > 0)
			{
				if (Input.GetTouch(0).phase == TouchPhase.Began)
				{
					_touchStartPos = Input.GetTouch(0).position;
					return;
				}
			}
			if (Utilities.IsNonUIClick())
			{
				if (Vector2.Distance(_touchStartPos, Input.GetTouch(0).position) < 100f)
				{
					ProcessTouch(Input.GetTouch(0).position);
				}
			}
		}

		private void ProcessTouch(Vector2 pos)
		{
			// Casts up to 100 units from the main camera; only colliders tagged battlePosition
			// count, and they are expected to carry a StartPositionController.
			Ray ray = Camera.main.ScreenPointToRay(pos);
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit, 100.0f) &&
				hit.transform.CompareTag("battlePosition"))
			{
				hit.transform.GetComponent<StartPositionController>().OnClick();
			}

		}

		public bool isTypeAssigned(string unitType)
		{
			// Used to hide unit types already placed, so each type takes only one attacker slot.
			return attackerPositions.Any(e => e.unitModel != null && e.unitModel.type == unitType);
		}
	}
}
