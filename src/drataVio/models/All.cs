using System;

namespace drataVio.models {
/// <summary>
/// Data shared by all players ("all"); Town and Group are re-fired when it changes.
/// </summary>
public sealed class All {
        public int version;
        /// <summary>
        /// Start of the next group war; null while none is planned.
        /// </summary>
        public DateTime? nextGroupWar;
}
}
