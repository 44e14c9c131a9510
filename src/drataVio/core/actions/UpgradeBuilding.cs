/*
 * Upgrades a building type through "upgradeBuilding" after checking it against the config model.
 */
using System;
using drataVio.models;

namespace drataVio.core.actions {
    public sealed class UpgradeBuilding : AbstractUpdate<DefaultResult> {
        public UpgradeBuilding(string type) :
			base("upgradeBuilding") { 
            // A type missing from the config model throws before any field is added.
            if (!Models.con.buildings.ContainsKey(type)) {
                throw new ArgumentException("type = " + type);
            }

            AddField("type", type);
        }
    }
}
