using System;

namespace drataVio.models {
/// <summary>
/// Holds the current model of type T and raises Changed for it. SetData only stores; the caller
/// fires afterwards, so one reply can store all its models before any handler runs.
/// </summary>
public class ChangeEventSource<T> where T : class {
        private static T _current;
        private static EventHandler<ChangedArgs<T>> _changed;

        /// <summary>
        /// A handler added while a model is set is called at once with it (Old null), so late
        /// subscribers start from the current data.
        /// </summary>
        public static event EventHandler<ChangedArgs<T>> Changed {
                add {
                        _changed += value;
                        if (_current != null) value(null, new ChangedArgs<T>(null, _current));
                }
                remove {
                        _changed -= value;
                }
        }

        internal static T current {
                get { return _current; }
        }

        /// <summary>
        /// Stores data as the current model and returns the previous one; fires nothing.
        /// </summary>
        public static T SetData(T data) {
                T old = _current;
                _current = data;
                return old;
        }

        /// <summary>
        /// Fires Changed when now is set and differs from old; a null old forces the event.
        /// </summary>
        public static void MaybeFireChanged(T old, T now, object sender = null) {
                if (now == null || ReferenceEquals(old, now) || _changed == null) return;
                _changed(sender, new ChangedArgs<T>(old, now));
        }
}
}
