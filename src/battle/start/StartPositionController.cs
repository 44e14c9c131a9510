/*
 * Sets up an attacker start slot on the setup screen: it adds a bonus plate, showing the slot's
 * effect value as a percentage, on top of the base slot behaviour. The plate is visible while the
 * slot is empty and hidden while it holds a unit. A click is forwarded to
 * BattleStartController.OpenBattleStartUnitPage.
 */
using drataVio.battle;
using drataVio.models;
using drataVio.models.profiles;
using scene;
using UnityEngine;
using UnityEngine.UI;

namespace battle.start
{
	public class StartPositionController : PositionController
	{
		public GameObject bonusPlate;
		public Text bonusText;

		private BattleStartController _controller;

		public void SetData(BattleStartController controller, BattlePartyType type, Constants.UnitPosition position)
		{
			base.SetData(controller.battleController, type, position);
			_controller = controller;
			bonusPlate.SetActive(true);
			bonusText.text = "+" + position.effectValue + "%";
			// Keeps the plate facing the camera once it is ready; every SetData call adds one more
			// handler.
			controller.battleController.townController.cameraController.OnCameraReady += delegate (drataVio.town.CameraController camera)
			{
				bonusPlate.transform.rotation = camera.transform.rotation;
			};
		}

		public override UnitController SetUnit(BattleController.UnitPrefabType type, BattleUnitModel unitModel, bool runToPosition = false)
		{
			UnitController controller = base.SetUnit(type, unitModel, runToPosition);
			bonusPlate.SetActive(false);
			return controller;
		}

		public override void RemoveUnit()
		{
			base.RemoveUnit();
			bonusPlate.SetActive(true);
		}

		public void OnClick()
		{
			_controller.OpenBattleStartUnitPage(this);
		}
	}
}
