using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;
using UnityEngine.UI;

namespace prefabs
{
	/// <summary>
	/// Full-screen score of a group war; its close button moves the feedback queue on
	/// (FeedbackController.Next).
	/// </summary>
	public class GroupWarResult : FullscreenWindow
	{
		public Text title;
		public Text opponentName;
		public Text points;
		public Text opponentPoints;

		/// <summary>
		/// With showOutcome the title says victory or defeat, else it only names the war.
		/// </summary>
		public void SetData(GetGroupWarInfo.GroupWarInfo groupWar, bool showOutcome)
		{
			title.text = Models.i18n.Get(showOutcome ? (groupWar.IsVictory() ? "groupWarResult.victory" : "groupWarResult.defeat") : "groupWarResult");
			opponentName.text = groupWar.opponent.GroupText();
			points.text = groupWar.points.ToString("N0");
			opponentPoints.text = groupWar.opponentPoints.ToString("N0");
		}
	}
}
