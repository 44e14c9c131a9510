// Stand-in for the engine's GameObject: components, hierarchy (through its Transform), active state, tag and layer,
// AddComponent (honours [RequireComponent]), GetComponent (an engine component the object lacks is added, as the
// engine's scene data would have carried it; a project component the object lacks gives null). Lifecycle messages
// are run by EngineLoop.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfFlag = true;
		internal bool dontDestroyOnLoad;

		public GameObject(string name)
		{
			this.name = name;
			AddComponentRaw(typeof(Transform));
			EngineLoop.Register(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }

		public string tag { get; set; } = "Untagged";

		public int layer { get; set; }

		public bool activeSelf { get { return activeSelfFlag; } }

		public bool activeInHierarchy
		{
			get
			{
				if (destroyed) return false;
				for (Transform t = transform; t != null; t = t.parentT)
					if (!t.gameObject.activeSelfFlag) return false;
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (destroyed || activeSelfFlag == value) return;
			bool was = activeInHierarchy;
			activeSelfFlag = value;
			bool now = activeInHierarchy;
			if (was != now) EngineLoop.ActivityChanged(this, now);
		}

		public bool CompareTag(string tag) { return this.tag == tag; }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			if (destroyed) return null;
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponentRaw(rc.type) == null) AddComponent(rc.type);
			if (typeof(Transform).IsAssignableFrom(type))
			{
				if (type == typeof(RectTransform)) UseRectTransform();
				return transform;
			}
			// UI widgets (UnityEngine.UI, and the global-namespace InfiniteScroll) live on RectTransforms.
			if (EngineLoop.IsEngineType(type) && (type.Namespace == "UnityEngine.UI" || (type.Namespace == null && typeof(MonoBehaviour).IsAssignableFrom(type))))
				UseRectTransform();
			Component c = AddComponentRaw(type);
			EngineLoop.ComponentAdded(c);
			return c;
		}

		/// <summary>Adds without messages (object creation, copies).</summary>
		internal Component AddComponentRaw(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			components.Add(c);
			return c;
		}

		/// <summary>A UI object's transform is a RectTransform: the plain Transform is replaced in place.</summary>
		internal void UseRectTransform()
		{
			Transform old = transform;
			if (old is RectTransform) return;
			RectTransform rt = new RectTransform();
			rt.go = this;
			rt.TakeOver(old);
			components[0] = rt;
			old.destroyed = true;
		}

		internal Component GetComponentRaw(Type type)
		{
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			Component c = GetComponentRaw(type);
			if (c == null && !destroyed && EngineLoop.IsAddableEngineComponent(type)) c = AddComponent(type);
			return c;
		}

		public T[] GetComponents<T>() { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }

		public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }

		/// <summary>The object itself and its descendants (inactive ones only when asked, as the engine).</summary>
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> found = new List<T>();
			Collect(this, includeInactive, found);
			return found.ToArray();
		}

		static void Collect<T>(GameObject g, bool includeInactive, List<T> found)
		{
			found.AddRange(g.components.Where(c => !c.destroyed).OfType<T>());
			foreach (Transform child in g.transform.children.ToArray())
				if (includeInactive || child.gameObject.activeSelfFlag) Collect(child.gameObject, includeInactive, found);
		}

	}
}
