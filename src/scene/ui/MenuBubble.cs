using drataVio.models;
using UnityEngine;
using UnityEngine.UI;

namespace scene.ui
{
	/// <summary>
	/// HUD badge on the menu: unread messages, achievements, quests, news and battles; hidden at
	/// zero.
	/// </summary>
	public class MenuBubble : MonoBehaviour
	{
		public Text text;

		public void Refresh()
		{
			User user = Models.user;
			int num = user.numUnreadMessages + user.numUnreadAchievements + user.numUnreadQuests + user.numUnreadNews + user.numUnreadBattles;
			text.text = num.ToString();
			gameObject.SetActive(num > 0);
		}
	}
}
