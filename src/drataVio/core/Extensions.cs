/*
 * Unity helper extensions for building and inspecting object hierarchies. The AddInstance
 * overloads instantiate a prefab, attach it under a parent and return the object or its script.
 * GetPath builds a slash-separated hierarchy path, and Children enumerates the direct children of
 * a GameObject through a small wrapper around the Transform enumerator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace drataVio.core
{
	public static class Extensions
	{
		public static IEnumerable<GameObject> Children(this GameObject go)
		{
			return new GOEnumerable(go);
		}

		public static GameObject AddInstance(this GameObject parent, GameObject prefab)
		{
			GameObject go = UnityEngine.Object.Instantiate(prefab);
			// UI objects (RectTransform) keep their local layout values, so worldPositionStays is
			// false; other objects keep their world pose.
			go.transform.SetParent(parent.transform, !(go.transform is RectTransform));
			return go;
		}

		public static T AddInstance<T>(this GameObject parent, GameObject prefab, bool? overrideWorldPositionStays = null)
			where T : MonoBehaviour
		{
			GameObject go = UnityEngine.Object.Instantiate(prefab);
			T script = go.GetComponent<T>();
			// Unity's overloaded bool check: a missing component is treated as absent, and the
			// call throws naming the prefab and the type.
			if (!script)
			{
				throw new ArgumentException(string.Format("prefab {0} doesn't have a script of type {1}", prefab.name, typeof(T)));
			}

			// An explicit override wins; otherwise the same UI-versus-world rule as the
			// non-generic overload applies.
			bool worldPositionStays = overrideWorldPositionStays.HasValue ? overrideWorldPositionStays.Value : !(go.transform is RectTransform);

			go.transform.SetParent(parent.transform, worldPositionStays);
			return script;
		}

		public static T AddInstance<T>(this Component parent, GameObject prefab) where T : MonoBehaviour
		{
			return AddInstance<T>(parent.gameObject, prefab);
		}

		public static T AddInstance<T>(this GameObject parent, T prefab, bool? overrideWorldPositionStays = null) where T : MonoBehaviour
		{
			T script = UnityEngine.Object.Instantiate(prefab);

			bool worldPositionStays = overrideWorldPositionStays.HasValue ? overrideWorldPositionStays.Value : !(script.transform is RectTransform);

			script.transform.SetParent(parent.transform, worldPositionStays);
			return script;
		}

		public static T AddInstance<T>(this Component parent, T prefab) where T : MonoBehaviour
		{
			return AddInstance(parent.gameObject, prefab);
		}

		public static void SetActive(this Component comp, bool active)
		{
			comp.gameObject.SetActive(active);
		}

		public static string GetPath(this GameObject go)
		{
			List<string> names = new List<string>();
			// Walks from the object up to the root, so names are collected leaf first and then
			// appended in reverse, e.g. "/Canvas/Panel/Button".
			for (Transform t = go.transform; t; t = t.transform.parent)
			{
				names.Add(t.name);
			}
			StringBuilder sb = new StringBuilder();
			for (int i = names.Count - 1; i >= 0; --i)
			{
				sb.Append('/').Append(names[i] ?? String.Empty);
			}
			return sb.ToString();
		}

		public static string GetPath(this Component comp)
		{
			return GetPath(comp.gameObject);
		}

		public static Vector3 GetIntersection(this Plane plane, Ray ray)
		{
			float distance;
			plane.Raycast(ray, out distance);
			return ray.GetPoint(distance);
		}

		#region enumerable helper
		/// <summary>
		/// Adapts Transform's non-generic enumerator, which yields only direct children, to
		/// IEnumerator&lt;GameObject&gt; by mapping each Transform to its GameObject.
		/// </summary>
		private class GOEnumerator : IEnumerator<GameObject>
		{
			private readonly IEnumerator _enumerator;

			public GOEnumerator(GameObject go)
			{
				_enumerator = go.transform.GetEnumerator();
			}

			object IEnumerator.Current
			{
				get { return (_enumerator.Current as Transform).gameObject; }
			}

			public bool MoveNext()
			{
				return _enumerator.MoveNext();
			}

			public void Reset()
			{
				_enumerator.Reset();
			}

			public void Dispose()
			{
				// doesn't really do anything...
			}

			public GameObject Current
			{
				get { return (_enumerator.Current as Transform).gameObject; }
			}
		}

		private class GOEnumerable : IEnumerable<GameObject>
		{
			private readonly GameObject _go;

			public GOEnumerable(GameObject go)
			{
				_go = go;
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return new GOEnumerator(_go);
			}

			public IEnumerator<GameObject> GetEnumerator()
			{
				return new GOEnumerator(_go);
			}
		}
		#endregion
	}
}
