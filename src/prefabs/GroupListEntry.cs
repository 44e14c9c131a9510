/*
 * Fills one row of the group search results from a SearchGroup.GroupInfo and remembers the group's
 * ID, so a click can open that group's profile.
 */
using UnityEngine;
using UnityEngine.UI;

using drataVio.models;
using drataVio.core.actions;
using drataVio.models.profiles;

namespace prefabs {
	public class GroupListEntry : MonoBehaviour {

		public Logo logo;

		public Text groupTag;
		public Text groupName;
		public Text groupBoss;
		public Text groupMembers;
		public Text groupScore;
		
		private int _groupID;

		public void SetData(SearchGroup.GroupInfo group) {
			_groupID = group.groupID;
			groupTag.text = group.tag;
			groupName.text = group.name;
			groupBoss.text = Models.i18n.Get("groupListBoss", "boss", group.bossName);
			groupMembers.text = Models.i18n.Get("groupListMembers", "members", group.numMembers, "maxMembers", Group.MAX_MEMBERS);
			// The score is shown divided by 100 and formatted with group separators.
			groupScore.text = (group.score / 100).ToString("N0");
			logo.SetData(group);
		}

		public void ShowGroup() {
			GroupHelpers.DisplayProfile(_groupID);
		}
	}
}
