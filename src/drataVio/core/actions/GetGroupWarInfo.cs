/*
 * Fetches one group war by ID through "getGroupWarInfo". GroupWarInfo derives the war's state and
 * standout players from the reply. A war with no end time counts as running. The three standout
 * helpers each merge both sides' member lists and take the top entry by points, kills or ops.
 */
using drataVio.models.profiles;
using System;
using System.Collections.Generic;
using System.Linq;

namespace drataVio.core.actions {

	public class GetGroupWarInfo : AbstractUpdate<GetGroupWarInfo.Result> {
		public GetGroupWarInfo(int warID) : 
            base("getGroupWarInfo") {
			AddField("warID", warID);
        }
        
		public class Result : DefaultResult {
            public GroupWarInfo warInfo;
		}

		public class GroupWarInfo {

			public int warID;
	        public DateTime dtStart;
	        public DateTime? dtEnd;
	        public GroupProfile opponent;

	        public int hofPoints;
	        public int opponentHofPoints;
	        public int points;
	        public int opponentPoints;
	        public List<GroupWarMemberStats> members;
	        public List<GroupWarMemberStats> opponentMembers;

			public List<GroupWarMemberStats> allMembers { 
				get {
					// Builds a new list on every read, with own members first and then opponents.
					// If either list is null, Concat throws.
					return members.Concat (opponentMembers).ToList ();
				}
				private set{ }
			} 

	        public bool IsVictory() {
	            // Needs an ended war and strictly more points: an ended war at 12 to 12 is not a
	            // victory.
	            return !IsActive() && points > opponentPoints;
	        }

	        public bool IsActive() {
	            return dtEnd == null;
	        }

			public GroupWarMemberStats GetMVP() {
				// OrderByDescending keeps input order on ties, so at 10 to 10 the own-side member
				// comes first. If both lists are empty, First throws InvalidOperationException.
				return allMembers.OrderByDescending (x => x.points).ToList ().First ();
			}

			public GroupWarMemberStats GetMostDangerous() {
				return allMembers.OrderByDescending (x => x.killed).ToList ().First ();
			}

			public GroupWarMemberStats GetMostActive() {
				return allMembers.OrderByDescending (x => x.ops).ToList ().First ();
			}
	    }

		public class GroupWarMemberStats {
			public UserProfile profile;
	        public int points;
	        public int killed;
	        public int lost;
	        public int ops;
	    }
	}
}
