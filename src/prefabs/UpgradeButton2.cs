/*
 * Wraps an upgrade button whose background colour and coin icon follow one of two styles, and
 * exposes the button's interactable flag.
 */
using UnityEngine;
using UnityEngine.UI;

namespace prefabs {
	public class UpgradeButton2 : MonoBehaviour {
		public enum Style {
			DEFAULT,
			COINS,
		}
		
		
		private static readonly Color _defaultColor = new Color32(0, 170, 61, 255);
		private static readonly Color _coinColor = new Color32(222, 136, 0, 255);
		
		
		public Button button;
		public Image image;
		public Text label;
		public Image coins;
		
		public bool interactable {
			get { return button.interactable; }
			set { button.interactable = value; }
		}
		
		public void SetLabel(string labelText) {
			if (labelText != label.text) {
				label.text = labelText;
			}
		}
		
		/// <summary>
		/// DEFAULT uses the default colour and hides the coin icon; COINS uses the coin colour and
		/// shows it. Each property is written only when it differs from the current value.
		/// </summary>
		public void SetStyle(Style style) {
			var color = style == Style.DEFAULT ? _defaultColor : _coinColor;
			
			if (color != image.color) {
				image.color = color;
			}
			
			var coinsActive = style == Style.COINS;
			
			if (coinsActive != coins.gameObject.activeSelf) {
				coins.gameObject.SetActive(coinsActive);
			}
		}
	}
}
