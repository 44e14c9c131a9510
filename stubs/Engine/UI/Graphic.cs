// Stand-in for UnityEngine.UI's graphics (Graphic, Image, Text): plain data MonoBehaviours, nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour {
		public Color color { get; set; } = Color.white;

		public RectTransform rectTransform {
			get { return transform as RectTransform; }
		}
	}

	public class Image : Graphic {
		float _fillAmount = 1;

		public Sprite sprite { get; set; }

		public float fillAmount {
			get { return _fillAmount; }
			set { _fillAmount = value < 0 ? 0 : value > 1 ? 1 : value; }
		}
	}

	public class Text : Graphic {
		string _text = string.Empty;

		// As in the engine, null is kept as the empty text.
		public string text {
			get { return _text; }
			set { _text = value ?? string.Empty; }
		}

		public TextAnchor alignment { get; set; }
		public int resizeTextMaxSize { get; set; } = 40;
	}
}
