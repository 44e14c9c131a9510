// Stand-in for UnityEngine.Events: the UnityAction delegates and UnityEvent. Listeners are added in code (the scene
// builders add the ones a scene file would hold); Invoke runs them in the order they were added.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events {
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	public abstract class UnityEventBase {
		readonly List<Delegate> _calls = new List<Delegate>();

		protected void AddCall(Delegate call) {
			if (call != null) _calls.Add(call);
		}

		protected void RemoveCall(Delegate call) {
			_calls.RemoveAll(c => c.Equals(call));
		}

		// A copy, so a listener may add or remove listeners while the event runs.
		protected List<Delegate> Calls() {
			return new List<Delegate>(_calls);
		}

		public void RemoveAllListeners() {
			_calls.Clear();
		}
	}

	public class UnityEvent : UnityEventBase {
		public void AddListener(UnityAction call) { AddCall(call); }
		public void RemoveListener(UnityAction call) { RemoveCall(call); }

		public void Invoke() {
			foreach (Delegate call in Calls()) ((UnityAction) call)();
		}
	}

	public class UnityEvent<T0> : UnityEventBase {
		public void AddListener(UnityAction<T0> call) { AddCall(call); }

		public void Invoke(T0 arg0) {
			foreach (Delegate call in Calls()) ((UnityAction<T0>) call)(arg0);
		}
	}

	public class UnityEvent<T0, T1> : UnityEventBase {
		public void AddListener(UnityAction<T0, T1> call) { AddCall(call); }

		public void Invoke(T0 arg0, T1 arg1) {
			foreach (Delegate call in Calls()) ((UnityAction<T0, T1>) call)(arg0, arg1);
		}
	}
}
