/*
 * Change-notifying model of each building's current wares and maximum wares, keyed by string.
 */
using System.Collections.Generic;
using drataVio.core;

namespace drataVio.models {
public sealed class Wares : ChangeEventSource<Wares> {
        public class BuildingWares {
                public int wares;
                public int maxWares;
        }

        public Dictionary<string, BuildingWares> buildings;
}
}
