// Stand-in for UnityEngine.EventSystems: the event system of the UI. There is no pointer input and no renderer, so
// RaycastAll finds no UI under the pointer unless a test has put results into `hitsForTest`.
using System.Collections.Generic;

namespace UnityEngine.EventSystems {
	public abstract class UIBehaviour : MonoBehaviour {
	}

	public class EventSystem : UIBehaviour {
		static EventSystem s_Current;

		// Every UI scene has one; when the scene builder made none, one is made on first use.
		public static EventSystem current {
			get {
				if (s_Current == null) s_Current = new GameObject("EventSystem").AddComponent<EventSystem>();
				return s_Current;
			}
			set { s_Current = value; }
		}

		void OnEnable() {
			if (s_Current == null) s_Current = this;
		}

		// Test setter: what RaycastAll reports as UI under the pointer.
		public List<RaycastResult> hitsForTest = new List<RaycastResult>();

		public GameObject currentSelectedGameObject { get; private set; }

		public void SetSelectedGameObject(GameObject selected) {
			currentSelectedGameObject = selected;
		}

		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) {
			raycastResults.Clear();
			raycastResults.AddRange(hitsForTest);
		}
	}

	public class PointerEventData {
		public PointerEventData(EventSystem eventSystem) {
		}

		public Vector2 position { get; set; }
	}

	public struct RaycastResult {
		public GameObject gameObject { get; set; }
	}
}
