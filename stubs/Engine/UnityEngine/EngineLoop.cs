// Stand-in for the engine's player loop (host API, not part of the engine's own API): it keeps every live
// GameObject, calls the script messages by reflection (private ones too), runs coroutines, Invoke, scene loads and
// Destroy at the end of the frame. The Player (stubs/Player) and tests drive it through EngineLoop.Step.
//
// Rules, as the engine:
// - A MonoBehaviour wakes when its object is first active in the hierarchy (at once in AddComponent, SetActive,
//   SetParent, scene build or copy): its serialized fields are filled (below), then Awake, then OnEnable if enabled.
//   OnEnable/OnDisable follow activity and Behaviour.enabled changes; Start runs at the next Step before the first
//   Update; deactivating an object stops its coroutines; OnDestroy runs for woken scripts when destroyed.
// - Exceptions thrown by messages, coroutines and queued actions are printed (as the engine logs them) and kept in
//   EngineLoop.exceptions; the loop goes on.
// - Scene data: what a scene file would have set. When a project component wakes, each serialized field (public or
//   [SerializeField], not [NonSerialized], not readonly) that is null is filled: a project component type -> the
//   live one of that type (an active one first), else a new child object carrying it; GameObject/Transform -> a new
//   child object (named after the field); an engine component -> a new child carrying it (Animator, NavMeshAgent,
//   Rigidbody, Camera: the object's own); an engine asset (Sprite, Texture2D, AudioMixer) -> a blank one;
//   string -> ""; arrays and lists -> empty; [Serializable] project classes and engine helper classes -> new.
//   A child made under a RectTransform gets a RectTransform.
// - Instantiate copies the object tree: every component field (public and private; not [NonSerialized] or
//   readonly) is copied; references to objects and components inside the copied tree point at the copy; arrays,
//   lists, [Serializable] project classes and engine helper classes (e.g. UnityEvent) are copied deeply; delegates
//   bound to objects inside the tree are rebound to the copy.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineLoop
	{
		static readonly List<GameObject> all = new List<GameObject>();
		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		static readonly ConcurrentQueue<Action> mainThread = new ConcurrentQueue<Action>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
		static string pendingScene;
		static AsyncOperation pendingSceneOp;
		static bool quit;
		static int frame;

		/// <summary>Exceptions thrown by scripts during messages, coroutines and queued actions (for tests).</summary>
		public static readonly List<Exception> exceptions = new List<Exception>();

		// ---------------------------------------------------------------- host API

		public static void RegisterScene(string name, Action build) { builders[name] = build; }

		public static void LoadScene(string name) { DoLoadScene(name); }

		public static bool quitRequested { get { return quit; } }

		public static void RunOnMainThread(Action action) { mainThread.Enqueue(action); }

		public static void Step(float dt)
		{
			frame++;
			Time.Advance(dt);

			int n = mainThread.Count;
			Action a;
			while (n-- > 0 && mainThread.TryDequeue(out a)) Guard(a);

			foreach (MonoBehaviour mb in Behaviours().ToList())
			{
				if (mb.destroyed || mb.started || !mb.awoken || !mb.enabledFlag || !mb.go.activeInHierarchy) continue;
				mb.started = true;
				CallMessage(mb, "Start");
			}

			// Step sends only Start and Update to scripts; FixedUpdate and LateUpdate, which Unity
			// also calls each frame, are not sent here.
			foreach (MonoBehaviour mb in Behaviours().ToList())
				if (!mb.destroyed && mb.started && mb.enabledFlag && mb.go.activeInHierarchy) CallMessage(mb, "Update");

			foreach (Component c in all.ToList().SelectMany(g => g.components.ToList()))
			{
				Behaviour b = c as Behaviour;
				if (!c.destroyed && (b == null || b.enabledFlag) && c.go.activeInHierarchy) Guard(c.EngineUpdate);
			}

			RunCoroutines();
			RunInvokes();

			if (pendingScene != null)
			{
				string scene = pendingScene;
				AsyncOperation op = pendingSceneOp;
				pendingScene = null;
				pendingSceneOp = null;
				DoLoadScene(scene);
				op.progress = 1;
				op.isDone = true;
			}

			foreach (var d in pendingDestroys.ToList())
			{
				if (d.Value > Time.time) continue;
				pendingDestroys.Remove(d);
				DestroyNow(d.Key);
			}

			Input.EndFrame();
		}

		// ---------------------------------------------------------------- registry

		internal static void Register(GameObject g) { all.Add(g); }

		internal static IEnumerable<GameObject> LiveObjects() { return all.Where(g => !g.destroyed).ToList(); }

		static IEnumerable<MonoBehaviour> Behaviours() { return all.ToList().SelectMany(g => g.components.OfType<MonoBehaviour>().ToList()); }

		internal static bool IsEngineType(Type t) { return t.Assembly == typeof(EngineLoop).Assembly; }

		static readonly Type[] notAddable = { typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform) };

		internal static bool IsAddableEngineComponent(Type t)
		{
			return IsEngineType(t) && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !notAddable.Contains(t);
		}

		// ---------------------------------------------------------------- messages

		static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();

		static MethodInfo FindMethod(Type type, string name, int argc, Type argType)
		{
			string key = type.FullName + "|" + name + "|" + argc + "|" + argType;
			MethodInfo found;
			if (methodCache.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == argc
						&& (argc == 0 || argType == null || m.GetParameters()[0].ParameterType.IsAssignableFrom(argType)));
				if (found != null) break;
			}
			methodCache[key] = found;
			return found;
		}

		static void Report(Exception e)
		{
			if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			exceptions.Add(e);
			Debug.LogException(e);
		}

		internal static void Guard(Action a)
		{
			try { a(); }
			catch (Exception e) { Report(e); }
		}

		static void Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			try { m.Invoke(mb, args); }
			catch (Exception e) { Report(e); }
		}

		/// <summary>Calls a message with no parameters if the script defines it.</summary>
		static void CallMessage(MonoBehaviour mb, string name)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, 0, null);
			if (m != null) Invoke(mb, m, new object[0]);
		}

		/// <summary>SendMessage: the method taking the value, or taking nothing.</summary>
		internal static bool SendTo(MonoBehaviour mb, string name, object value)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, 1, value == null ? null : value.GetType());
			if (m != null) { Invoke(mb, m, new[] { value }); return true; }
			m = FindMethod(mb.GetType(), name, 0, null);
			if (m != null) { Invoke(mb, m, new object[0]); return true; }
			return false;
		}

		// ---------------------------------------------------------------- lifecycle

		static void Wake(MonoBehaviour mb)
		{
			if (mb.destroyed || !mb.go.activeInHierarchy) return;
			if (!mb.awoken)
			{
				mb.awoken = true;
				if (!IsEngineType(mb.GetType())) FillSceneData(mb);
				CallMessage(mb, "Awake");
			}
			if (!mb.destroyed && mb.enabledFlag && !mb.enableCalled && mb.go.activeInHierarchy)
			{
				mb.enableCalled = true;
				CallMessage(mb, "OnEnable");
			}
		}

		static void Disable(MonoBehaviour mb)
		{
			if (!mb.enableCalled) return;
			mb.enableCalled = false;
			CallMessage(mb, "OnDisable");
		}

		internal static void ComponentAdded(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && c.go.activeInHierarchy) Wake(mb);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null || !mb.go.activeInHierarchy) return;
			if (mb.enabledFlag) Wake(mb);
			else Disable(mb);
		}

		/// <summary>The object turned active or inactive in the hierarchy: wake/enable or disable it and its active children.</summary>
		internal static void ActivityChanged(GameObject g, bool active)
		{
			if (g.destroyed) return;
			if (active)
			{
				if (!g.activeInHierarchy) return;
				foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
				{
					if (!g.activeInHierarchy) return;
					Wake(mb);
				}
			}
			else
			{
				foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
				{
					Disable(mb);
					StopCoroutines(mb, c => true);
				}
				Animator anim = g.GetComponentRaw(typeof(Animator)) as Animator;
				if (anim != null) anim.Rebind();
			}
			foreach (Transform child in g.transform.children.ToList())
				if (child.gameObject.activeSelfFlag && child.parentT == g.transform) ActivityChanged(child.gameObject, active);
		}

		internal static void QueueDestroy(Object obj, float delay)
		{
			if ((object)obj == null || obj.destroyed) return;
			pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		internal static void DestroyNow(Object obj)
		{
			if ((object)obj == null || obj.destroyed) return;
			GameObject g = obj as GameObject;
			if (g != null)
			{
				if (g.activeInHierarchy) ActivityChanged(g, false);
				DestroyTree(g);
				if (g.transform.parentT != null) g.transform.parentT.children.Remove(g.transform);
				g.transform.parentT = null;
				return;
			}
			Component c = obj as Component;
			if (c != null)
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null)
				{
					Disable(mb);
					if (mb.awoken) CallMessage(mb, "OnDestroy");
					Forget(mb);
				}
				c.destroyed = true;
				c.go.components.Remove(c);
				return;
			}
			obj.destroyed = true;
		}

		static void DestroyTree(GameObject g)
		{
			foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
				if (mb.awoken && !mb.destroyed) CallMessage(mb, "OnDestroy");
			foreach (Transform child in g.transform.children.ToList()) DestroyTree(child.gameObject);
			foreach (Component c in g.components)
			{
				c.destroyed = true;
				if (c is MonoBehaviour) Forget((MonoBehaviour)c);
			}
			g.destroyed = true;
			all.Remove(g);
		}

		static void Forget(MonoBehaviour mb)
		{
			StopCoroutines(mb, c => true);
			invokes.RemoveAll(i => i.owner == mb);
		}

		// ---------------------------------------------------------------- scenes

		internal static AsyncOperation LoadSceneAsync(string name)
		{
			if (pendingSceneOp != null) pendingSceneOp.isDone = true;
			pendingScene = name;
			pendingSceneOp = new AsyncOperation();
			return pendingSceneOp;
		}

		static void DoLoadScene(string name)
		{
			Action build;
			if (!builders.TryGetValue(name, out build))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded: no builder registered");
				return;
			}
			foreach (GameObject g in all.Where(x => x.transform.parentT == null && !x.dontDestroyOnLoad).ToList()) DestroyNow(g);
			Application.loadedLevelName = name;
			Guard(build);
		}

		internal static void RequestQuit()
		{
			if (quit) return;
			quit = true;
			foreach (MonoBehaviour mb in Behaviours().ToList())
				if (!mb.destroyed && mb.awoken && mb.go.activeInHierarchy) CallMessage(mb, "OnApplicationQuit");
		}

		// ---------------------------------------------------------------- coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (owner.destroyed || !owner.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(c);
			Resume(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (Coroutine c in coroutines.Where(c => c.owner == owner && which(c)).ToList())
			{
				c.done = true;
				coroutines.Remove(c);
			}
		}

		static void Resume(Coroutine c)
		{
			bool more;
			try { more = c.routine.MoveNext(); }
			catch (Exception e) { Report(e); more = false; }
			if (!more || c.done)
			{
				c.done = true;
				coroutines.Remove(c);
				return;
			}
			// null or 0 waits a frame, WaitForSeconds waits game time.
			WaitForSeconds wait = c.routine.Current as WaitForSeconds;
			// A yielded Coroutine or AsyncOperation is not awaited here: like null, it waits one
			// frame, whereas Unity resumes only once the nested coroutine or the operation has
			// finished.
			c.yieldFrame = frame;
			c.waitUntil = wait != null ? Time.time + wait.seconds : 0;
		}

		static void RunCoroutines()
		{
			foreach (Coroutine c in coroutines.ToList())
				if (!c.done && !c.owner.destroyed && c.owner.go.activeInHierarchy && c.yieldFrame < frame && Time.time >= c.waitUntil) Resume(c);
		}

		// ---------------------------------------------------------------- invokes

		class InvokeEntry
		{
			public MonoBehaviour owner;
			public string method;
			public float due, rate;
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
		{
			invokes.Add(new InvokeEntry { owner = owner, method = method, due = Time.time + time, rate = rate });
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry i in invokes.ToList())
			{
				if (i.due > Time.time || !invokes.Contains(i)) continue;
				if (i.rate > 0)
				{
					i.due += i.rate;
					if (i.due <= Time.time) i.due = Time.time + i.rate;
				}
				else invokes.Remove(i);
				if (!i.owner.destroyed) CallMessage(i.owner, i.method);
			}
		}

		// ---------------------------------------------------------------- scene data

		static readonly Type[] ownObjectTypes = { typeof(Animator), typeof(NavMeshAgent), typeof(Rigidbody), typeof(Camera) };

		static bool Serialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false) || f.Name.Contains("<")) return false;
			return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
		}

		static IEnumerable<FieldInfo> ProjectFields(Type type)
		{
			for (Type t = type; t != null && !IsEngineType(t); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					yield return f;
		}

		static void FillSceneData(MonoBehaviour mb)
		{
			foreach (FieldInfo f in ProjectFields(mb.GetType()).Where(Serialized).ToList())
			{
				if (mb.destroyed) return;
				if (f.GetValue(mb) != null) continue;
				object v = SceneValue(mb, f.FieldType, f.Name);
				if (v != null) f.SetValue(mb, v);
			}
		}

		static GameObject NewChild(MonoBehaviour owner, string name, bool rect)
		{
			GameObject child = new GameObject(name);
			if (rect || owner.transform is RectTransform) child.UseRectTransform();
			child.transform.SetParent(owner.transform, false);
			return child;
		}

		static object SceneValue(MonoBehaviour mb, Type ft, string name)
		{
			if (ft == typeof(string)) return "";
			if (ft.IsArray) return Array.CreateInstance(ft.GetElementType(), 0);
			if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(ft);
			if (ft == typeof(GameObject)) return NewChild(mb, name, false);
			if (typeof(Transform).IsAssignableFrom(ft)) return NewChild(mb, name, ft == typeof(RectTransform)).transform;
			if (typeof(Component).IsAssignableFrom(ft))
			{
				if (ft.IsAbstract) return null;
				if (IsEngineType(ft))
				{
					if (!IsAddableEngineComponent(ft)) return null;
					if (ownObjectTypes.Contains(ft)) return mb.go.GetComponent(ft);
					return NewChild(mb, name, false).AddComponent(ft);
				}
				Component live = LiveObjects().SelectMany(g => g.components).Where(c => !c.destroyed && c != mb && ft.IsInstanceOfType(c))
					.OrderBy(c => c.go.activeInHierarchy ? 0 : 1).FirstOrDefault();
				return live ?? NewChild(mb, ft.Name, false).AddComponent(ft);
			}
			if (typeof(Object).IsAssignableFrom(ft))
			{
				if (!IsEngineType(ft) || ft.IsAbstract || !HasEmptyConstructor(ft)) return null;
				Object asset = (Object)Activator.CreateInstance(ft, true);
				asset.name = name;
				return asset;
			}
			if (ft.IsClass && !ft.IsAbstract && !typeof(Delegate).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null
				&& (IsEngineType(ft) || IsProjectSerializable(ft)))
				return Activator.CreateInstance(ft);
			return null;
		}

		static bool HasEmptyConstructor(Type t)
		{
			return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
		}

		static bool IsProjectSerializable(Type t)
		{
			return t.IsDefined(typeof(SerializableAttribute), false) && !IsEngineType(t) && t.Assembly != typeof(object).Assembly && (t.Namespace == null || !t.Namespace.StartsWith("System"));
		}

		// ---------------------------------------------------------------- Instantiate

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if ((object)original == null || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? ((Component)original).go;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root = CopyTree(src, null, map);
			root.name = src.name + "(Clone)";
			root.transform.position = position ?? src.transform.position;
			root.transform.rotation = rotation ?? src.transform.rotation;
			root.transform.localScale = src.transform.localScale;
			foreach (var pair in map.ToList())
			{
				Component from = pair.Key as Component;
				if (from != null && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
			}
			if (root.activeInHierarchy) ActivityChanged(root, true);
			return (Object)map[original];
		}

		static GameObject CopyTree(GameObject src, GameObject parent, Dictionary<object, object> map)
		{
			GameObject g = new GameObject(src.name);
			g.activeSelfFlag = src.activeSelfFlag;
			g.tag = src.tag;
			g.layer = src.layer;
			if (src.transform is RectTransform) g.UseRectTransform();
			g.transform.CopyLocal(src.transform);
			if (parent != null) g.transform.AttachRaw(parent.transform);
			map[src] = g;
			map[src.transform] = g.transform;
			foreach (Component c in src.components.Where(c => !(c is Transform) && !c.destroyed).ToList())
			{
				Component copy = g.AddComponentRaw(c.GetType());
				map[c] = copy;
			}
			foreach (Transform child in src.transform.children.ToList()) CopyTree(child.go, g, map);
			return g;
		}

		static readonly Type[] baseTypes = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(RectTransform) };

		static void CopyFields(Component from, Component to, Dictionary<object, object> map)
		{
			if (from is Behaviour) ((Behaviour)to).enabledFlag = ((Behaviour)from).enabledFlag;
			for (Type t = from.GetType(); t != null && !baseTypes.Contains(t); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Private fields without SerializeField are copied too, unlike Unity, whose
					// Instantiate copies only serialized fields and leaves the others at their
					// initial values.
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					f.SetValue(to, CopyValue(f.GetValue(from), map));
				}
		}

		static object CopyValue(object v, Dictionary<object, object> map)
		{
			if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
			object m;
			if (map.TryGetValue(v, out m)) return m;
			if (v is Object) return v;
			Type t = v.GetType();
			if (t.IsValueType) return v;
			Delegate d = v as Delegate;
			if (d != null)
			{
				Delegate[] parts = d.GetInvocationList();
				if (!parts.Any(p => p.Target != null && map.ContainsKey(p.Target))) return d;
				return Delegate.Combine(parts.Select(p => p.Target != null && map.ContainsKey(p.Target)
					? Delegate.CreateDelegate(p.GetType(), map[p.Target], p.Method) : p).ToArray());
			}
			Array a = v as Array;
			if (a != null)
			{
				Array na = Array.CreateInstance(t.GetElementType(), a.Length);
				map[v] = na;
				for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList nl = (IList)Activator.CreateInstance(t);
				map[v] = nl;
				foreach (object e in (IList)v) nl.Add(CopyValue(e, map));
				return nl;
			}
			if (IsEngineType(t) || IsProjectSerializable(t))
			{
				object copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
				map[v] = copy;
				for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
					foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						f.SetValue(copy, CopyValue(f.GetValue(v), map));
				return copy;
			}
			return v;
		}
	}

	public class YieldInstruction { }

	/// <summary>Handle of a running coroutine.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal int yieldFrame;
		internal float waitUntil;
		internal bool done;
	}

	/// <summary>Waits the given seconds of game time.</summary>
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>A scene load: done at the next EngineLoop.Step.</summary>
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
	}
}
