/*
 * Holds a name-to-type table and a binder built from it, shared by subclasses for reading server
 * replies. The keys cover profile kinds and server event kinds.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using BestHTTP;
using Newtonsoft.Json;
using scene;
using scene.ui;
using UnityEngine;
using drataVio.models.profiles;
using drataVio.core.serverEvent;

namespace drataVio.core.actions {
	public abstract class AbstractUpdate {
		
		/// <summary>
		/// Keys are matched exactly as written and need not match class names: "userProfile" maps
		/// to UserProfileable and "xmasStarsEvent" to XmasStarEvent.
		/// </summary>
		protected static readonly Dictionary<string, Type> DEFAULT_MAPPINGS = new Dictionary<string, Type>() {
			{ "user", typeof(UserProfile) },
			{ "userProfile", typeof(UserProfileable) },
			{ "group", typeof(GroupProfile) },
			{ "npc", typeof(NpcProfile) },
			{ "admin", typeof(AdminProfile) },
			// events
			{ "clearMapEvent" , typeof(ClearMapEvent) },
			{ "groupWarEndEvent", typeof(GroupWarEndEvent) },
			{ "achievementEvent", typeof(AchievementEvent) },
			{ "rankUpEvent", typeof(RankUpEvent) },
			{ "questEvent", typeof(QuestEvent) },
			{ "battleStartEvent", typeof(BattleStartEvent) },
			{ "battleReportEvent", typeof(BattleReportEvent) },
			{ "hasBeenAttackedEvent", typeof(HasBeenAttackedEvent) },
			{ "groupJoinedEvent", typeof(GroupJoinedEvent) },
			{ "deleteGroupEvent", typeof(DeleteGroupEvent) },
			{ "dismissedFromGroupEvent", typeof(DismissedFromGroupEvent) },
			{ "transportRazziaEvent", typeof(TransportRazziaEvent) },
			{ "transportPatrolEvent", typeof(TransportPatrolEvent) },
			{ "unlockUnitEvent", typeof(UnlockUnitEvent) },
			{ "groupRankChangedEvent", typeof(GroupRankChangedEvent) },
			{ "xmasStarsEvent", typeof(XmasStarEvent) },
			{ "xmasRewardEvent", typeof(XmasRewardEvent) }
		};
		
		/// <summary>
		/// Static readonly fields initialize in declaration order, so DEFAULT_MAPPINGS is already
		/// filled when this binder is built.
		/// </summary>
		protected static readonly SerializationBinder DEFAULT_BINDER = new Binder(DEFAULT_MAPPINGS);

	}
}
