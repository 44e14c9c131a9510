using System;
using System.Globalization;
using drataVio.models;

namespace drataVio.Tests.Rules {
	/// <summary>
	/// Stores a model as current for the scope of a using block and puts the previous one back on Dispose.
	/// </summary>
	sealed class ModelScope<T> : IDisposable where T : class {
		readonly T _previous;

		public ModelScope(T model) { _previous = ChangeEventSource<T>.SetData(model); }

		public void Dispose() { ChangeEventSource<T>.SetData(_previous); }
	}

	/// <summary>
	/// Runs with the invariant culture (fixed number and time formats) and restores the previous one.
	/// </summary>
	sealed class InvariantCultureScope : IDisposable {
		readonly CultureInfo _previous = CultureInfo.CurrentCulture;

		public InvariantCultureScope() { CultureInfo.CurrentCulture = CultureInfo.InvariantCulture; }

		public void Dispose() { CultureInfo.CurrentCulture = _previous; }
	}
}
