// Stand-in for UnityEngine.UI's scroll view and layout groups: plain data, no layout is computed.
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
	public class ScrollRect : UIBehaviour {
		public enum MovementType { Unrestricted, Elastic, Clamped }

		public MovementType movementType { get; set; } = MovementType.Elastic;
	}

	public abstract class LayoutGroup : UIBehaviour {
	}

	public class GridLayoutGroup : LayoutGroup {
		public Vector2 cellSize { get; set; } = new Vector2(100, 100);
		public Vector2 spacing { get; set; }
	}
}
