/*
 * Holds the live count of one unit type on one battle side and reports changes. Every later write
 * to amount raises AmountChanged with old and new values. ApplyDamage subtracts damage and then
 * raises DamageEvent with the attacking unit.
 */
using UnityEngine;
using System;

using drataVio.models;

namespace drataVio.battle
{
	public class BattleUnitModel 
	{
		public class BattleUnitModelAmountEvent : EventArgs
		{
			public BattleUnitModelAmountEvent(int oldAmount, int newAmount)
			{
				this.oldAmount = oldAmount;
				this.newAmount = newAmount;
			}

			public int oldAmount
			{
				get; private set;
			}

			public int newAmount
			{
				get; private set; 
			}

			public int GetDelta()
			{
				// Old minus new, so losses are positive: 30 to 25 gives 5, while a rise from 25 to
				// 30 gives -5.
				return oldAmount - newAmount;
			}
		}

		public delegate void ApplyDamageDelegate(Constants.Unit origin, int damage);

		private int _amount;

		public event EventHandler<BattleUnitModelAmountEvent> AmountChanged;
		public event ApplyDamageDelegate DamageEvent;

		public BattleUnitModel(BattlePartyType partyType, string type, int amount)
		{
			this.partyType = partyType;
			this.type = type;
			// No handler can be attached yet, so this assignment raises nothing; startAmount keeps
			// the initial value.
			this.amount = amount;
			this.startAmount = amount;
		}

		public BattlePartyType partyType
		{
			get; private set;
		}

		public string type
		{
			get; private set;
		}

		public int amount
		{
			get { return _amount; }
			set
			{
				var tmpAmount = _amount;
				_amount = value;
				if (AmountChanged != null)
					AmountChanged(this, new BattleUnitModelAmountEvent(tmpAmount, _amount));
			}
		}

		public int startAmount
		{
			get; private set; 
		}

		public void ApplyDamage(Constants.Unit origin, int damage)
		{
			// No clamping: 8 damage on an amount of 5 leaves -3. AmountChanged fires before
			// DamageEvent.
			amount -= damage;
			if (DamageEvent != null)
				DamageEvent(origin, damage);
		}
	}
}
