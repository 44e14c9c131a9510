/*
 * Defence slot that adds a bonus plate to the base position: the plate shows the slot's effect
 * value as a percentage while the slot is empty and hides when a unit is placed. Clicks go to
 * BattleDefenseController.OpenBattleDefenceUnitPage.
 */
using UnityEngine;
using UnityEngine.UI;
using drataVio.battle;
using drataVio.core;
using static drataVio.models.Constants;

namespace battle.defense {

	public class DefensePositionController : PositionController {
		
		public GameObject bonusPlate;
		public Text bonusText;

		private BattleDefenseController _controller;
		
		public void SetData(BattleDefenseController controller, BattlePartyType type, UnitPosition position) {
			base.SetData(controller.battleController, type, position);
			_controller = controller;
			bonusPlate.SetActive(true);
			bonusText.text = "+" + position.effectValue + "%";

			// The plate copies the town camera's rotation when that camera reports ready; each
			// SetData call adds another handler.
			controller.battleController.townController.cameraController.OnCameraReady += delegate(drataVio.town.CameraController camera) {
				bonusPlate.transform.rotation = camera.transform.rotation;
			};
		}
		
		public override UnitController SetUnit(BattleController.UnitPrefabType type, BattleUnitModel unitModel, bool runToPosition = false) {
			var retVal = base.SetUnit(type, unitModel, runToPosition);
			bonusPlate.SetActive(false);
			return retVal;
		}
		
		public override void RemoveUnit() {
			base.RemoveUnit();;
			bonusPlate.SetActive(true);
		}

		public void OnClick() {
			_controller.OpenBattleDefenceUnitPage(this);
		}
	
	}

}
