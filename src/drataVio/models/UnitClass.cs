using System.Collections.Generic;
using System.Linq;

namespace drataVio.models {
/// <summary>
/// The two unit classes, battle and defense.
/// </summary>
public sealed class UnitClass {
        public static readonly UnitClass BATTLE = new UnitClass();
        public static readonly UnitClass DEFENSE = new UnitClass();

        private UnitClass() {
        }

        /// <summary>
        /// Ready units of the types of this class.
        /// </summary>
        public int GetUnitCount() {
                List<Constants.Unit> types = this == BATTLE ? Models.con.battleUnits : Models.con.defenseUnits;
                Dictionary<string, int> units = Models.town.GetUnits();
                return types.Sum(u => units.ContainsKey(u.type) ? units[u.type] : 0);
        }
}
}
