using System;
using System.Collections.Generic;
using System.Linq;
using drataVio.core;
using drataVio.models.types;
using Newtonsoft.Json;

namespace drataVio.models {
/// <summary>
/// The player's town ("town"): buildings, running builds and unit batches, wares and defense.
/// </summary>
public sealed class Town : ChangeEventSource<Town> {
        public sealed class Building {
                public string type;
                /// <summary>
                /// 0 means not built yet.
                /// </summary>
                public int level;
                public int primaryEffect;

                public string GetName() {
                        return Models.i18n.Get(string.Format("building.{0}.name", type));
                }

                public Constants.Building GetCon() {
                        return Models.con.buildings[type];
                }

                /// <summary>
                /// The running upgrade of this building, or null.
                /// </summary>
                public NextEntry GetNext() {
                        return Models.town.next.Values.FirstOrDefault(e => e.clazz == "building" && e.type == type);
                }
        }

        /// <summary>
        /// Something under way: a building upgrade ("building") or a unit batch ("unitBattle",
        /// "unitDefense") of num units, completed of them done.
        /// </summary>
        public sealed class NextEntry {
                [JsonProperty("class")]
                public string clazz;
                public string type;
                public DateTime dtStart;
                public DateTime dtEnd;
                public int num;
                public int completed;

                /// <summary>
                /// Coins to finish now, from the time left.
                /// </summary>
                public int GetCompletionCoins() {
                        return BuyAndStart.GetCoinsForTime((dtEnd - App.ServerNow).TotalSeconds);
                }
        }

        public sealed class UnitTraining {
        }

        public int version;
        public Dictionary<string, Building> buildings;
        /// <summary>
        /// Keyed by nextID.
        /// </summary>
        public Dictionary<int, NextEntry> next;
        public Ware wares;
        public Ware maxWares;
        public Ware maxProduction;
        /// <summary>
        /// Unit type to defense position.
        /// </summary>
        public Dictionary<string, int> defensePositions;
        /// <summary>
        /// Ready units by type, without the running batches.
        /// </summary>
        public Dictionary<string, int> units;
        public int energy;
        public int energyNeeded;

        /// <summary>
        /// Share of the needed energy that is available, from 0 to 1.
        /// </summary>
        public float GetEnergyLevel() {
                return energyNeeded <= 0 ? 1f : Math.Min(1f, (float) energy / energyNeeded);
        }

        /// <summary>
        /// Ready units by type, including the units already completed in running batches.
        /// </summary>
        public Dictionary<string, int> GetUnits() {
                var result = new Dictionary<string, int>(units);
                foreach (NextEntry entry in next.Values) {
                        if (entry.clazz == "unitBattle" || entry.clazz == "unitDefense") {
                                int count;
                                result.TryGetValue(entry.type, out count);
                                result[entry.type] = count + entry.completed;
                        }
                }
                return result;
        }
}
}
