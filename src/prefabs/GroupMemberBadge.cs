/*
 * Shows a member's rank as localized text on a badge tinted from the group's image string.
 */
using UnityEngine;
using UnityEngine.UI;

using drataVio.models;
using drataVio.models.profiles;

namespace prefabs {

	public class GroupMemberBadge : MonoBehaviour {

		public Text txtRank;
		public Image bgImage;
		public Image frameImage;

		public Color[] colors;

		public void SetColor(string groupImage) {
			// Only strings with exactly three dot-separated parts are used; any other string
			// leaves the colours unchanged. Parts 1 and 2 are 1-based colour indices: "a.3.5"
			// gives background colors[2], and text and frame colors[4].
			string[] parts = groupImage.Split('.');
			if(parts.Length == 3) {
				int colorIndex = int.Parse(parts[2]) - 1;
				txtRank.color = colors[colorIndex];
				frameImage.color = colors[colorIndex];

				colorIndex = int.Parse(parts[1]) - 1;
				bgImage.color = colors[colorIndex];
			}
		}

		public void SetRank(int rank) {
			txtRank.text = Models.i18n.Get(string.Format("group.rank.{0}", rank));
		}
	}
}
