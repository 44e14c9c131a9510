/*
 * Lists group wars as summary entries through "getGroupWars", which sends no fields.
 */
using drataVio.models.profiles;
using System;
using System.Collections.Generic;

namespace drataVio.core.actions {
    public sealed class GetGroupWars : AbstractUpdate<GetGroupWars.Result> {

        public GetGroupWars() : base("getGroupWars") { }
        
		public class Result : DefaultResult {
            public List<GroupWarEntry> groupWars;
		}

        public class GroupWarEntry {
			
			public int warID;
			public GroupProfile opponent;
	        public DateTime dtStart;
	        public DateTime? dtEnd;
	        public int points;
	        public int opponentPoints;

	        public bool IsVictory() {
	            // Same rule as the detailed war info: the war must have ended with strictly more
	            // points, so a finished war at 5 to 5 is not a victory.
	            return dtEnd != null && points > opponentPoints;
	        }

	        public bool IsActive() {
	            return dtEnd == null;
	        }
        }
    }
}
