/*
 * Checks core pieces through their public calls: ChangeEventSource<T> stores quietly and fires
 * only on a real change, Localization fills placeholders, GOPool hands out objects between Mark
 * and Trim, BattleUnitModel reports damage, and GroupMemberBadge picks colours. Each test undoes
 * its static state or destroys its game objects in finally, because ChangeEventSource<T> keeps
 * per-type static data that later tests read.
 */
using System;
using System.Collections.Generic;
using drataVio.battle;
using drataVio.core;
using drataVio.models;
using prefabs;
using UnityEngine;
using Xunit;

namespace drataVio.Tests.Rules {
	/// <summary>
	/// Contracts the jobs rest on: model change events, texts, the object pool, battle unit counts, badge colours.
	/// </summary>
	public class CoreContractTests {
		/// <summary>
		/// A type of its own gives ChangeEventSource&lt;Probe&gt; static data and handlers separate
		/// from the game's models.
		/// </summary>
		sealed class Probe { }

		/// <summary>
		/// An empty component, so GOPool has something to clone.
		/// </summary>
		sealed class PoolItem : MonoBehaviour { }

		[Fact]
		public void ChangeEventSourceStoresSilentlyAndFiresOnChange() {
			Probe a = new Probe(), b = new Probe();
			var seen = new List<ChangedArgs<Probe>>();
			EventHandler<ChangedArgs<Probe>> handler = (s, e) => seen.Add(e);
			ChangeEventSource<Probe>.Changed += handler;
			try {
				// SetData returns the model it replaces (null at first, then a) and fires no
				// Changed, so seen stays empty.
				Assert.Null(ChangeEventSource<Probe>.SetData(a));
				Assert.Same(a, ChangeEventSource<Probe>.SetData(b));
				Assert.Empty(seen);

				// Of these four calls only (null, a) and (a, b) fire; the same object and a change
				// to null are skipped, so seen holds two entries.
				ChangeEventSource<Probe>.MaybeFireChanged(null, a);
				ChangeEventSource<Probe>.MaybeFireChanged(a, a);
				ChangeEventSource<Probe>.MaybeFireChanged(a, null);
				ChangeEventSource<Probe>.MaybeFireChanged(a, b);
				Assert.Equal(2, seen.Count);
				Assert.Null(seen[0].Old);
				Assert.Same(a, seen[1].Old);
				Assert.Same(b, seen[1].Now);

				// A handler added after data is set is called right away with Old null and Now the
				// current data b.
				ChangedArgs<Probe> late = null;
				ChangeEventSource<Probe>.Changed += (s, e) => late = e;
				Assert.Null(late.Old);
				Assert.Same(b, late.Now);
			} finally {
				ChangeEventSource<Probe>.Changed -= handler;
				// Clears Probe's data so the next run of this test starts from null again.
				ChangeEventSource<Probe>.SetData(null);
			}
		}

		[Fact]
		public void LocalizationFillsNamedPlaceholdersAndFallsBackToTheKey() {
			Localization i18n = new Localization { texts = new Dictionary<string, string> { { "hello", "Hi {name}, {n} left" } } };
			// Placeholders are filled by name from the pairs after the key, and the number 3 is
			// written as "3".
			Assert.Equal("Hi Bo, 3 left", i18n.Get("hello", "name", "Bo", "n", 3));
			// An unknown key comes back as itself.
			Assert.Equal("missing.key", i18n.Get("missing.key", "name", "Bo"));
		}

		[Fact]
		public void GOPoolReusesInOrderAndHidesLeftovers() {
			GameObject container = new GameObject("container");
			PoolItem prefab = new GameObject("prefab").AddComponent<PoolItem>();
			try {
				GOPool<PoolItem> pool = new GOPool<PoolItem>(prefab);
				// Trim without a prior Mark throws, as does a second Mark at 238.
				Assert.Throws<InvalidOperationException>(() => pool.Trim());

				// A cycle is Mark, any number of GetObject calls, then Trim.
				pool.Mark();
				PoolItem first = pool.GetObject(container);
				PoolItem second = pool.GetObject(container);
				pool.Trim();
				Assert.NotSame(first, second);

				pool.Mark();
				// The second cycle takes only one object, so it is first again, and Trim
				// deactivates the unused second and detaches it from its parent.
				Assert.Same(first, pool.GetObject(container));
				pool.Trim();
				Assert.False(second.gameObject.activeSelf);
				Assert.Null(second.transform.parent);

				pool.Mark();
				Assert.Throws<InvalidOperationException>(() => pool.Mark());
				pool.GetObject(container);
				// The third cycle's second GetObject reuses second, active again and back under
				// container.
				Assert.Same(second, pool.GetObject(container));
				Assert.True(second.gameObject.activeSelf);
				Assert.Same(container.transform, second.transform.parent);
				pool.Trim();
			} finally {
				UnityEngine.Object.DestroyImmediate(container);
				UnityEngine.Object.DestroyImmediate(prefab.gameObject);
			}
		}

		[Fact]
		public void BattleUnitDamageLowersAmountThenReports() {
			BattleUnitModel unit = new BattleUnitModel(BattlePartyType.OWN, "thug", 10);
			var log = new List<string>();
			// GetDelta is old minus new: 10>6 gives 4 and -2>5 gives -7.
			unit.AmountChanged += (s, e) => log.Add("amount " + e.oldAmount + ">" + e.newAmount + " delta " + e.GetDelta());
			unit.DamageEvent += (origin, damage) => log.Add("damage " + damage + " left " + unit.amount);

			// Each ApplyDamage fires AmountChanged before DamageEvent, and amount can go below
			// zero (6 - 8 = -2); setting amount directly fires only AmountChanged.
			unit.ApplyDamage(null, 4);
			unit.ApplyDamage(null, 8);
			unit.amount = 5;

			Assert.Equal(new[] { "amount 10>6 delta 4", "damage 4 left 6", "amount 6>-2 delta 8", "damage 8 left -2",
				"amount -2>5 delta -7" }, log);
		}

		[Fact]
		public void GroupMemberBadgeTakesColoursFromTheImageString() {
			GroupMemberBadge badge = new GameObject("badge").AddComponent<GroupMemberBadge>();
			try {
				badge.colors = new[] { Color.red, Color.green, Color.blue };
				// With three colours, "4.2.3" gives blue text and frame and a green background.
				badge.SetColor("4.2.3");
				Assert.Equal(Color.blue, badge.txtRank.color);
				Assert.Equal(Color.blue, badge.frameImage.color);
				Assert.Equal(Color.green, badge.bgImage.color);

				// A two-part string also leaves the background green.
				badge.SetColor("1.1");
				Assert.Equal(Color.green, badge.bgImage.color);
			} finally {
				UnityEngine.Object.DestroyImmediate(badge.gameObject);
			}
		}
	}
}
