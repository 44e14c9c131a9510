/*
 * Shows one group member's details on an editing page and lets the viewer change that member's
 * rank, dismiss the member or, when the member is the viewer, leave the group. SetData stores the
 * member and calls Refresh, which fills the labels, the badge, the rank toggles and the remove
 * button. While the page is enabled it listens for group changes and redraws with the member's new
 * entry. The rank toggles, OnToggleSelect and SaveRank all share the toggle state: the toggle that
 * is on is the rank that gets sent.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using prefabs;
using drataVio.core;
using drataVio.models;
using drataVio.models.profiles;
using drataVio.core.actions;
using scene.ui;

public class EditMemberPage : Page {

	public Logo memberIcon;
	public Image memberStatusIcon;
	public Text memberStatus;
	public Text memberName;
	public Text memberRank;
	
	public GroupMemberBadge memberBadge;

	public List<RankToggle> rankToggles;
	public Button saveButton;
	
	public Button removeButton;
	public Text removeText;

	/// <summary>
	/// Snapshot of the member being edited; group change events replace it with the member's entry
	/// from the new group.
	/// </summary>
	private Group.Member _member;

	public override string GetTitle() {
		return Models.i18n.Get("profile.editMember");
	}

	public void SetData(Group.Member member) {
		_member = member;
		Refresh();
	}

	void OnEnable() {
		ChangeEventSource<Group>.Changed += OnGroupChanged;
	}

	void OnDisable() {
		ChangeEventSource<Group>.Changed -= OnGroupChanged;
	}

	/// <summary>
	/// Does nothing once the viewer has no group. A member who is no longer in the new member map
	/// is not found by userID, so the page keeps showing the old data.
	/// </summary>
	void OnGroupChanged(object sender, ChangedArgs<Group> e) {
		if(!Models.user.hasGroup) {
			return;
		}
		Group.Member updatedMember;
		if(e.Now.members.TryGetValue(_member.userID, out updatedMember)) {
			_member = updatedMember;
			Refresh();
		}
	}

	void Refresh() {
		memberName.text = _member.name;
		memberRank.text = Models.i18n.Get(string.Format("group.rank.{0}", _member.groupRank));
		memberIcon.SetData(_member);
		memberBadge.SetRank(_member.groupRank);
		memberBadge.SetColor(Models.group.image);
		
		RefreshRankControls();

		// && binds tighter than ||, so the button shows for the viewer's own entry, or when the
		// viewer holds EDIT_MEMBER and their rank number is less than or equal to the member's.
		removeButton.SetActive(UserHelpers.IsMyUser(_member) || Models.group.HasUserRight(Group.Rights.EDIT_MEMBER) && Models.user.groupRank <= _member.groupRank);
		removeText.text = UserHelpers.IsMyUser(_member) ? Models.i18n.Get("group.leave.title") : Models.i18n.Get("removeMember");

		// Index 0 of the status icons is online and 1 is offline; GroupMember also uses index 2
		// for applicants.
		int statusIcon = _member.online ? 0 : 1;
		memberStatusIcon.sprite = Models.con.groupMemberStatusIcons[statusIcon];
		memberStatus.text = _member.online ? Models.i18n.Get("online") : Models.i18n.Get("offline");
	}

	public void RemoveMember() {
		if(UserHelpers.IsMyUser(_member)) {
			// Leaving uses a separate text when the member is the boss; the page and its window
			// close only after the leave action returns a result.
			Dialog.Show(Models.i18n.Get("group.leave.title"), _member.boss ? Models.i18n.Get("group.leaveBoss.text") : Models.i18n.Get("group.leave.text"), Models.i18n.Get("yes"), delegate(Dialog dialog) {
				new LeaveGroup().Run((DefaultResult result) => {
					Hide();
					UiController.content.window.HideWindow();
				});
				dialog.SlideOut();
			}, Models.i18n.Get("no"));
		}
		else {
			Dialog.Show(Models.i18n.Get("group.dismissMember.title"), Models.i18n.Get("group.dismissMember.text", "name", _member.name), Models.i18n.Get("yes"), delegate(Dialog dialog) {
				// Runs without a result callback, so the page hides at once and does not wait for
				// the server.
				new RemoveMember(_member.userID).Run();
				Hide();
				dialog.SlideOut();
			}, Models.i18n.Get("no"));
		}


	}

	/// <summary>
	/// Resets every toggle before turning on the one matching the member's rank, so a stale
	/// selection from an earlier member cannot remain. A toggle is usable only with the right, an
	/// editable member and an index at or above the viewer's rank minus one: a viewer of rank 2
	/// gets index 0 locked and indices 1 and up usable.
	/// </summary>
	void RefreshRankControls() {
		bool hasRight = Models.group.HasUserRight(Group.Rights.EDIT_MEMBER);
		bool editable = Models.user.groupRank <= _member.groupRank;
		rankToggles.ForEach(t => {
			t.isOn = false;
			bool showVozhd = Models.user.groupRank - 1 <= rankToggles.IndexOf(t);
			t.interactable = hasRight && editable && showVozhd;
		});
		
		for(int i = 0; i < rankToggles.Count; i++) {
			RankToggle toggle = rankToggles[i];
			if(toggle.rank == _member.groupRank) {
				toggle.isOn = true;
			}
		}

		if(!Models.group.HasUserRight(Group.Rights.EDIT_MEMBER)) {
			rankToggles[0].interactable = false;
		}
		saveButton.SetActive(hasRight && editable);
		// Runs last so the save button's state matches the freshly set toggles.
		OnToggleSelect();
		
	}

	public void OnToggleSelect() {
		// Save stays disabled until a rank other than the current one is picked.
		saveButton.interactable = GetSelectedRank() != _member.groupRank;
	}

	int GetSelectedRank() {
		for(int i = 0; i < rankToggles.Count; i++) {
			RankToggle toggle = rankToggles[i];
			if(toggle.isOn) {
				return toggle.rank;
			}
		}
		// 0 means no toggle is on; SaveRank rejects it.
		return 0;
	}

	public void SaveRank() {
		int newRank = GetSelectedRank();
		if(newRank <= 0 || newRank == _member.groupRank) {
			return;
		}
		new ChangeMemberRank(_member.userID, newRank).Run();
	}
}
