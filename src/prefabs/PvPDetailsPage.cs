using UnityEngine.UI;
using drataVio.battle;
using drataVio.core.actions;
using scene;

namespace prefabs
{
	/// <summary>
	/// Shows the duel opponent; attacking leads to the battle start against the opponent's
	/// defence.
	/// </summary>
	public class PvPDetailsPage : Page
	{
		/// <summary>
		/// Duels are fought in this sector, the same one GetDuelOpponent looks up.
		/// </summary>
		public const int PVP_SECTOR_ID = 500;

		public Logo logo;
		public Text username;

		private GetDuelOpponent.Duel _duel;

		public void UpdateData(GetDuelOpponent.Duel duel)
		{
			_duel = duel;
			logo.SetData(duel.opponent);
			username.text = duel.opponent.name;
		}

		public void OnAttackButtonClicked()
		{
			GameController.instance.GetBattleController().ShowBattleStart(
				new BattleTargetModel(PVP_SECTOR_ID, _duel.opponent, _duel.units, _duel.positions, _duel.skin),
				BattleReturnFlag.RETURN_TO_MAP);
		}
	}
}
