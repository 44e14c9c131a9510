// Stand-in for UnityEngine.Audio.AudioMixer: keeps the values set on its exposed parameters (nothing is mixed), so a
// test can read a channel's volume with GetFloat. The scene builder makes one with `new AudioMixer()`.
using System.Collections.Generic;

namespace UnityEngine.Audio {
	public class AudioMixer : Object {
		readonly Dictionary<string, float> _values = new Dictionary<string, float>();

		public bool SetFloat(string name, float value) {
			_values[name] = value;
			return true;
		}

		// False for a parameter that was never set.
		public bool GetFloat(string name, out float value) {
			return _values.TryGetValue(name, out value);
		}
	}
}
