/*
 * Pins Utilities' text formats: FormatTime for a TimeSpan or a count of seconds, ShortNum with
 * localized suffixes, and GetNaturalTime naming today and yesterday. The number and date tests run
 * inside InvariantCultureScope and a ModelScope<Localization> holding fixed texts, so results
 * don't depend on the machine's culture or the game's loaded texts.
 */
using System;
using System.Collections.Generic;
using drataVio.core;
using drataVio.models;
using Xunit;

namespace drataVio.Tests.Rules {
	/// <summary>
	/// Job 27: spans, short numbers and natural times as Utilities' comments say.
	/// </summary>
	public class FormattingTests {
		/// <summary>
		/// Only the suffix and day keys these tests read.
		/// </summary>
		static Localization Texts() {
			return new Localization { texts = new Dictionary<string, string> {
				{ "shortNum_thousand", "k" }, { "shortNum_million", "M" }, { "shortNum_billion", "B" },
				{ "today", "Today" }, { "yesterday", "Yesterday" } } };
		}

		/// <summary>
		/// Units are two-digit padded; seconds go once hours show, and days alone stay when there
		/// are 100 or more.
		/// </summary>
		[Theory]
		[InlineData(0, 0, 0, 0, "00m 00s")]
		[InlineData(0, 0, 5, 9, "05m 09s")]
		[InlineData(0, 1, 5, 30, "01h 05m")]
		[InlineData(3, 4, 0, 0, "03d 04h")]
		[InlineData(123, 4, 0, 0, "123d")]
		public void FormatTimePicksTheTwoLargestUnits(int d, int h, int m, int s, string expected) {
			Assert.Equal(expected, Utilities.FormatTime(new TimeSpan(d, h, m, s)));
		}

		[Fact]
		public void FormatTimeOfSecondsMatchesTheSpan() {
			// 3900 s is 1 h 5 m; a negative count formats as zero.
			Assert.Equal("01h 05m", Utilities.FormatTime(3900.0));
			Assert.Equal("00m 00s", Utilities.FormatTime(-1.0));
		}

		/// <summary>
		/// Three significant digits, truncated rather than rounded: 1999 gives "1.99k", 12345
		/// "12.3k", int.MaxValue 2147483647 "2.14B"; signed adds "+" only to positives.
		/// </summary>
		[Theory]
		[InlineData(999, false, "999")]
		[InlineData(5, true, "+5")]
		[InlineData(-5, true, "-5")]
		[InlineData(1999, false, "1.99k")]
		[InlineData(1999, true, "+1.99k")]
		[InlineData(12345, false, "12.3k")]
		[InlineData(123456, false, "123k")]
		[InlineData(2500000, false, "2.50M")]
		[InlineData(int.MaxValue, false, "2.14B")]
		public void ShortNumTruncatesWithLocalizedSuffix(int num, bool signed, string expected) {
			using (new InvariantCultureScope())
			using (new ModelScope<Localization>(Texts())) {
				Assert.Equal(expected, Utilities.ShortNum(num, signed));
			}
		}

		[Fact]
		public void NaturalTimeNamesTodayAndYesterday() {
			using (new InvariantCultureScope())
			using (new ModelScope<Localization>(Texts())) {
				// Today and yesterday are named with the time; three days back falls back to the
				// culture's "g" format.
				DateTime today = DateTime.Today.AddHours(10);
				Assert.Equal("Today 10:00", Utilities.GetNaturalTime(today));
				Assert.Equal("Yesterday 10:00", Utilities.GetNaturalTime(today.AddDays(-1)));
				DateTime older = today.AddDays(-3);
				Assert.Equal(older.ToString("g"), Utilities.GetNaturalTime(older));
			}
		}
	}
}
