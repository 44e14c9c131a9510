// Stand-in for UnityEngine.EventSystems: the event system of the UI. There is no pointer input and no renderer, so
// nothing is selected and RaycastAll finds no UI under the pointer.
using System.Collections.Generic;

namespace UnityEngine.EventSystems {
	public abstract class UIBehaviour : MonoBehaviour {
	}

	public class EventSystem : UIBehaviour {
		static EventSystem s_Current;

		// Every UI scene has one; it is made on first use.
		public static EventSystem current {
			get {
				if (s_Current == null) s_Current = new GameObject("EventSystem").AddComponent<EventSystem>();
				return s_Current;
			}
		}

		public GameObject currentSelectedGameObject {
			get { return null; }
		}

		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) {
			raycastResults.Clear();
		}
	}

	public class PointerEventData {
		public PointerEventData(EventSystem eventSystem) {
		}

		public Vector2 position { get; set; }
	}

	public struct RaycastResult {
	}
}
