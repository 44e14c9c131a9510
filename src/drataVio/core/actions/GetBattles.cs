/*
 * Fetches the battle list, telling the server whether unread battles exist.
 */
using System;
using System.Collections.Generic;
using drataVio.models;
using drataVio.models.profiles;
using Newtonsoft.Json;

namespace drataVio.core.actions {
    public class GetBattles : AbstractUpdate<GetBattles.Result> {
        public GetBattles() : base("getBattles") {
            // The count becomes a 0/1 flag: for example, 3 unread sends 1, and 0 sends 0.
            // Models.user must be loaded.
            AddField("hasUnreadBattles", Models.user.numUnreadBattles > 0 ? 1 : 0);
        }

        public sealed class Result : DefaultResult {
            public List<BattleEntry> battles;
        }

        /// <summary>
        /// One list row: battle ID, end time, role, result text, group war flag and opponent
        /// profile.
        /// </summary>
        public sealed class BattleEntry {
            public int battleID;
            public DateTime dtEnd;
            public string role;
            public string result;
            public bool isGroupWar;
            public IProfile opponent;
        }
    }
}
