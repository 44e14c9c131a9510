using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using battle.defense;
using drataVio.core;
using drataVio.models;

namespace prefabs
{
	/// <summary>
	/// Picks the unit type and count for one defence position and hands them back to the
	/// BattleDefenseController; a count of 0 clears the position.
	/// </summary>
	public class BattleDefenseUnitPage : Page
	{
		public Transform unitContainer;
		public GameObject unitButtonPrefab;
		public Slider amount;

		private BattleDefenseController _controller;
		private DefensePositionController _position;
		private string _unitType;

		/// <summary>
		/// Offers the unlocked types not placed elsewhere; maxUnits leaves out what the position
		/// already holds, so that is added back.
		/// </summary>
		public void SetData(BattleDefenseController controller, DefensePositionController position, int maxUnits)
		{
			_controller = controller;
			_position = position;
			_unitType = position.unitModel == null ? null : position.unitModel.type;
			int current = position.unitModel == null ? 0 : position.unitModel.amount;

			foreach (var child in unitContainer.gameObject.Children().ToList())
				Destroy(child);

			foreach (var unit in Models.con.defenseUnits)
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
			amount.maxValue = maxUnits + current;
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
			return Models.i18n.Get("battleDefenseUnit");
		}
	}
}
