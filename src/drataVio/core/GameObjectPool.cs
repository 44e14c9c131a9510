/*
 * Stack-based pool of prefab instances kept under one container. GetObject reattaches and
 * activates a released instance or creates a new one, and ReleaseObject detaches and hides an
 * instance until it is handed out again.
 */
using UnityEngine;
using System.Collections.Generic;

namespace drataVio.core {
	public sealed class GameObjectPool<T> : IObjectPool<T> where T : MonoBehaviour {
		
		private Stack<T> _objectStack;

		private GameObject _container;
		private GameObject _prefab;

		public GameObjectPool (GameObject container, T prefab, int initialBufferSize = 10) {
			_objectStack = new Stack<T>(initialBufferSize);
			_container = container;
			_prefab = prefab.gameObject;
		}
		
		public T GetObject () {
			if (_objectStack.Count > 0) {
				T go = _objectStack.Pop();
				go.transform.SetParent(this._container.transform);
				go.gameObject.SetActive(true);

				return go;
			}
			
			// New instances are not recorded anywhere until they are released.
			return _container.AddInstance<T>(_prefab);
		}
		
		public void ReleaseObject (T obj) {
			_objectStack.Push(obj);

			obj.transform.SetParent(null);
			obj.gameObject.SetActive(false);
		}
	
	}
}
