using System;

namespace drataVio.models {
/// <summary>
/// The model before (null on a first or forced change) and after a change.
/// </summary>
public sealed class ChangedArgs<T> : EventArgs {
        public ChangedArgs(T old, T now) {
                Old = old;
                Now = now;
        }

        public T Old { get; private set; }
        public T Now { get; private set; }
}
}
