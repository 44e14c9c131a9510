/*
 * Tab page for searching groups. Search hides the list and the empty hint, shows the loading hint,
 * and on the result shows either the scroller or the empty hint. On enable it searches, unless
 * SetGroup stored a group beforehand; in that case it shows that group in the view area once.
 */
using UnityEngine;
using UnityEngine.UI;
using drataVio.models;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models.profiles;


namespace prefabs {
	public class GroupListPage : TabPage {

		public GroupListScroller groupListScroller;
		public GameObject loadingHint;
		public GameObject noDataHint;

		public GroupView viewArea;

		public InputField _searchTerm;
		public Text _captionSearch;

		/// <summary>
		/// Group queued by SetGroup for the next enable; it is cleared once shown, so a later
		/// enable searches again.
		/// </summary>
		private IGroupProfileable _group;

		public override string GetTitle() {
			return Models.i18n.Get("groupSearch");
		}

		void Awake() {
			_searchTerm.keyboardType = TouchScreenKeyboardType.Default;
			_searchTerm.inputType = InputField.InputType.AutoCorrect;
			_searchTerm.shouldHideMobileInput = false;
		}

		void OnEnable() {
			viewArea.SetActive(false);
			if(_group != null) {
				viewArea.DisplayGroup(_group);
				_group = null;
			}
			else {
				Search();
			}
		}

		void Update() {
			// Return starts a search only while the field is focused and not empty. Clearing the
			// text afterwards stops a held key from searching again on the next frames.
			if(_searchTerm.isFocused && _searchTerm.text != string.Empty) {
				if(Input.GetKey(KeyCode.Return)) {
					Search();
					_searchTerm.text = string.Empty;
				}
			}
		}

		public void Search() {
			string searchTerm = _searchTerm.text;
			groupListScroller.SetActive(false);
			noDataHint.SetActive(false);
			loadingHint.SetActive(true);
			new SearchGroup(searchTerm).Run(delegate(SearchGroup.Result result) {
				groupListScroller.SetData(result.groups);
				// Jump back to the top only when there are rows to show.
				if(result.groups.Count > 0) {
					groupListScroller.ToFirst();
				}
				groupListScroller.SetActive(result.groups.Count > 0);
				noDataHint.SetActive(result.groups.Count == 0);
				loadingHint.SetActive(false);
			});
		}

		public void SetGroup(IGroupProfileable group) {
			_group = group;
		}
	}
}
