/*
 * Rank-up notice showing the new rank's icon and name, greeting the player by name, with a
 * feedback sound when enabled. SetData activates the panel itself.
 */
using UnityEngine;
using UnityEngine.UI;
using drataVio.models;
using scene.audio;

namespace prefabs
{
	public class RankUpFeedback : MonoBehaviour
	{
		public Image rankIcon;

		public Text header;

		public Text text;

		void OnEnable()
		{
			SoundController.PlaySound(Sound.FEEDBACK);
		}

		public void SetData(int newRank)
		{
			rankIcon.sprite = Models.con.GetRankSprite(newRank);
			header.text = Models.i18n.Get("rankUp.header", "rank", Models.i18n.Get("rank_" + newRank));
			text.text = Models.i18n.Get("rankUp.message", "name", Models.user.name);

			gameObject.SetActive(true);
		}
	}
}
