// Stand-in for UnityEngine.UI's controls (Selectable, Button, Toggle, Slider, InputField, Dropdown): plain data
// MonoBehaviours. A run presses a button with `button.onClick.Invoke()`; setting a value through its property fires
// the control's value-changed event as the engine does.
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
		public class ToggleEvent : UnityEvent<bool> {
		}

		bool _isOn;

		public ToggleEvent onValueChanged = new ToggleEvent();

		public bool isOn {
			get { return _isOn; }
			set {
				if (_isOn == value) return;
				_isOn = value;
				onValueChanged.Invoke(_isOn);
			}
		}
	}

	public class Slider : Selectable {
		public class SliderEvent : UnityEvent<float> {
		}

		float _minValue;
		float _maxValue = 1;
		float _value;

		public SliderEvent onValueChanged = new SliderEvent();

		public float minValue {
			get { return _minValue; }
			set { _minValue = value; Set(_value); }
		}

		public float maxValue {
			get { return _maxValue; }
			set { _maxValue = value; Set(_value); }
		}

		// Kept within minValue..maxValue; a change fires onValueChanged.
		public float value {
			get { return _value; }
			set { Set(value); }
		}

		void Set(float input) {
			float newValue = input < _minValue ? _minValue : input > _maxValue ? _maxValue : input;
			if (_value == newValue) return;
			_value = newValue;
			onValueChanged.Invoke(_value);
		}
	}

	public class InputField : Selectable {
		public enum InputType { Standard, AutoCorrect, Password }

		public class OnChangeEvent : UnityEvent<string> {
		}

		public class SubmitEvent : UnityEvent<string> {
		}

		string _text = string.Empty;

		public OnChangeEvent onValueChanged = new OnChangeEvent();
		public SubmitEvent onEndEdit = new SubmitEvent();

		public InputType inputType { get; set; }
		public TouchScreenKeyboardType keyboardType { get; set; }
		public bool shouldHideMobileInput { get; set; }
		public bool isFocused { get; private set; }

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

		public void ActivateInputField() {
			isFocused = true;
		}

		// Ending the edit fires onEndEdit with the text.
		public void DeactivateInputField() {
			if (!isFocused) return;
			isFocused = false;
			onEndEdit.Invoke(_text);
		}
	}

	public class Dropdown : Selectable {
		public class OptionData {
			public OptionData() {
			}

			public OptionData(string text) {
				this.text = text;
			}

			public string text { get; set; }
		}

		public class DropdownEvent : UnityEvent<int> {
		}

		Text _captionText;
		int _value;

		public List<OptionData> options { get; set; } = new List<OptionData>();
		public DropdownEvent onValueChanged = new DropdownEvent();

		// The label showing the chosen option; made as a child when the scene builder set none.
		public Text captionText {
			get {
				if (_captionText == null) {
					GameObject label = new GameObject("Label");
					label.transform.SetParent(transform, false);
					_captionText = label.AddComponent<Text>();
				}
				return _captionText;
			}
			set { _captionText = value; }
		}

		// Without options the value stays; else it is kept to an option's index, shown in the caption, and a
		// change fires onValueChanged.
		public int value {
			get { return _value; }
			set {
				if (value == _value || options.Count == 0) return;
				_value = value < 0 ? 0 : value >= options.Count ? options.Count - 1 : value;
				RefreshShownValue();
				onValueChanged.Invoke(_value);
			}
		}

		public void AddOptions(List<string> options) {
			foreach (string option in options) this.options.Add(new OptionData(option));
			RefreshShownValue();
		}

		public void ClearOptions() {
			options.Clear();
			_value = 0;
			RefreshShownValue();
		}

		public void RefreshShownValue() {
			captionText.text = options.Count > 0 ? options[_value < options.Count ? _value : options.Count - 1].text : string.Empty;
		}

		// The option list is never drawn open, so there is nothing to close.
		public void Hide() {
		}
	}
}
