/*
 * Runs the defence setup screen, where each DefensePositionController slot holds at most one
 * player unit. Setup waits for UiController's initialization event, then binds slots to the
 * configured defence positions, places the town's saved units and refreshes the name plate counts.
 * Taps go through Update and ProcessTouch to a slot's OnClick, which calls
 * OpenBattleDefenceUnitPage. OnUnitPageSubmit applies a chosen type and amount through
 * SetUnitToPosition. OnSaveButtonClicked sends amounts and positions keyed by unit type, together
 * with the active booster.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using prefabs;
using scene.ui;
using drataVio;
using drataVio.battle;
using drataVio.core;
using drataVio.models;
using static drataVio.models.Constants;
using drataVio.tutorial;
using drataVio.core.actions;
using drataVio.models.profiles;

namespace battle.defense {
	public class BattleDefenseController : MonoBehaviour {
		
		public BattleController battleController;
		public Transform spawnPoint;
		public DefensePositionController[] positions;
		public Transform defaultShootAtPoint;
		public BattlePartyOverlayController ownNamePlate;
		public Button saveButton;
		public GameObject saveStateImage;
		public BoosterController booster;

		public UnitUiController unitUiDefenderPrefab;
		
		private Vector2 _touchStartPos;
		
		private void OnEnable() {
			// Setup is deferred until UiController reports initialization; each enable adds
			// another handler.
			UiController.InitializedEvent += delegate() {
				UiController.overlay.feedback.AddTutorialStep(Tutorial.DefenseStep()).Show();
				UiController.headUpDisplay.Show(HeadUpDisplayController.View.DEFENCE);
				saveButton.gameObject.SetActive(false);
				saveStateImage.SetActive(false);
				InitPositions();
				UpdateUiComponents();
			};
		}

        private void OnDisable() {
			UiController.headUpDisplay.Hide(HeadUpDisplayController.View.DEFENCE);
			Clear();
        }

        private void InitPositions() {
			ownNamePlate.SetData(Models.user, 0);
			
			for(int i=0; i<positions.Length; i++) {
				var position = positions[i];
				// Slot i is bound to config entry i, so positions must not outnumber
				// Models.con.defensePositions.
				position.SetData(this, BattlePartyType.OWN, Models.con.defensePositions[i]);
				position.RemoveUnit();

                var unit = Models.town.defensePositions.FirstOrDefault(e => e.Value == position.con.position);
                var unitList = Models.town.GetUnits();
                // A default pair means no saved unit for this slot; a unit is placed only when the
                // town still has units of that type.
                if(!unit.Equals(default(KeyValuePair<string, int>)) && unitList.ContainsKey(unit.Key)) {
                    SetUnitToPosition(position, unit.Key, unitList[unit.Key]);
                }
			}
		}

		public void Clear() {
			foreach (var pos in positions)
				pos.RemoveUnit();
        }
		
		private void UpdateUiComponents() {
			// The sum of amounts placed on all slots is shown as losses, and current is start
			// minus that: 100 available and 30 placed gives 70.
			var losses = positions.Sum(e => e.unitModel == null ? 0 : e.unitModel.amount);
			var startCount = UnitClass.DEFENSE.GetUnitCount();

			ownNamePlate.start.text = "" + startCount;
			ownNamePlate.losses.text = "" + losses;
			ownNamePlate.current.text = "" + (startCount - losses);
			
			// The save button appears once anything is placed and is not hidden again here.
			if(losses > 0) {
				saveButton.gameObject.SetActive(true);
			}
		}
		
		public void OpenBattleDefenceUnitPage(DefensePositionController position) {
			if(UnitClass.DEFENSE.GetUnitCount() <= 0) {
				Dialog.Show(Models.i18n.Get("error"), Models.i18n.Get("errNoDefenseUnits"));
				return;
			}
			
			// The page opens if this slot is occupied or if some unlocked type is still unplaced.
			var hasUnlockedFreeUnlockings = position.unitModel != null; // if unit assigned to a position, the user seems to be able to choose another one.
			foreach(var unit in Models.con.defenseUnits) {
				if(!isTypeAssigned(unit.type) && unit.IsUnlocked()) {
					hasUnlockedFreeUnlockings = true; // if unit not assigned and unlocked, the user should be able to choose a unit.
				}
			}
			if(!hasUnlockedFreeUnlockings) {
				return;
			}
			
            var losses = positions.Sum(e => e.unitModel == null ? 0 : e.unitModel.amount);
            // Units still free, with this slot's own amount counted as used: 100 in total, 30 here
            // and 50 elsewhere gives 20.
            var maxUnits = UnitClass.DEFENSE.GetUnitCount() - losses;
			if(maxUnits <= 0 && position.unitModel == null) {
				return;
			}
			
			Window.Show<BattleDefenseUnitPage>("battleDefenseUnit", (BattleDefenseUnitPage page) => {
				page.SetData(this, position, maxUnits);
			});
		}

		private void RemoveAssignment(DefensePositionController position) {
			position.RemoveUnit();
			UpdateUiComponents();
		}
		
		public void OnUnitPageSubmit(DefensePositionController position, string unitType, int value) {
			SetUnitToPosition(position, unitType, value);
			UpdateUiComponents();
		}

		private void SetUnitToPosition(DefensePositionController position, string unitType, int value) {
			// Any change hides the saved image until the save callback shows it again.
			saveStateImage.SetActive(false);
			if(position.unitModel != null) {
				// Amount 0 clears the slot; the same type updates the amount in place; a different
				// type clears the slot so that a new unit is built below.
				if(value == 0) {
					RemoveAssignment(position);
					return;
				}
				if(position.unitModel.type == unitType) {
					position.unitModel.amount = value;
				} else {
					RemoveAssignment(position);
				}
			} 

			if(position.unitModel == null && value > 0) {
				var unitModel = new BattleUnitModel(BattlePartyType.OWN, unitType, value);
				var unit = position.SetUnit(BattleController.UnitPrefabType.PLAYER, unitModel, true);
				unit.RotateUiToCamera(battleController.worldCamera);
				unit.SetRotationToTargetPosition();
				unit.RunToCurrentPosition();
				// After arriving, the unit turns toward defaultShootAtPoint.
				unit.OnDestinationReached += (UnitController a) => {
					var target = defaultShootAtPoint.position - unit.transform.position;
					unit.SetRotation(Quaternion.LookRotation(target));
				};
				var unitUi = unit.SetDisplayUi(unitUiDefenderPrefab);
				if(unitUi == null) {
					Debug.LogError("unit ui is not type of BattleDefenseUnitUi");
				} else {
					unitUi.ShowAmount();
					unitUi.ShowFullInfo();
					// The slider maximum is the whole defence unit count, not the free amount.
					unitUi.SetData(unitModel, UnitClass.DEFENSE.GetUnitCount());
					unitUi.SetSkin(Models.user.currentSkin);
				}
			}
			UpdateUiComponents();
		}

		public void OnSaveButtonClicked() {
			if(!positions.Any(e => e.unitModel != null)) {
				return;
			}
			var booster = this.booster.GetActiveBooster();
			// ToDictionary throws on a repeated key, so each unit type may occupy at most one slot
			// when saving.
			new SetTownDefense(
				positions.Where(e => e.unitModel != null).ToDictionary(e => e.unitModel.type, e => e.unitModel.amount),
				positions.Where(e => e.unitModel != null).ToDictionary(e => e.unitModel.type, e => e.con.position),
				booster
			).Run((GetBattleInfo.Result a) => {
				saveStateImage.SetActive(true);
			});
		}
		
		private void Update() {
			// A tap is a touch that ends less than 100 screen pixels from where it began:
			// (200,300) to (260,380) is exactly 100 and is ignored.
			if(Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began) {
				_touchStartPos = Input.GetTouch(0).position;
			} else 
			if(Utilities.IsNonUIClick()) {
				if(Vector2.Distance(_touchStartPos, Input.GetTouch(0).position) < 100) {
					ProcessTouch(Input.GetTouch(0).position);
				}
            }
        }

        private void ProcessTouch(Vector2 pos) {
            var ray = Camera.main.ScreenPointToRay(pos);
            RaycastHit hit;
            // Only colliders tagged battlePosition within 100 units of the main camera count.
            if(Physics.Raycast(ray, out hit, 100f)) {
				if(hit.transform.CompareTag("battlePosition")) {
					hit.transform.GetComponent<DefensePositionController>().OnClick();
				}
            }
        }

		public bool isTypeAssigned(string unitType) {
			return positions.Any(e => e.unitModel != null && e.unitModel.type == unitType);
		}
	
	}

}
