/*
 * Reuses MonoBehaviour instances made from one prefab across repeated passes. Mark opens a pass
 * and rewinds the counter, each GetObject hands out the next pooled instance under the given
 * container or creates one, and Trim detaches and deactivates the instances the previous pass used
 * but this one didn't. Mark and Trim must alternate, starting with Mark; either out of order
 * throws.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace drataVio.core {

	public sealed class GOPool<T> where T : MonoBehaviour {

		private readonly T _prefab;
		private readonly List<T> _objects;

		private int _numInUse;
		private int _prevNumInUse;

		public GOPool (T prefab) {
			_prefab = prefab;
			_objects = new List<T>();
			_numInUse = 0;
			// -1 means no pass is open, so Mark is allowed and Trim is not.
			_prevNumInUse = -1;
		}

		public T GetObject (GameObject container) {
			T go;
			// Indices below _numInUse are already handed out in this pass, so index _numInUse is
			// the next reusable instance.
			if (_numInUse < _objects.Count) {
				go = _objects[_numInUse];
				go.transform.SetParent(container.transform);
				go.SetActive(true);
			}
			else if (_numInUse > _objects.Count) {
				throw new InvalidOperationException("numInUse = " + _numInUse + ", _objects.Count = " + _objects.Count);
			}
			else {
				// The list is used up, so a new instance is created under the container and kept
				// for later passes.
				go = container.AddInstance<T>(_prefab);
				_objects.Add(go);
			}

			_numInUse++;
			return go;
		}

		public void Mark () {
			if (_prevNumInUse != -1) {
				throw new InvalidOperationException("Mark() w/o Trim()");
			}

			_prevNumInUse = _numInUse;
			_numInUse = 0;
		}

		public void Trim () {
			if (_prevNumInUse == -1) {
				throw new InvalidOperationException("Trim() w/o Mark()");
			}

			// Example: the last pass used 5 and this one 3, so indices 3 and 4 are hidden; they
			// stay in the list for reuse.
			for (int i = _numInUse; i < _prevNumInUse; i++) {
				_objects[i].transform.SetParent(null);
				_objects[i].SetActive(false);
			}

			_prevNumInUse = -1;
		}
	}

}
