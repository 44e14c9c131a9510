using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using drataVio.models;

namespace battle {

	/// <summary>
	/// Booster choice on the battle start and defense screens: a booster the user has charges of
	/// can be switched on, and the active ones are sent with the request.
	/// </summary>
	public class BoosterController : MonoBehaviour {

		/// <summary>
		/// Keys of Models.con.boosterItems offered here, parallel to images.
		/// </summary>
		public string[] boosterTypes;
		public Image[] images;

		private static readonly Color ACTIVE_COLOR = new Color32(255, 255, 255, 255);
		private static readonly Color INACTIVE_COLOR = new Color32(255, 255, 255, 96);

		private readonly List<string> _active = new List<string>();

		private void OnEnable() {
			_active.Clear();
			UpdateView();
		}

		/// <summary>
		/// Called by the button of booster index; switches it off, or on while charges are left.
		/// </summary>
		public void ToggleBooster(int index) {
			var type = boosterTypes[index];
			int charges;
			Models.user.boosterItems.TryGetValue(type, out charges);
			if(!_active.Remove(type) && charges > 0) {
				_active.Add(type);
			}
			UpdateView();
		}

		public List<string> GetActiveBooster() {
			return new List<string>(_active);
		}

		private void UpdateView() {
			for(int i = 0; i < boosterTypes.Length; i++) {
				images[i].sprite = Models.con.boosterItems[boosterTypes[i]].icon;
				images[i].color = _active.Contains(boosterTypes[i]) ? ACTIVE_COLOR : INACTIVE_COLOR;
			}
		}
	}
}
