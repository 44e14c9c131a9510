// Stand-in for the engine's UnityEngine.Object (base of every engine object: name, null semantics of destroyed
// objects, Destroy, DontDestroyOnLoad, Instantiate, FindObjectOfType), ScriptableObject and the script attributes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		string _name;
		internal bool destroyed;

		public virtual string name { get { return _name; } set { _name = value; } }

		static bool Alive(Object o) { return (object)o != null && !o.destroyed; }

		/// <summary>As the engine: a destroyed object compares equal to null and converts to false.</summary>
		public static implicit operator bool(Object o) { return Alive(o); }

		public static bool operator ==(Object a, Object b)
		{
			if ((object)a == null) return !Alive(b);
			if ((object)b == null) return !Alive(a);
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public override bool Equals(object other)
		{
			if (other == null) return !Alive(this);
			return ReferenceEquals(this, other) || (other is Object && this == (Object)other);
		}

		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

		internal Object CloneAsset() { return (Object)MemberwiseClone(); }

		public int GetInstanceID() { return GetHashCode(); }

		public override string ToString() { return (destroyed ? "null" : name) + " (" + GetType().FullName + ")"; }

		/// <summary>Destroys the object at the end of the current frame (EngineLoop.Step).</summary>
		public static void Destroy(Object obj) { EngineLoop.QueueDestroy(obj, 0); }

		/// <summary>Destroys the object at the end of the first frame at least t seconds of game time later.</summary>
		public static void Destroy(Object obj, float t) { EngineLoop.QueueDestroy(obj, t); }

		public static void DestroyImmediate(Object obj) { EngineLoop.DestroyNow(obj); }

		/// <summary>Keeps the object's root GameObject when another scene is loaded.</summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
			if (go != null) go.transform.root.gameObject.dontDestroyOnLoad = true;
		}

		/// <summary>A copy of the object; for a GameObject or component the whole object tree is copied (see EngineLoop.Clone).</summary>
		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)EngineLoop.Clone(original, null, null);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)EngineLoop.Clone(original, position, rotation);
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			T copy = (T)EngineLoop.Clone(original, null, null);
			GameObject go = copy as GameObject ?? (copy is Component ? ((Component)(Object)copy).gameObject : null);
			if (go != null) go.transform.SetParent(parent, false);
			return copy;
		}

		/// <summary>Active objects only, as the engine.</summary>
		public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return EngineLoop.LiveObjects().Where(g => g.activeInHierarchy)
				.SelectMany(g => typeof(T) == typeof(GameObject) ? new Object[] { g } : g.components.Cast<Object>())
				.OfType<T>().ToArray();
		}
	}

	/// <summary>Base of data objects; made with CreateInstance or new.</summary>
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject, new() { return new T(); }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute
	{
		public readonly float min, max;
		public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) { m_Type1 = requiredComponent2; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) : this(requiredComponent, requiredComponent2) { m_Type2 = requiredComponent3; }
		internal IEnumerable<Type> Types() { return new[] { m_Type0, m_Type1, m_Type2 }.Where(t => t != null); }
	}
}
