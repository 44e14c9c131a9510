/*
 * Tab header button that shows its active state through colour and opacity and forwards clicks to
 * a PageCollection.Tab.
 */
using UnityEngine;
using UnityEngine.UI;

namespace prefabs {
	public class TabButton : MonoBehaviour {
		public Image icon;
		public Image background;
		
		public Color activeColor;
		public Color inactiveColor;
		
		public void SetActive(bool active) {
			background.color = active ? activeColor : inactiveColor;
			
			// Needs a CanvasGroup on the same object; inactive tabs are drawn at 0.6 opacity.
			GetComponent<CanvasGroup>().alpha = active ? 1 : 0.6f;
		}
		
		public void RegisterTarget(PageCollection.Tab target) {
			gameObject.GetComponent<Button>().onClick.AddListener(() => {
				target.OnTabClick();
			});
		}
	}
}
