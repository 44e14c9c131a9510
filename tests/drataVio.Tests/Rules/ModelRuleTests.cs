/*
 * Checks model rules behind the town, group and buy screens: rank progress, group helpers, local
 * and per-user settings, and coin prices in BuyAndStart. Each test installs the User, Group,
 * Constants or Town it needs through ModelScope, and disposing the scope puts the previous model
 * back. The PlayerPrefs test likewise restores the stored value in finally, so the running game
 * sees its own state afterwards.
 */
using System;
using System.Collections.Generic;
using drataVio.core;
using drataVio.models;
using drataVio.models.profiles;
using drataVio.models.types;
using UnityEngine;
using Xunit;

namespace drataVio.Tests.Rules {
	/// <summary>
	/// Rules on the user, group, settings and coin prices that the town, group and buy jobs rest on.
	/// </summary>
	public class ModelRuleTests {
		[Theory]
		[InlineData(0, 0)]
		[InlineData(50, 0)]
		[InlineData(200, 50)]
		[InlineData(700, 100)]
		public void RankProgressIsPercentOfTheCurrentBand(int points, int expected) {
			// Thresholds 100, 300, 600: 200 points sits between 100 and 300, so (200 - 100) / 200
			// = 50%; below 100 gives 0 and past 600 gives 100.
			using (new ModelScope<Constants>(new Constants { ranks = new List<int> { 100, 300, 600 } })) {
				Assert.Equal(expected, new User { rankPoints = points }.rankProgress);
			}
		}

		/// <summary>
		/// Group 7: user 1 boss, 2 vice, 3 plain member.
		/// </summary>
		static Group OwnGroup(int groupID) {
			return new Group { groupID = groupID, members = new Dictionary<int, Group.Member> {
				{ 1, new Group.Member { userID = 1, boss = true } },
				{ 2, new Group.Member { userID = 2, vice = true } },
				{ 3, new Group.Member { userID = 3 } } } };
		}

		/// <summary>
		/// User 9 is no member yet still counts as mine, since only the profile's groupID is
		/// compared with the current group's 7. HasUserRight reads the current group, not the
		/// profile, so user 1 keeps the edit right when viewing group 8.
		/// </summary>
		[Theory]
		[InlineData(1, 7, true, true, true, true)]
		[InlineData(2, 7, true, false, true, true)]
		[InlineData(3, 7, true, false, false, false)]
		[InlineData(9, 7, true, false, false, false)]
		[InlineData(1, 8, false, false, false, true)]
		public void GroupHelpersFollowMembershipAndRank(int userID, int groupID, bool mine, bool boss, bool canEdit, bool editRight) {
			using (new ModelScope<User>(new User { userID = userID }))
			using (new ModelScope<Group>(OwnGroup(7))) {
				IGroupProfile profile = new GroupProfile { groupID = groupID };
				Assert.Equal(mine, profile.IsMyGroup());
				Assert.Equal(boss, profile.IsBoss());
				Assert.Equal(canEdit, profile.CanEditGroup());
				Assert.Equal(editRight, Models.group.HasUserRight(Group.Rights.EDIT_MEMBER));
			}
		}

		[Fact]
		public void NoGroupIsNeverMine() {
			using (new ModelScope<User>(new User { userID = 1 }))
			using (new ModelScope<Group>(OwnGroup(0))) {
				// Both IDs are 0, yet 0 means no group, so it is never mine.
				IGroupProfile profile = new GroupProfile { groupID = 0 };
				Assert.False(profile.IsMyGroup());
				Assert.False(profile.CanEditGroup());
			}
		}

		[Fact]
		public void LocalSettingKeepsItsValueInPlayerPrefs() {
			const string key = "setting_buildingLevel";
			// The prior value is kept for the finally block.
			bool had = PlayerPrefs.HasKey(key);
			int before = PlayerPrefs.GetInt(key);
			int changes = 0;
			EventHandler<Settings.SettingChangedEvent> onChanged = (s, e) => changes++;
			Settings.BUILDING_LEVEL.Changed += onChanged;
			try {
				PlayerPrefs.DeleteKey(key);
				// With the key deleted the setting reads as off.
				Assert.False(Settings.BUILDING_LEVEL.IsEnabled());
				Settings.BUILDING_LEVEL.SetValue(true);
				Assert.Equal(1, PlayerPrefs.GetInt(key));
				// After Reload the value still reads as on, so SetValue wrote it to PlayerPrefs.
				PlayerPrefs.Reload();
				Assert.True(Settings.BUILDING_LEVEL.IsEnabled());
				// ToogleValue returns the new value; SetValue and the toggle each raise Changed
				// once, giving 2.
				Assert.False(Settings.BUILDING_LEVEL.ToogleValue());
				Assert.False(Settings.BUILDING_LEVEL.IsEnabled());
				Assert.Equal(2, changes);
			} finally {
				Settings.BUILDING_LEVEL.Changed -= onChanged;
				if (had) PlayerPrefs.SetInt(key, before); else PlayerPrefs.DeleteKey(key);
				PlayerPrefs.Save();
			}
		}

		[Fact]
		public void UserSettingReadsTheUserAndMissingIsOff() {
			User user = new User { settings = new Dictionary<string, bool> { { "friendlist", true } } };
			using (new ModelScope<User>(user)) {
				Assert.True(Settings.FRIENDLIST.IsEnabled());
				// A key missing from the user's settings reads as off.
				Assert.False(Settings.PUSH_MESSAGES.IsEnabled());
			}
		}

		static Constants Trade(double average) {
			var wares = new Dictionary<string, Constants.TradeWare>();
			// All four trade wares get the same average.
			foreach (string w in new[] { "arms", "car", "cig", "tech" }) wares[w] = new Constants.TradeWare { average = average };
			return new Constants { tradeWares = wares };
		}

		[Theory]
		[InlineData(1000, 0, 1000, 0)]
		[InlineData(1000, 0, 5000, 24)]
		[InlineData(3000, 100, 5000, 12)]
		public void CoinsForMoneyPayMissingHoursWithAFloor(int moneyPerHour, int armsPerHour, int required, int coins) {
			// Stock of 1000 money covers a requirement of 1000, so the first case costs nothing.
			Town town = new Town { wares = new Ware(1000, 0, 0, 0, 0), maxProduction = new Ware(moneyPerHour, armsPerHour, 0, 0, 0) };
			using (new ModelScope<Town>(town))
			using (new ModelScope<Constants>(Trade(10))) {
				// Both entry points must agree: 5000 costs 24 coins at 1000 per hour but 12 at
				// 3000 per hour with arms production.
				Assert.Equal(coins, BuyAndStart.GetCoinsForMoney(required));
				Assert.Equal(coins, BuyAndStart.GetCoinsForCost(new Ware(required, 0, 0, 0, 0)));
			}
		}

		[Fact]
		public void CoinsForCostRejectsNonMoneyWares() {
			// A cost with any non-money ware (here the fourth slot) throws.
			Assert.Throws<ArgumentException>(() => BuyAndStart.GetCoinsForCost(new Ware(100, 0, 0, 1, 0)));
		}

		[Theory]
		[InlineData(0, 0)]
		[InlineData(601, 3)]
		public void CoinsForTimeRoundUp(double seconds, int coins) {
			// Zero seconds costs nothing; 601 s, just past ten minutes, costs 3.
			Assert.Equal(coins, BuyAndStart.GetCoinsForTime(seconds));
		}
	}
}
