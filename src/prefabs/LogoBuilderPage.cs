/*
 * Page for composing a group logo from three layers. Awake moves the preview and the three layer
 * selectors under their containers and subscribes to each selector's change callback. SetLogo
 * decodes an image string into the preview and copies its layer indices into the selectors.
 * Stepping a selector rebuilds the preview from the three active indices.
 */
using UnityEngine;

using drataVio.core;
using drataVio.models;
using drataVio.core.actions;
using drataVio.models.profiles;


namespace prefabs {
	public class LogoBuilderPage : Page {

		public GameObject _previewLayer;
		public SimpleLogo _preview;
		public GameObject _selectorContainer;
		public LogoLayerSelector[] _layerSelectors;

		void Awake() {
			_preview.transform.SetParent(_previewLayer.transform);
			_preview.gameObject.SetActive(true);

			foreach(var selector in _layerSelectors) {
				selector.transform.SetParent(_selectorContainer.transform);
				selector.gameObject.SetActive(true);
				selector.onValueChanged += OnLayerUpdated;
			}

			// Reparenting keeps world scale by default, which can change local scale, so scale is
			// reset to 1 afterwards.
			_preview.GetComponent<SimpleLogo>().transform.localScale = new Vector3(1, 1, 1);
			foreach(Transform child in _selectorContainer.transform) {
				child.localScale = new Vector3(1, 1, 1);
			}
		}

		public override string GetTitle() {
			return Models.i18n.Get("profile.editLogo");
		}

		public void SetLogo(string imageString) {
			_preview.SetData("group", imageString);
			// Selectors 0, 1 and 2 are background, middle and foreground; OnLayerUpdated relies on
			// the same order. SetActive on a selector does not raise onValueChanged, so loading a
			// logo doesn't trigger a rebuild.
			_layerSelectors[0].SetActive(_preview.background);
			_layerSelectors[1].SetActive(_preview.middle);
			_layerSelectors[2].SetActive(_preview.foreground);
		}

		void OnLayerUpdated() {
			_preview.SetData("group", _layerSelectors[0].active, _layerSelectors[1].active, _layerSelectors[2].active);
		}
	}
}
