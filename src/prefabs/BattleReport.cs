using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;
using scene.ui;
using UnityEngine.UI;

namespace prefabs
{
	/// <summary>
	/// Full-screen outcome of a battle, shown under "battleVictory" or "battleDefeat".
	/// </summary>
	public class BattleReport : FullscreenWindow
	{
		public delegate void CloseAction();

		public Text title;
		public Text rankPoints;

		private GetBattleInfo.Result _battle;
		private CloseAction _closeAction;

		public int battleID { get { return _battle.battleID; } }

		/// <summary>
		/// Every caller passes false for showReplay; the report offers no replay.
		/// </summary>
		public void Init(GetBattleInfo.Result battle, bool showReplay)
		{
			_battle = battle;
			title.text = Models.i18n.Get(GetTag());
			rankPoints.text = battle.battle.rankPoints.ToString("N0");
		}

		/// <summary>
		/// Run by Close in place of simply hiding the window.
		/// </summary>
		public void SetCloseAction(CloseAction action)
		{
			_closeAction = action;
		}

		/// <summary>
		/// The winner is "attacker" or "defender"; the user is the attacker when the attacker
		/// profile is the own user, else the defender. Before Init it is the GameObject tag.
		/// </summary>
		public override string GetTag()
		{
			if (_battle == null)
			{
				return tag;
			}
			IUserProfile attacker = _battle.attacker as IUserProfile;
			string side = attacker != null && attacker.IsMyUser() ? "attacker" : "defender";
			return _battle.winner == side ? "battleVictory" : "battleDefeat";
		}

		public void Close()
		{
			if (_closeAction != null)
			{
				_closeAction();
			}
			else
			{
				UiController.overlay.HideFullscreen();
			}
		}
	}
}
