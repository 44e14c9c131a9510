/*
 * Carries a battle target: sector id, opponent profile, unit counts and positions keyed by string,
 * and a skin name. Setters are private, so only the constructor fills it.
 */
using UnityEngine;

using drataVio.models.profiles;

using System.Collections.Generic;

namespace drataVio.battle
{
	public sealed class BattleTargetModel 
	{
		public int sectorID { get; private set; }
		public IProfile profile { get; private set; }
		public Dictionary<string, int> units { get; private set; }
		public Dictionary<string, int> positions { get; private set; }
		public string skin { get; private set; }

		public BattleTargetModel(int sectorID, 
		                         IProfile profile, 
		                         Dictionary<string, int> units, 
		                         Dictionary<string, int> positions, 
		                         string skin)
		{
			this.sectorID = sectorID;
			this.profile = profile;
			this.units = units;
			this.skin = skin;
			this.positions = positions;
		}
	}
}
