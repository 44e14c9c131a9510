/*
 * Sends the field-less "getDuelOpponent" action and reads the reply as a Duel. The Duel holds the
 * opponent profile, unit counts, positions, wares and skin. The Duel's battle checks read the
 * shared map model under one fixed sector key.
 */
using UnityEngine;
using System.Collections.Generic;
using drataVio.models;
using drataVio.models.types;
using drataVio.models.profiles;

namespace drataVio.core.actions {
	public class GetDuelOpponent : AbstractUpdate<GetDuelOpponent.Result> {
		
		/// <summary>
		/// Both Duel helpers look up the shared activeBattles map under this key, so changing it
		/// changes which battle they report.
		/// </summary>
		private const int SECTOR_ID = 500;

		public GetDuelOpponent() : 
			base("getDuelOpponent") { 
		}

        public sealed class Duel {
         
			public IUserProfileable opponent;
			public Dictionary<string, int> units;
			public Dictionary<string, int> positions;
			public Ware wares;
			public string skin;

			public bool IsBattleActive() {
                return Models.map.activeBattles.ContainsKey(SECTOR_ID);
            }

            public Map.ActiveBattle GetActiveBattle() {
				// Returns null instead of indexing a missing key when no battle is stored.
				return IsBattleActive() ? Models.map.activeBattles[SECTOR_ID] : null;
            }
		}

        public sealed class Result : DefaultResult {

            public Duel duel;
        }
    }
}
