// Stand-in for the engine's UnityEngine.Object (base of every engine object: name, null semantics of destroyed
// objects, Destroy, DontDestroyOnLoad, Instantiate, FindObjectOfType), ScriptableObject and the script attributes.
using System;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;

		public virtual string name { get; set; }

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

		/// <summary>A copy of a GameObject's or component's whole object tree (see EngineLoop.Clone).</summary>
		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)EngineLoop.Clone(original, null, null);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)EngineLoop.Clone(original, position, rotation);
		}

		/// <summary>An active component of type T, as the engine.</summary>
		public static T FindObjectOfType<T>() where T : Component
		{
			return EngineLoop.LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().FirstOrDefault();
		}
	}

	public class ScriptableObject : Object { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute
	{
		public RangeAttribute(float min, float max) { }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class RequireComponent : Attribute
	{
		internal readonly Type type;
		public RequireComponent(Type requiredComponent) { type = requiredComponent; }
	}
}
