using System;
using System.Collections.Generic;

namespace drataVio.models {
/// <summary>
/// The player's map ("map"): running battles by sector and transports by ware type.
/// </summary>
public sealed class Map : ChangeEventSource<Map> {
        public sealed class ActiveBattle {
                public int battleID;
                public DateTime dtEnd;
        }

        public sealed class Transport {
                public string wareType;
                /// <summary>
                /// Arrival; null while no transport is under way.
                /// </summary>
                public DateTime? dtEnd;
                public bool hasUnreadTransports;

                /// <summary>
                /// True once the transport has arrived and waits to be unloaded.
                /// </summary>
                public bool IsUnloading() {
                        return dtEnd.HasValue && dtEnd.Value <= App.ServerNow;
                }
        }

        public int version;
        public Dictionary<int, ActiveBattle> activeBattles;
        public Dictionary<string, Transport> transports;
}
}
