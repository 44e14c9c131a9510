/*
 * Attack warning for one battle. ShowBattle opens that battle's playback and then moves the
 * feedback queue on.
 */
using UnityEngine;
using drataVio.models;
using drataVio.battle;
using UnityEngine.UI;
using scene;
using scene.ui;

namespace prefabs
{
	public class UnderAttackFeedback : MonoBehaviour
	{
		public Text text;

		public Button next;

		private int _battleID;

		public void SetData(int battleID)
		{
			_battleID = battleID;
			text.text = Models.i18n.Get("attackWarning.text.warning", "rankName", Models.i18n.Get("rank_" + Models.user.rank));
		}

		public void ShowBattle()
		{
			// The return target is the map if the map object is active at this moment, otherwise
			// the outpost.
			BattleReturnFlag battleReturnFlag = GameController.instance.map.gameObject.activeSelf ? BattleReturnFlag.RETURN_TO_MAP : BattleReturnFlag.RETURN_TO_OUTPOST;
			GameController.instance.GetBattleController().ShowBattlePlay(_battleID, battleReturnFlag, null, false);

			// Next destroys whatever panel is displayed in the feedback container and shows the
			// next item.
			UiController.overlay.feedback.Next();
		}

	}
}
