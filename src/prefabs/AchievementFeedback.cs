/*
 * Fills an achievement popup with the icon, title, description and coin and score rewards for the
 * achievement's current stage, and plays a feedback sound each time it is enabled.
 */
using scene;
using drataVio.models.types;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs {
	public class AchievementFeedback : MonoBehaviour {
		public Image icon;
		public Text header;
		public Text description;
		public Text coins;
		public Text points;
		
		private void OnEnable() {
			SoundController.PlaySound(Sound.FEEDBACK);
		}

		public void SetData(Achievement acv) {
			var con = acv.GetCon();
			// Reward and score lookups use the stage minus one, while the description uses the
			// stage itself; for stage 2 the reward comes from index 1.
			var reward = con.GetReward(acv.stage - 1);
			var scoreText = con.GetScoreText(acv.stage - 1);

			con.GetIcon(sprite => {
				icon.sprite = sprite;
			});

			header.text = con.GetTitle() + " (" + acv.stage + ")";
			description.text = con.GetDescription(acv.stage);
			coins.gameObject.SetActive(reward > 0);
			coins.text = reward.ToString("N0");
			points.gameObject.SetActive(con.GetScore(acv.stage - 1) > 0);
			points.text = scoreText;
		}
	}
}
