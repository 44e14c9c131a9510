/*
 * One slot on the battlefield that holds at most one unit model and gets the matching
 * UnitController from BattleController. SetData must run first, because SetUnit, RemoveUnit and
 * GetUnit use the stored controller.
 */
using UnityEngine;

using battle;
using drataVio.models;

namespace drataVio.battle
{
	public class PositionController : MonoBehaviour 
	{
		public BattleUnitModel unitModel { get; private set; }

		protected BattleController _battleController;
		protected BattlePartyType _type;
		protected Constants.UnitPosition _position;

		public Constants.UnitPosition con
		{
			get { return _position; }
		}

		public virtual void SetData(BattleController battleController, BattlePartyType type, Constants.UnitPosition position)
		{
			_battleController = battleController;
			_type = type;
			_position = position;
		}

		/// <summary>
		/// Any previous model is removed first. AddUnit can return an existing controller of the
		/// same type, which is then bound to this slot and moved here.
		/// </summary>
		public virtual UnitController SetUnit(BattleController.UnitPrefabType type, BattleUnitModel _unitModel, bool runToPosition = true)
		{
			if (unitModel != null)
				RemoveUnit();

			unitModel = _unitModel;
			var unit = _battleController.AddUnit(type, _unitModel);
			unit.SetData(this, _unitModel);

			if (runToPosition)
				unit.RunToPosition(transform.position);
			else
				unit.SetWorldPosition(transform.position);
			
			return unit;
		}

		public virtual void RemoveUnit()
		{
			if (unitModel == null)
				return;
			
			_battleController.RemoveUnit(unitModel);
			unitModel = null;
		}

		/// <summary>
		/// Hands the model to the new slot and empties this one; the unit walks there. Returns null
		/// when the slot is empty or the amount is zero or less. Any model already in the
		/// destination is overwritten without being removed.
		/// </summary>
		public virtual UnitController MoveUnitTo(PositionController newPosition)
		{
			if (unitModel == null || unitModel.amount <= 0)
				return null;

			newPosition.unitModel = unitModel;

			var unit = GetUnit();

			// Move to new position
			unit.ChangePosition(newPosition, true);

			unitModel = null;

			return unit;
		}

		public UnitController GetUnit()
		{
			if (unitModel == null)
				return null;

			return _battleController.GetUnit(unitModel);
		}
	}
}
