// Stand-in for UnityEngine.UI's controls (Selectable, Button, Toggle, Slider, InputField, Dropdown): plain data
// MonoBehaviours. A run presses a button with `button.onClick.Invoke()`; setting an input field's text or a
// dropdown's value through its property fires the control's onValueChanged as the engine does.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
	public class Selectable : UIBehaviour {
		public bool interactable { get; set; } = true;
	}

	public class Button : Selectable {
		public class ButtonClickedEvent : UnityEvent {
		}

		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
	}

	public class Toggle : Selectable {
		public bool isOn { get; set; }
	}

	public class Slider : Selectable {
		float _minValue;
		float _maxValue = 1;
		float _value;

		public float minValue {
			get { return _minValue; }
			set { _minValue = value; Set(_value); }
		}

		public float maxValue {
			get { return _maxValue; }
			set { _maxValue = value; Set(_value); }
		}

		// Kept within minValue..maxValue.
		public float value {
			get { return _value; }
			set { Set(value); }
		}

		void Set(float input) {
			_value = input < _minValue ? _minValue : input > _maxValue ? _maxValue : input;
		}
	}

	public class InputField : Selectable {
		public enum InputType { Standard, AutoCorrect }

		string _text = string.Empty;

		public UnityEvent<string> onValueChanged = new UnityEvent<string>();

		public InputType inputType { get; set; }
		public TouchScreenKeyboardType keyboardType { get; set; }
		public bool shouldHideMobileInput { get; set; }

		// There is no on-screen keyboard to focus.
		public bool isFocused {
			get { return false; }
		}

		// A change fires onValueChanged.
		public string text {
			get { return _text; }
			set {
				value = value ?? string.Empty;
				if (_text == value) return;
				_text = value;
				onValueChanged.Invoke(_text);
			}
		}
	}

	public class Dropdown : Selectable {
		public class OptionData {
			public OptionData(string text) {
				this.text = text;
			}

			public string text { get; set; }
		}

		Text _captionText;
		int _value;

		public List<OptionData> options { get; set; } = new List<OptionData>();
		public UnityEvent<int> onValueChanged = new UnityEvent<int>();

		// The label showing the chosen option; made as a child on first use.
		public Text captionText {
			get {
				if (_captionText == null) {
					GameObject label = new GameObject("Label");
					label.transform.SetParent(transform, false);
					_captionText = label.AddComponent<Text>();
				}
				return _captionText;
			}
		}

		// Without options the value stays; else it is kept to an option's index, and a change fires onValueChanged.
		public int value {
			get { return _value; }
			set {
				if (value == _value || options.Count == 0) return;
				_value = value < 0 ? 0 : value >= options.Count ? options.Count - 1 : value;
				onValueChanged.Invoke(_value);
			}
		}

		// The option list is never drawn open, so there is nothing to close.
		public void Hide() {
		}
	}
}
