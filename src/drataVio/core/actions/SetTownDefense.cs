/*
 * Saves the town's defense through "setTownDefense": units, positions and boosters packed as one
 * JSON "params" field. The reply is read as battle info.
 */
using drataVio.models;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace drataVio.core.actions {
    public class SetTownDefense : AbstractUpdate<GetBattleInfo.Result> {
        public SetTownDefense(Dictionary<string, int> _units, Dictionary<string, int> _positions, List<string> _boosters) : 
            base("setTownDefense") { 
            AddField ("params",
                JsonConvert.SerializeObject(new { units = _units, positions = _positions, boosters = _boosters }));
        }
    }
}
