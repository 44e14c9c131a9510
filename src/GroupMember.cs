/*
 * Fills one row of a group's member list, either for a member or for a pending applicant. Both
 * public Init overloads build a rank label, a status icon index and an optional click action, and
 * then pass them to the private Init. That Init fills the widgets and decides whether the action
 * button is visible. ShowProfile opens the profile of whichever user the row holds.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using scene.ui;

using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;

using prefabs;

public class GroupMember : MonoBehaviour {

	#region EDITOR
	public Image rankIcon;
	public Logo userIcon;
	public Image memberStatus;
	public Text memberName;
	public Text memberRank;

	public Button memberAction;
	#endregion

	public delegate void ShowMemberEditorDelegate(Group.Member member);

	/// <summary>
	/// Either the member or the applicant, whichever Init was called last; both Init overloads and
	/// ShowProfile read it.
	/// </summary>
	private IUserProfile _model;

	public void Init(Group.Member member, ShowMemberEditorDelegate showMemberEditorDelegate = null) {
		_model = member;

		UnityAction onClick = null;
		// With no editor delegate the row gets no action, so for non-owners the button is only
		// shown on the viewer's own entry.
		if(showMemberEditorDelegate != null) {
			onClick = () => showMemberEditorDelegate(member);
		}
		string rankText = Models.i18n.Get(string.Format("group.rank.{0}", member.groupRank));

		// Status icon index 0 means online and 1 means offline.
		Init(_model, rankText, member.online ? 0 : 1, onClick);
	}

	public void Init(IGroupProfileable group, Group.Applicant applicant) {
		_model = applicant;

		UnityAction onClick = null;
		// Accepting is offered only while the group is below MAX_MEMBERS; a full group gets a
		// dialog that can only reject.
		if(group.numMembers < Group.MAX_MEMBERS) {
			onClick = () => {
				Dialog.Show(Models.i18n.Get("group.application.title", "name", _model.name), applicant.message,
					Models.i18n.Get("group.applicant.accept"),
					delegate(Dialog dialog) {
						new AddMember(_model.userID).Run();
						dialog.SlideOut();
					},
					Models.i18n.Get("group.applicant.reject"), delegate(Dialog dialog) {
						new RejectApplication(_model.userID).Run();
						dialog.SlideOut();
					}
				);
			};
		}
		else {
			onClick = () => {
				Dialog.Show(Models.i18n.Get("group.application.title", "name", _model.name), applicant.message,
					Models.i18n.Get("group.applicant.reject"),
					delegate(Dialog dialog) {
						new RejectApplication(_model.userID).Run();
						dialog.SlideOut();
					}
				);
			};
		}

		string rankText = Models.i18n.Get("group.applicant");

		// Status icon index 2 marks applicants.
		Init(_model, rankText, 2, onClick);
	}

	void Init(IUserProfile model, string rankText, int status, UnityAction actionCallback) {
		memberName.text = model.name;
		memberRank.text = rankText;
		rankIcon.sprite = Models.con.GetRankSprite(model.rank);
		userIcon.SetData(model);
		memberStatus.sprite = Models.con.groupMemberStatusIcons[status];
		// The button shows for the viewer's own row, or when the viewer holds EDIT_MEMBER and an
		// action exists.
		memberAction.gameObject.SetActive(UserHelpers.IsMyUser(_model)
			|| (Models.group.HasUserRight(Group.Rights.EDIT_MEMBER) && actionCallback != null)
		);

		// Old listeners are cleared first, so a row initialised again does not keep the previous
		// member's click handler.
		memberAction.GetComponent<Button>().onClick.RemoveAllListeners();
		if(actionCallback != null) {
			memberAction.GetComponent<Button>().onClick.AddListener(actionCallback);
		}
	}

	public void ShowProfile() {
		UserHelpers.DisplayProfile(_model);
	}
}
