/*
 * Stack-based pool of plain objects: GetObject pops a released instance or constructs a new one,
 * and ReleaseObject pushes one back without resetting its state.
 */
using System;
using System.Collections.Generic;

namespace drataVio.core {
	
	public sealed class ObjectPool<T> : IObjectPool<T> where T : class, new() {
		
		private Stack<T> _objectStack;
		
		public ObjectPool (int initialBufferSize = 10) {
			_objectStack = new Stack<T>(initialBufferSize);
		}
		
		public T GetObject () {
			return _objectStack.Count > 0 ? _objectStack.Pop() : Activator.CreateInstance<T>();
		}
		
		public void ReleaseObject (T obj) {
			_objectStack.Push(obj);
		}
		
	}
}
