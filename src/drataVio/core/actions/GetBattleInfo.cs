/*
 * Requests one battle by ID and defines the nested result types for its details.
 */
using System;
using System.Collections.Generic;
using drataVio.models;
using drataVio.models.profiles;
using drataVio.models.types;

namespace drataVio.core.actions {
    public sealed class GetBattleInfo : AbstractUpdate<GetBattleInfo.Result> {
        public GetBattleInfo(int battleID) : base("getBattleInfo") {
            AddField("battleID", battleID);
        }

        /// <summary>
        /// Holds both sides' profiles, the winner, the sector, start and end times, and the battle
        /// body.
        /// </summary>
        public sealed class Result : DefaultResult {
            public int battleID;
            public int sectorID;
            public string winner;
            public IProfile attacker;
            public IProfile defender;
            public Battle battle;
            public DateTime dtStart;
            public DateTime dtEnd;
        }

        /// <summary>
        /// Per-battle figures: the two teams, medEvac, loot as a Ware, rank points and the list of
        /// turns.
        /// </summary>
        public sealed class Battle {
            public BattleTeam attacker;
            public BattleTeam defender;
            public int medEvac;
            public Ware loot;
            public int rankPoints;
            public List<TurnStruct> turns;
        }

        /// <summary>
        /// Each turn holds two lists of integer arrays, named a and d.
        /// </summary>
        public struct TurnStruct {
            public List<int[]> a;
            public List<int[]> d;
        }

        /// <summary>
        /// One side's unit counts keyed by name at start and end, plus its boosters, positions and
        /// skin.
        /// </summary>
        public sealed class BattleTeam {
            public Dictionary<string, int> startUnits;
            public Dictionary<string, int> endUnits;
            public List<string> boosters;
            public Dictionary<string, int> positions;
            public string skin;
        }
    }
}
