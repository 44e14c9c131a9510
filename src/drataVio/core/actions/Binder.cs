/*
 * Resolves serialized type names through a fixed name-to-type dictionary and ignores the assembly
 * name.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace drataVio.core.actions {
    public class Binder : SerializationBinder {
        private readonly Dictionary<string, Type> _mappings;


        public Binder() : this(new Dictionary<string, Type>()) {
        }

        public Binder(Dictionary<string, Type> mappings) {
            _mappings = mappings;
        }

        /// <summary>
        /// An unmapped name makes the dictionary indexer throw KeyNotFoundException.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName) {
            return _mappings[typeName];
        }
    }
}
