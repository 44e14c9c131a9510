using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using battle.start;
using drataVio.core;
using drataVio.models;

namespace prefabs
{
	/// <summary>
	/// Picks the unit type and count for one attacker slot and hands them back to the
	/// BattleStartController; a count of 0 clears the slot.
	/// </summary>
	public class BattleStartUnitPage : Page
	{
		public Transform unitContainer;
		public GameObject unitButtonPrefab;
		public Slider amount;

		private BattleStartController _controller;
		private StartPositionController _position;
		private string _unitType;

		/// <summary>
		/// Offers the unlocked types not placed elsewhere; maxSetableUnits leaves out what the slot
		/// already holds, so that is added back.
		/// </summary>
		public void SetData(BattleStartController controller, StartPositionController position, int maxSetableUnits)
		{
			_controller = controller;
			_position = position;
			_unitType = position.unitModel == null ? null : position.unitModel.type;
			int current = position.unitModel == null ? 0 : position.unitModel.amount;

			foreach (var child in unitContainer.gameObject.Children().ToList())
				Destroy(child);

			foreach (var unit in Models.con.battleUnits)
			{
				if (!unit.IsUnlocked() || controller.isTypeAssigned(unit.type) && unit.type != _unitType)
					continue;
				if (_unitType == null)
					_unitType = unit.type;
				var type = unit.type;
				var button = unitContainer.gameObject.AddInstance(unitButtonPrefab);
				button.GetComponent<Image>().sprite = unit.typeIcon;
				button.GetComponent<Button>().onClick.AddListener(() => SelectUnit(type));
			}

			amount.minValue = 0;
			amount.maxValue = maxSetableUnits + current;
			amount.value = current > 0 ? current : amount.maxValue;
		}

		public void SelectUnit(string unitType)
		{
			_unitType = unitType;
		}

		public void Submit()
		{
			Window.Hide(true);
			_controller.OnUnitPageSubmit(_position, _unitType, (int)amount.value);
		}

		public override string GetTitle()
		{
			return Models.i18n.Get("battleStartUnit");
		}
	}
}
