namespace drataVio.core {
	
	/// <summary>
	/// A pool hands out objects and takes them back for reuse.
	/// </summary>
	public interface IObjectPool<T> {
		
		T GetObject ();
		
		void ReleaseObject (T obj);
		
	}
}
