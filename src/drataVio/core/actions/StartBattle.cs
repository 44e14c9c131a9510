/*
 * Starts a battle through "startBattle". Sector, units, positions, boosters and defender user ID
 * are packed into one JSON "params" field. The reply is read as battle info.
 */
using drataVio.models;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace drataVio.core.actions {
	public sealed class StartBattle : AbstractUpdate<GetBattleInfo.Result> {
        public StartBattle(int _sectorID, Dictionary<string, int> _units, Dictionary<string, int> _positions, List<string> _boosters, int _defenderUserID) : 
			base("startBattle") { 
            AddField ("params", 
				JsonConvert.SerializeObject(new{ sectorID = _sectorID, units = _units, positions = _positions, boosters = _boosters, defenderUserID = _defenderUserID}));
		}
    }
}
