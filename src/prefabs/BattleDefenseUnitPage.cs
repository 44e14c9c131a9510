using battle.defense;
using drataVio.models;

namespace prefabs
{
	/// <summary>
	/// The unit page of one defence position; hands the choice back to the BattleDefenseController.
	/// </summary>
	public class BattleDefenseUnitPage : UnitPage
	{
		public void SetData(BattleDefenseController controller, DefensePositionController position, int maxUnits)
		{
			SetData(Models.con.defenseUnits, controller.isTypeAssigned, position, maxUnits,
				(type, count) => controller.OnUnitPageSubmit(position, type, count));
		}
	}
}
