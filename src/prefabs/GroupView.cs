/*
 * Renders a group profile and handles the application flow for users without a group. DisplayGroup
 * creates the pools on first use and fills base info, the application buttons, members with
 * applicants, and achievements, before activating the view. Member rows alternate between the left
 * and right columns. Start, Stop, Submit and Cancel switch which application controls are visible,
 * and Submit and Cancel do so only after their server action returns.
 */
using UnityEngine;
using UnityEngine.UI;

using drataVio.models;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models.profiles;


namespace prefabs {
	public class GroupView : MonoBehaviour {

		private IGroupProfileable _group;

		public Logo groupIcon;
		public Text groupName;
		public Text points;
		public Text memberCount;
		public Text maxMembers;
		public Text profileText;

		public GroupMember memberPrefab;
		public GameObject membersLeftCol;
		public GameObject membersRightCol;

		public Button applicationStart;
		public Button applicationStop;
		public Button applicationSubmit;
		public Button applicationCancel;
		public InputField applicationText;
		public Text noApplication;
		
		public GroupAchievement acvPrefab;
		public GameObject acvContainer;

		/// <summary>
		/// Created on the first DisplayGroup call, so rows and icons come from these pools on every
		/// later display.
		/// </summary>
		private GOPool<GroupMember> _memberPool;
		private GOPool<GroupAchievement> _acvPool;

		public void DisplayGroup(IGroupProfileable group) {
			if(_memberPool == null) {
				_memberPool = new GOPool<GroupMember>(memberPrefab);
				_acvPool = new GOPool<GroupAchievement>(acvPrefab);
			}
			_group = group;
			PrepareBaseInfo();
			PrepareApplication();
			PrepareMembersAndApplicants();
			PrepareAchievements();
			gameObject.SetActive(true);
		}

		public bool ContainsUserGroup() {
			return _group.groupID == Models.group.groupID;
		}


		void PrepareBaseInfo() {
			groupName.text = string.Format("[{0}] {1}", _group.tag, _group.name);
			points.text = Models.i18n.Get("group.points", "points", _group.rankPoints.ToString("N0"));
			memberCount.text = _group.members.Count.ToString();
			maxMembers.text = Group.MAX_MEMBERS.ToString();
			// A whitespace-only profile text counts as empty and shows a centered italic
			// placeholder, using rich-text tags.
			if(_group.profileText.Trim() != string.Empty) {
				profileText.text = _group.profileText;
				profileText.alignment = TextAnchor.MiddleLeft;
			}
			else {
				profileText.text = "<i>" + Models.i18n.Get("group.noProfileText") + "</i>";
				profileText.alignment = TextAnchor.MiddleCenter;
			}
			groupIcon.SetData(_group);
		}

		void PrepareApplication() {
			// Users who already have a group see none of these controls. Otherwise start shows if
			// the group is searching and not yet applied to, cancel if already applied to, and the
			// no-application note if the group isn't searching.
			applicationStart.SetActive(!Models.user.hasGroup && _group.searching && !_group.applying);
			applicationStop.SetActive(false);
			applicationSubmit.SetActive(false);
			applicationCancel.SetActive(!Models.user.hasGroup && _group.searching && _group.applying);
			applicationText.SetActive(false);
			noApplication.SetActive(!Models.user.hasGroup && !_group.searching);
		}

		void PrepareMembersAndApplicants() {
			_memberPool.Mark();
			bool onLeftSide = true;
			foreach(var member in _group.members.Values) {
				_memberPool.GetObject(onLeftSide ? membersLeftCol : membersRightCol)
					.Init(member, ContainsUserGroup() ? ShowMemberEditor : (GroupMember.ShowMemberEditorDelegate) null);
				onLeftSide = !onLeftSide;
			}
			// Applicants are listed only when the profile is a full Group, and they continue the
			// left/right alternation after the members.
			var group = _group as Group;
			if(group != null) {
				foreach(var applicant in group.applicants) {
					_memberPool.GetObject(onLeftSide ? membersLeftCol : membersRightCol)
						.Init(_group, applicant);
					onLeftSide = !onLeftSide;
				}
			}
			_memberPool.Trim();
		}

		void PrepareAchievements() {
			_acvPool.Mark();
			foreach(var acv in _group.achievements) {
				_acvPool.GetObject(acvContainer).Init(acv.acvID, acv.stage);
			}
			_acvPool.Trim();
		}

		public void StartApplication() {
			// Users who can't join get a dialog, and the application controls stay as they are.
			if(!Models.user.CanJoinGroup()) {
				Dialog.Show(Models.i18n.Get("group.join.noChurchTitle"), Models.i18n.Get("group.join.noChurchMessage"));
				return;
			}
			applicationText.text = string.Empty;
			applicationStart.SetActive(false);
			applicationStop.SetActive(true);
			applicationSubmit.SetActive(true);
			applicationText.SetActive(true);
		}

		public void StopApplication() {
			applicationStart.SetActive(true);
			applicationStop.SetActive(false);
			applicationSubmit.SetActive(false);
			applicationText.SetActive(false);
		}

		public void SubmitApplication() {
			if(!Models.user.CanJoinGroup()) {
				return;
			}
			// The message is trimmed; the controls switch to the cancel state only when the action
			// returns a result.
			new AddApplication(_group.groupID, applicationText.text.Trim())
				.Run(delegate(DefaultResult result) {
					applicationStop.SetActive(false);
					applicationSubmit.SetActive(false);
					applicationText.SetActive(false);
					applicationCancel.SetActive(true);
				});
		}

		public void CancelApplication() {
			new CancelApplication(_group.groupID)
				.Run(delegate(DefaultResult result) {
					applicationStart.SetActive(true);
					applicationCancel.SetActive(false);
				});
		}

		void ShowMemberEditor(Group.Member member) {
			Window.Show<EditMemberPage>("editMember", page => page.SetData(member));
		}

		public void SetGroup(IGroupProfileable group) {
			_group = group;
		}
	}
}
