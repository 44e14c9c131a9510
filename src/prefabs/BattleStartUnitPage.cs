using battle.start;
using drataVio.models;

namespace prefabs
{
	/// <summary>
	/// The unit page of one attacker slot; hands the choice back to the BattleStartController.
	/// </summary>
	public class BattleStartUnitPage : UnitPage
	{
		public void SetData(BattleStartController controller, StartPositionController position, int maxSetableUnits)
		{
			SetData(Models.con.battleUnits, controller.isTypeAssigned, position, maxSetableUnits,
				(type, count) => controller.OnUnitPageSubmit(position, type, count));
		}
	}
}
