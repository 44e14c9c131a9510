using System;
using System.Collections.Generic;
using System.Linq;
using drataVio.core;
using drataVio.models;
using drataVio.models.profiles;
using GameServerStandIn;
using Newtonsoft.Json.Linq;
using prefabs;
using prefabs.profile;
using scene.ui;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace drataVio.Tests
{
	/// <summary>
	/// Jobs 8-12: create a group, find/view/apply, manage members, profiles and logos, the group logo builder; run in
	/// the Player's Game scene against the game server stand-in.
	/// </summary>
	public class GroupTests
	{
		// Job 8: the create tab with the church built and a valid name/tag sends createGroup and the window shows the
		// own group; a too short name or tag, or no church, shows the error dialog and sends nothing.
		[Fact]
		public void CreateGroupShowsOwnGroupAndRejectsMistakes()
		{
			GameFixture.Start();
			// DeepClone keeps this copy apart from later edits to the server data, so finally can
			// put back the group as it was before the test.
			JObject noGroup = (JObject)GameFixture.Server.Data["models"]["group"].DeepClone();
			// The church level is changed in place on the client model to switch group creation
			// off, and finally always resets it to 1.
			Town.Building church = Models.town.buildings["church"];
			try
			{
				Window.Show("group.list");
				var create = Page<GroupCreatePage>("group.create");
				var collection = Page<PageCollection>("group");
				// A tab button sits at the same index in buttons as its page does in pages.
				GameObject createTab = collection.buttons[collection.pages.IndexOf(create)].gameObject;
				Assert.True(createTab.activeSelf);
				createTab.GetComponent<Button>().onClick.Invoke();
				Assert.True(create.gameObject.activeInHierarchy);

				// "ab" is a name that is too short and "I" is a tag that is too short; each must
				// raise its error dialog and send no createGroup.
				AssertMistake(create, "ab", "IRC", "group.create.nameLengthError");
				AssertMistake(create, "Iron Crows", "I", "group.create.tagLengthError");
				// Without the church the create tab hides once the list is shown again, and the
				// create page opened directly still refuses with the rank error.
				church.level = 0;
				Window.Show("group.list");
				Assert.False(createTab.activeSelf);
				Window.Show("group.create");
				AssertMistake(create, "Iron Crows", "IRC", "group.create.rankError");
				church.level = 1;

				int before = GameFixture.Server.Requests.Count;
				// The spaces around the name are trimmed before sending, as the name field
				// asserted below shows.
				create.nameInput.text = " Iron Crows ";
				create.tagInput.text = "IRC";
				create.OnSubmit();
				ReceivedRequest request = GameFixture.WaitForRequest("createGroup", before);
				Assert.NotNull(request);
				Assert.Equal("Iron Crows", request.Fields["name"]);
				Assert.Equal("IRC", request.Fields["tag"]);

				var view = Page<GroupViewPage>("group.view");
				// The view page appears only after the createGroup reply has been handled, so the
				// test steps frames until it is active.
				Assert.True(GameFixture.RunUntil(() => view.gameObject.activeInHierarchy, 5));
				Assert.True(Models.user.hasGroup);
				Assert.Equal("[IRC] Iron Crows", view.view.groupName.text);
				Assert.Empty(EngineLoop.exceptions);
			}
			finally
			{
				church.level = 1;
				SetServerGroup(noGroup);
				Window.Hide(false);
			}
		}

		// Job 9: search sends the term and fills the rows (no-data hint when empty), a row opens the group with its
		// members and achievements, apply sends the message and cancel withdraws; without church no application.
		[Fact]
		public void SearchViewAndApplyToGroup()
		{
			GameFixture.Start();
			Town.Building church = Models.town.buildings["church"];
			try
			{
				Window.Show("group.list");
				var list = Page<GroupListPage>("group.list");
				// The list loads when it is shown, and the search starts only after that first
				// load has finished.
				Assert.True(GameFixture.RunUntil(() => !list.loadingHint.activeSelf, 5));

				int before = GameFixture.Server.Requests.Count;
				list._searchTerm.text = "owl";
				list.Search();
				Assert.Equal("owl", GameFixture.WaitForRequest("searchGroups", before).Fields["name"]);
				Assert.True(GameFixture.RunUntil(() => !list.loadingHint.activeSelf && Rows(list).Count() == 1, 5));
				GroupListEntry row = Rows(list).Single();
				Assert.Equal("Night Owls", row.groupName.text);
				Assert.False(list.noDataHint.activeSelf);

				// An empty result shows the no-data hint and hides the scroller; the row taken
				// from the earlier search is still held and is used below.
				list._searchTerm.text = "nobody";
				list.Search();
				Assert.True(GameFixture.RunUntil(() => !list.loadingHint.activeSelf, 5));
				Assert.True(list.noDataHint.activeSelf);
				Assert.False(list.groupListScroller.gameObject.activeSelf);

				before = GameFixture.Server.Requests.Count;
				row.ShowGroup();
				Assert.Equal("7", GameFixture.WaitForRequest("getGroup", before).Fields["groupID"]);
				GroupView view = list.viewArea;
				Assert.True(GameFixture.RunUntil(() => view.gameObject.activeInHierarchy, 5));
				Assert.Equal("[OWL] Night Owls", view.groupName.text);
				// The members are spread over two columns in no fixed order, so their names are
				// sorted before comparing.
				Assert.Equal(new[] { "Rival", "Sidekick" }, Members(view).Select(m => m.memberName.text).OrderBy(n => n));
				Assert.Single(view.acvContainer.GetComponentsInChildren<GroupAchievement>());

				// At church level 0, StartApplication raises the no-church dialog, which
				// AssertDialog closes, and the submit button stays hidden.
				church.level = 0;
				view.StartApplication();
				AssertDialog("group.join.noChurchMessage");
				Assert.False(view.applicationSubmit.gameObject.activeSelf);
				church.level = 1;

				view.StartApplication();
				view.applicationText.text = " Take me ";
				before = GameFixture.Server.Requests.Count;
				view.SubmitApplication();
				ReceivedRequest apply = GameFixture.WaitForRequest("addApplication", before);
				Assert.Equal("7", apply.Fields["groupID"]);
				Assert.Equal("Take me", apply.Fields["message"]);
				// After the reply the cancel button replaces the form; cancelling later brings the
				// start button back.
				Assert.True(GameFixture.RunUntil(() => view.applicationCancel.gameObject.activeSelf, 5));

				before = GameFixture.Server.Requests.Count;
				view.CancelApplication();
				Assert.Equal("7", GameFixture.WaitForRequest("cancelApplication", before).Fields["groupID"]);
				Assert.True(GameFixture.RunUntil(() => view.applicationStart.gameObject.activeSelf, 5));
				Assert.Empty(EngineLoop.exceptions);
			}
			finally
			{
				// These run even when an assert fails partway, so the next test finds the church
				// built, no dialog open and the window hidden.
				church.level = 1;
				CloseDialog();
				Window.Hide(false);
			}
		}

		// Job 10: in the own group a member row opens the editor: rank change, remove; the applicant dialog accepts or
		// rejects; the own row leads to leaving the group.
		[Fact]
		public void ManageMembersOfOwnGroup()
		{
			GameFixture.Start();
			JObject noGroup = (JObject)GameFixture.Server.Data["models"]["group"].DeepClone();
			try
			{
				// OwnGroup(1) gives Player as boss, Sidekick (user 3), one extra member and the
				// applicant Newbie (user 4).
				SetServerGroup(OwnGroup(1));
				Window.Show("group.view");
				GroupView view = Page<GroupViewPage>("group.view").view;
				Assert.True(view.gameObject.activeInHierarchy);
				var edit = Page<EditMemberPage>("editMember");

				Member(view, "Sidekick").memberAction.onClick.Invoke();
				Assert.True(edit.gameObject.activeInHierarchy);
				Assert.Equal("Sidekick", edit.memberName.text);
				// Only the rank-2 toggle is switched on, so SaveRank sends newRank 2 for Sidekick,
				// user 3.
				edit.rankToggles.ForEach(t => t.isOn = t.rank == 2);
				int before = GameFixture.Server.Requests.Count;
				edit.SaveRank();
				ReceivedRequest rank = GameFixture.WaitForRequest("changeMemberRank", before);
				Assert.Equal("3", rank.Fields["userID"]);
				Assert.Equal("2", rank.Fields["newRank"]);

				before = GameFixture.Server.Requests.Count;
				// RemoveMember asks for confirmation first, and the dialog's first button confirms
				// it.
				edit.RemoveMember();
				PressDialog(0);
				Assert.Equal("3", GameFixture.WaitForRequest("removeMember", before).Fields["userID"]);
				Assert.False(edit.gameObject.activeInHierarchy);

				before = GameFixture.Server.Requests.Count;
				// An applicant row opens a dialog instead of the editor: its first button accepts
				// (addMember) and its second rejects (rejectApplication).
				Member(view, "Newbie").memberAction.onClick.Invoke();
				PressDialog(0);
				Assert.Equal("4", GameFixture.WaitForRequest("addMember", before).Fields["userID"]);
				Member(view, "Newbie").memberAction.onClick.Invoke();
				PressDialog(1);
				Assert.Equal("4", GameFixture.WaitForRequest("rejectApplication", before).Fields["userID"]);

				// The own row opens the same editor, but RemoveMember there sends leaveGroup, and
				// then the window closes and the user has no group.
				Member(view, "Player").memberAction.onClick.Invoke();
				Assert.Equal("Player", edit.memberName.text);
				before = GameFixture.Server.Requests.Count;
				edit.RemoveMember();
				PressDialog(0);
				Assert.NotNull(GameFixture.WaitForRequest("leaveGroup", before));
				Assert.True(GameFixture.RunUntil(() => !Window.IsVisible() && !Models.user.hasGroup, 5));
				Assert.Empty(EngineLoop.exceptions);
			}
			finally
			{
				CloseDialog();
				SetServerGroup(noGroup);
				Window.Hide(false);
			}
		}

		// Slip (job 10): a row reused for another person after the group changed acts only for its current person.
		[Fact]
		public void ReusedMemberRowActsOnlyForItsCurrentPerson()
		{
			GameFixture.Start();
			JObject noGroup = (JObject)GameFixture.Server.Data["models"]["group"].DeepClone();
			try
			{
				// Removing key "3" drops Sidekick, so on redraw the row that showed Sidekick is
				// reused for Newbie.
				JObject group = OwnGroup(0);
				SetServerGroup(group);
				Window.Show("group.view");
				GroupView view = Page<GroupViewPage>("group.view").view;
				GroupMember row = Member(view, "Sidekick");

				((JObject)group["members"]).Remove("3");
				SetServerGroup(group);
				// Assert.Same proves it is the same GroupMember object; its click must open
				// Newbie's applicant dialog, not the editor for Sidekick.
				Assert.Same(row, Member(view, "Newbie"));
				row.memberAction.onClick.Invoke();
				Assert.False(Page<EditMemberPage>("editMember").gameObject.activeInHierarchy);
				Assert.Equal("Let me in!", Dialog.GetInstance().message.text);
				// The second button closes the applicant dialog that the reused row opened.
				PressDialog(1);
			}
			finally
			{
				CloseDialog();
				SetServerGroup(noGroup);
				Window.Hide(false);
			}
		}

		// Branch (job 10), full group: the applicant dialog only offers to reject.
		[Fact]
		public void FullGroupOnlyRejectsApplicants()
		{
			GameFixture.Start();
			JObject noGroup = (JObject)GameFixture.Server.Data["models"]["group"].DeepClone();
			try
			{
				// Player and Sidekick plus MAX_MEMBERS - 1 extra members make at least MAX_MEMBERS
				// members.
				SetServerGroup(OwnGroup(Group.MAX_MEMBERS - 1));
				Window.Show("group.view");
				GroupView view = Page<GroupViewPage>("group.view").view;
				Member(view, "Newbie").memberAction.onClick.Invoke();
				Dialog dialog = Dialog.GetInstance();
				Assert.True(dialog.gameObject.activeSelf);
				// Only one button is offered, so button 0 is the reject button here.
				Assert.False(dialog.btn2.gameObject.activeSelf);
				int before = GameFixture.Server.Requests.Count;
				PressDialog(0);
				Assert.Equal("4", GameFixture.WaitForRequest("rejectApplication", before).Fields["userID"]);
				Assert.DoesNotContain(GameFixture.Server.Requests.Skip(before), r => r.Action == "addMember");
			}
			finally
			{
				CloseDialog();
				SetServerGroup(noGroup);
				Window.Hide(false);
			}
		}

		// Job 11: the logo follows the profile kind; a click opens the own profile at once, another user's through
		// getUser, a group through getGroup; NPC and admin logos are not links.
		[Fact]
		public void LogoShowsProfileKindAndOpensProfile()
		{
			GameFixture.Start();
			// A logo as the scene builds them: its fields set before it wakes.
			GameObject holder = Player.Scenes.Root("logoTest");
			Logo logo = Player.Scenes.Logo("logo", holder);
			holder.SetActive(true);
			// The profile window is found by its tag among the fullscreen windows.
			var profile = (ProfilePagesController)UiController.overlay.fullscreenWindow.windows.Single(w => w.tag == "profile");
			try
			{
				int before = GameFixture.Server.Requests.Count;
				// The own user gets an AvatarLogo, and its click opens the profile at once; the
				// check further down shows no getUser for user 1 was sent.
				logo.SetData(Models.user);
				Assert.NotNull(Child<AvatarLogo>(logo));
				logo.button.onClick.Invoke();
				Assert.True(profile.gameObject.activeSelf);
				Assert.Equal(Models.user.name, profile.userName.text);

				logo.SetData(new UserProfile { userID = 2, name = "Rival", image = "1.1.2.3.0.0.0.0.0.1" });
				logo.button.onClick.Invoke();
				Assert.Equal("2", GameFixture.WaitForRequest("getUser", before).Fields["userID"]);
				Assert.True(GameFixture.RunUntil(() => profile.userName.text == "Rival", 5));
				Assert.Equal("Catch me if you can.", profile.profileText.text);
				Assert.DoesNotContain(GameFixture.Server.Requests.Skip(before), r => r.Action == "getUser" && r.Fields["userID"] == "1");

				logo.SetData(new GroupProfile { groupID = 7, name = "Night Owls", tag = "OWL", image = "1.2.1" });
				// Two frames let the logo swap its child: Child returns null while the old one
				// still exists.
				GameFixture.Step(2);
				SimpleLogo simple = Child<SimpleLogo>(logo);
				Assert.NotNull(simple);
				// The image "1.2.1" is split, in order, into the background, middle and foreground
				// indices.
				Assert.Equal(new[] { 1, 2, 1 }, new[] { simple.background, simple.middle, simple.foreground });
				logo.button.onClick.Invoke();
				Assert.Equal("7", GameFixture.WaitForRequest("getGroup", before).Fields["groupID"]);
				GroupView view = Page<GroupListPage>("group.list").viewArea;
				Assert.True(GameFixture.RunUntil(() => view.gameObject.activeInHierarchy, 5));
				Assert.Equal("[OWL] Night Owls", view.groupName.text);

				// NPC and admin logos are still drawn, but their button is not interactable.
				logo.SetData(new NpcProfile());
				GameFixture.Step(2);
				Assert.NotNull(Child<NpcLogo>(logo));
				Assert.False(logo.button.interactable);
				logo.SetData(new AdminProfile { image = "1.1.1" });
				GameFixture.Step(2);
				Assert.NotNull(Child<SimpleLogo>(logo));
				Assert.False(logo.button.interactable);
				Assert.Empty(EngineLoop.exceptions);
			}
			finally
			{
				UiController.overlay.HideFullscreen();
				Window.Hide(false);
				// Destroy takes effect at the end of the frame, so one more Step removes the
				// holder before the next test.
				UnityEngine.Object.Destroy(holder);
				GameFixture.Step();
			}
		}

		// Job 12: the builder takes the group's logo, each layer steps through its choices wrapping at its limits and
		// the preview shows the composed logo.
		[Fact]
		public void LogoBuilderStepsLayersAndUpdatesPreview()
		{
			GameFixture.Start();
			try
			{
				Window.Show("logoBuilder");
				var builder = Page<LogoBuilderPage>("logoBuilder");
				Assert.True(builder.gameObject.activeInHierarchy);
				// The three selectors are taken in the order background, middle, foreground.
				LogoLayerSelector background = builder._layerSelectors[0], middle = builder._layerSelectors[1], foreground = builder._layerSelectors[2];

				builder.SetLogo("16.8.1");
				Assert.Equal(new[] { 16, 8, 1 }, new[] { background.active, middle.active, foreground.active });

				// Traced from "16.8.1": background 16 next wraps to 1, middle 8 next wraps to 1,
				// and foreground 1 previous wraps to 8, so 16 and 8 are the top choices of those
				// layers.
				background.ShowNext();
				middle.ShowNext();
				foreground.ShowPrev();
				Assert.Equal(new[] { 1, 1, 8 }, new[] { background.active, middle.active, foreground.active });
				SimpleLogo preview = builder._preview;
				Assert.Equal(new[] { 1, 1, 8 }, new[] { preview.background, preview.middle, preview.foreground });
				// The sprites are named after their index, which shows that the preview images
				// follow the selectors.
				Assert.Equal(new[] { "1", "1", "8" }, new[] { preview.backgroundImage.sprite.name, preview.middleImage.sprite.name, preview.foregroundImage.sprite.name });
				Assert.Equal("8", foreground._imgLogo.sprite.name);
				Assert.Empty(EngineLoop.exceptions);
			}
			finally
			{
				Window.Hide(false);
			}
		}

		// ------------------------------------------------------------------ helpers

		static T Page<T>(string tag) where T : Page
		{
			// true includes inactive pages, so hidden pages are found too; Single throws when the
			// tag is missing or used twice.
			return Player.Scenes.window.GetComponentsInChildren<T>(true).Single(p => p.tag == tag);
		}

		static IEnumerable<GroupListEntry> Rows(GroupListPage list)
		{
			return list.groupListScroller.GetComponentsInChildren<GroupListEntry>();
		}

		static IEnumerable<GroupMember> Members(GroupView view)
		{
			// The left column's rows come first, then the right column's.
			return view.membersLeftCol.GetComponentsInChildren<GroupMember>().Concat(view.membersRightCol.GetComponentsInChildren<GroupMember>());
		}

		static GroupMember Member(GroupView view, string name)
		{
			// Single throws when no row, or more than one row, shows the name.
			return Members(view).Single(m => m.memberName.text == name);
		}

		static T Child<T>(Logo logo) where T : Component
		{
			// The result is null unless the logo has exactly one child, so a swap still in
			// progress counts as no logo yet.
			return logo.transform.childCount == 1 ? logo.transform.GetChild(0).GetComponent<T>() : null;
		}

		/// <summary>
		/// The own group: user 1 (Player) boss, user 3 (Sidekick) plain member, `extra` more members, and the applicant
		/// user 4 (Newbie).
		/// </summary>
		static JObject OwnGroup(int extra)
		{
			JObject group = JObject.Parse(@"{ groupID: 9, name: 'Iron Crows', tag: 'IRC', image: '1.1.1', rankPoints: 0,
				profileText: '', searching: true, applying: false, achievements: [], numUnreadMessages: 0,
				groupWar: null, groupWarRegistration: null,
				members: {
					'1': { userID: 1, name: 'Player', image: '1.1.2.3.0.0.0.0.0.1', rank: 2, groupRank: 1, online: true, boss: true, vice: false },
					'3': { userID: 3, name: 'Sidekick', image: '1.1.2.3.0.0.0.0.0.1', rank: 1, groupRank: 3, online: false, boss: false, vice: false } },
				applicants: [ { userID: 4, name: 'Newbie', image: '1.1.2.3.0.0.0.0.0.1', rank: 1, message: 'Let me in!' } ] }");
			// The extra members get IDs from 100 up, named M100 onward, with groupRank 4; extra 2
			// adds "100" and "101".
			for (int id = 100; id < 100 + extra; id++)
			{
				group["members"][id.ToString()] = JObject.FromObject(new { userID = id, name = "M" + id, image = "1.1.2.3.0.0.0.0.0.1", rank = 1, groupRank = 4, online = false, boss = false, vice = false });
			}
			return group;
		}

		/// <summary>Gives the server the group model (a new version) and waits until the client has it.</summary>
		static void SetServerGroup(JObject group)
		{
			// The clone keeps later edits to the caller's object, such as removing a member, out
			// of the server data until it is set again; the version one above the current one
			// makes the client take it as new.
			JObject now = (JObject)group.DeepClone();
			now["version"] = (int)GameFixture.Server.Data["models"]["group"]["version"] + 1;
			GameFixture.Server.Data["models"]["group"] = now;
			bool done = false;
			new drataVio.core.actions.Refresh().Run(result => done = true);
			// The test waits for both the finished Refresh and the client's groupID matching the
			// one sent, so the model has really been replaced.
			Assert.True(GameFixture.RunUntil(() => done && Models.group.groupID == (int)group["groupID"], 5));
		}

		static void AssertMistake(GroupCreatePage create, string name, string tag, string errorKey)
		{
			int before = GameFixture.Server.Requests.Count;
			create.nameInput.text = name;
			create.tagInput.text = tag;
			create.OnSubmit();
			AssertDialog(errorKey);
			// A few frames give a late createGroup time to arrive before the check that none was
			// sent.
			GameFixture.Step(3);
			Assert.DoesNotContain(GameFixture.Server.Requests.Skip(before), r => r.Action == "createGroup");
		}

		static void AssertDialog(string messageKey)
		{
			Dialog dialog = Dialog.GetInstance();
			Assert.True(dialog.gameObject.activeSelf);
			// The message is compared with the translated text of the key, not with the key
			// itself.
			Assert.Equal(Models.i18n.Get(messageKey), dialog.message.text);
			PressDialog(0);
		}

		/// <summary>Presses the dialog's first or second button and waits until it has closed.</summary>
		static void PressDialog(int button)
		{
			Dialog dialog = Dialog.GetInstance();
			Assert.True(dialog.gameObject.activeSelf);
			(button == 0 ? dialog.btn1 : dialog.btn2).onClick.Invoke();
			Assert.True(GameFixture.RunUntil(() => !dialog.gameObject.activeSelf, 5));
		}

		static void CloseDialog()
		{
			Dialog dialog = Dialog.GetInstance();
			// The dialog is only hidden when it is visible, and no button is pressed, so closing
			// it sends no request.
			if (dialog.gameObject.activeSelf) dialog.gameObject.SetActive(false);
		}
	}
}
