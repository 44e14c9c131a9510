using System.Collections.Generic;
using System.Linq;

namespace drataVio.models {
/// <summary>
/// The two unit classes; ToString gives the server's name, as in Town.NextEntry.clazz.
/// </summary>
public sealed class UnitClass {
        public static readonly UnitClass BATTLE = new UnitClass("unitBattle");
        public static readonly UnitClass DEFENSE = new UnitClass("unitDefense");

        private readonly string _name;

        private UnitClass(string name) {
                _name = name;
        }

        /// <summary>
        /// Ready units of the types of this class.
        /// </summary>
        public int GetUnitCount() {
                List<Constants.Unit> types = this == BATTLE ? Models.con.battleUnits : Models.con.defenseUnits;
                Dictionary<string, int> units = Models.town.GetUnits();
                return types.Sum(u => units.ContainsKey(u.type) ? units[u.type] : 0);
        }

        public override string ToString() {
                return _name;
        }
}
}
