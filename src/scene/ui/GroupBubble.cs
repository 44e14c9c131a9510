using drataVio.models;
using UnityEngine;
using UnityEngine.UI;

namespace scene.ui
{
	/// <summary>
	/// HUD badge with the number of unread group messages; hidden at zero or without a group.
	/// </summary>
	public class GroupBubble : MonoBehaviour
	{
		public Text text;

		public void Refresh()
		{
			int num = Models.user.hasGroup ? Models.group.numUnreadMessages : 0;
			text.text = num.ToString();
			gameObject.SetActive(num > 0);
		}
	}
}
