/*
 * Fills a quest notification from the quest's constant data and plays a message sound when
 * enabled. Icons arrive through callbacks, so they are set inside those callbacks, not on the
 * lines themselves.
 */
using drataVio.models;
using UnityEngine;
using UnityEngine.UI;
using scene.audio;

namespace prefabs
{
	public class QuestFeedback : MonoBehaviour
	{
		public Image icon;

		public Text header;

		public Text description;

		public Text rewardText;
		public Text rewardSpacer;
		public Image rewardIcon;

		void OnEnable()
		{
			SoundController.PlaySound(Sound.NEW_MESSAGE);
		}

		public void SetData(User.UserQuest quest)
		{
			drataVio.models.Constants.Quest expQuest = quest.GetCon();

			expQuest.GetIcon(sprite => icon.sprite = sprite);

			header.text = expQuest.GetTitle(quest.level);

			description.text = expQuest.GetDescription(quest.required);

			// acvID 0 means a numeric reward, formatted with group separators such as 1,500. Any
			// other acvID shows that achievement's icon instead, and the reward text and spacer
			// are left as they are.
			if (expQuest.acvID == 0)
			{
				rewardText.text = expQuest.GetReward(quest.level).ToString("N0");
				rewardText.gameObject.SetActive(true);
				rewardSpacer.gameObject.SetActive(true);
			}
			else
			{
				drataVio.models.types.Achievement.GetAcvCon(expQuest.acvID).GetIcon(sprite => rewardIcon.sprite = sprite);
			}
		}
	}
}
