/*
 * Lets the user step through the sprite variants of one logo layer, with 1-based indices that wrap
 * at a per-layer limit. The title and sprite are applied from event handlers on UI initialization
 * and resource loading. Stepping refreshes the sprite and notifies onValueChanged.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using scene;
using scene.ui;

using drataVio.models;


namespace prefabs {
	public class LogoLayerSelector : MonoBehaviour {

		public Text _textTitle;
		public Image _imgLogo;
		public string _layerName;
		
		public delegate void ValueChanged();
		/// <summary>
		/// Called by ShowNext and ShowPrev without a null check, so it must be assigned before
		/// either runs.
		/// </summary>
		public ValueChanged onValueChanged;

		/// <summary>
		/// Highest index per layer name; _layerName must be one of these keys, or lookups throw.
		/// </summary>
		private readonly Dictionary<string, int> _limits = new Dictionary<string, int>() {
			{"background", 16}, {"middle", 8}, {"foreground", 8}
		};

		private int _active = 1;

		void OnEnable() {
			UiController.InitializedEvent += () => {
				_textTitle.text = Models.i18n.Get(string.Format("group.logo.{0}", _layerName));
				Refresh();
			};
		}

		void Refresh() {
			ResourceHolder.LoadResourceEvent += (ResourceHolder resources) => {
				_imgLogo.sprite = resources.logos["groupBuilder"][_layerName][_active];
			};
		}

		public void SetActive(int activeLogo) {
			// Out-of-range input wraps: for "middle" (limit 8), 9 becomes 1 and 0 becomes 8.
			if(activeLogo > _limits[_layerName]) {
				activeLogo = 1;
			}
			else if(activeLogo < 1) {
				activeLogo = _limits[_layerName];
			}
			_active = activeLogo;
			Refresh();
		}

		public int active { get {return _active;} }

		public void ShowNext() {
			_active += 1;
			// Wraps from the limit back to 1, e.g. background 16 goes to 1.
			if(_active > _limits[_layerName]) {
				_active = 1;
			}
			Refresh();
			onValueChanged();
		}

		public void ShowPrev() {
			_active -= 1;
			// Wraps from 1 to the layer's limit.
			if(_active < 1) {
				_active = _limits[_layerName];
			}
			Refresh();
			onValueChanged();
		}
	}
}
