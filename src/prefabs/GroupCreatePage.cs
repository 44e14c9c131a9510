/*
 * Page for founding a group. The tab is enabled only for users without a group whose town has a
 * church above level 0. OnSubmit checks the user's rank and then the trimmed name and tag lengths,
 * showing an error dialog on the first failure. It then sends the create action and opens the
 * group view once a result arrives. Captions are rewritten whenever the localization changes.
 */
using UnityEngine;
using UnityEngine.UI;

using scene.ui;

using drataVio.models;
using drataVio.core;
using drataVio.core.actions;

namespace prefabs {
	public class GroupCreatePage : TabPage {

		public Text nameCaption;
		public Text tagCaption;
		public Text profileTextCaption;
		public Text submitCaption;
		
		public Text nameInput;
		public Text tagInput;
		public Text profileTextInput;

		public override string GetTitle() {
			return Models.i18n.Get("groupCreate");
		}

		public override bool IsEnabled() {
			return !Models.user.hasGroup && Models.town.buildings["church"].level > 0;
		}

		void OnEnable() {
			ChangeEventSource<Localization>.Changed += OnLocalizationChanged;
		}

		void OnDisable() {
			ChangeEventSource<Localization>.Changed -= OnLocalizationChanged;
		}

		/// <summary>
		/// Captions are refreshed only from this event, while the page is enabled.
		/// </summary>
		void OnLocalizationChanged(object sender, ChangedArgs<Localization> e) {
			nameCaption.text = Models.i18n.Get("group.create.name");
			tagCaption.text = Models.i18n.Get("group.create.tag");
			profileTextCaption.text = Models.i18n.Get("group.create.profileText");
			submitCaption.text = Models.i18n.Get("group.create.submit");
		}

		public void OnSubmit() {
			if(!Models.user.CanCreateGroup()) {
				Dialog.Show(Models.i18n.Get("error"), Models.i18n.Get("group.create.rankError"));
				return;
			}
			// Name and tag are trimmed before the length checks and before sending, so surrounding
			// spaces neither count nor get stored; the profile text is sent as typed.
			string name = nameInput.text.Trim();
			string tag = tagInput.text.Trim();
			if(name.Length < Group.NAME_MIN_LENGTH || name.Length > Group.NAME_MAX_LENGTH) {
				Dialog.Show(Models.i18n.Get("error"), Models.i18n.Get("group.create.nameLengthError"));
				return;
			}
			if(tag.Length < Group.TAG_MIN_LENGTH || tag.Length > Group.TAG_MAX_LENGTH) {
				Dialog.Show(Models.i18n.Get("error"), Models.i18n.Get("group.create.tagLengthError"));
				return;
			}
			new CreateGroup(name, tag, profileTextInput.text).Run((DefaultResult result) => {
				Window.Show("group.view");
			});
		}
	}
}
