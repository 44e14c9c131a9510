using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using drataVio.battle;
using drataVio.core;
using drataVio.models;

namespace prefabs
{
	/// <summary>
	/// The unit pages of the battle start and the town defence: pick the unit type and count for one
	/// position and hand them back; a count of 0 clears the position.
	/// </summary>
	public abstract class UnitPage : Page
	{
		public Transform unitContainer;
		public GameObject unitButtonPrefab;
		public Slider amount;

		private string _unitType;
		private Action<string, int> _submit;

		/// <summary>
		/// Offers the unlocked types not placed elsewhere; max leaves out what the position already
		/// holds, so that is added back.
		/// </summary>
		protected void SetData(List<Constants.Unit> units, Func<string, bool> isTypeAssigned, PositionController position, int max, Action<string, int> submit)
		{
			_submit = submit;
			_unitType = position.unitModel == null ? null : position.unitModel.type;
			int current = position.unitModel == null ? 0 : position.unitModel.amount;

			foreach (var child in unitContainer.gameObject.Children().ToList())
				Destroy(child);

			foreach (var unit in units)
			{
				if (!unit.IsUnlocked() || isTypeAssigned(unit.type) && unit.type != _unitType)
					continue;
				if (_unitType == null)
					_unitType = unit.type;
				var type = unit.type;
				var button = unitContainer.gameObject.AddInstance(unitButtonPrefab);
				button.GetComponent<Image>().sprite = unit.typeIcon;
				button.GetComponent<Button>().onClick.AddListener(() => SelectUnit(type));
			}

			amount.minValue = 0;
			amount.maxValue = max + current;
			amount.value = current > 0 ? current : amount.maxValue;
		}

		public void SelectUnit(string unitType)
		{
			_unitType = unitType;
		}

		public void Submit()
		{
			Window.Hide(true);
			_submit(_unitType, (int)amount.value);
		}
	}
}
