using System.Linq;
using prefabs;
using scene.ui;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace drataVio.Tests
{
	public class RankingTests
	{
		static T Page<T>(string tag) where T : Page
		{
			PageCollection rankings = (PageCollection)Player.Scenes.window.pages.Find(p => p.tag == "rankings");
			return (T)(rankings.Find(tag) ?? Player.Scenes.window.pages.Find(p => p.tag == tag));
		}

		// Job 13: a ranking tab sends getRanking with type, month and range; rows and the own entry fill from the
		// reply; the month dropdown and the "my range" toggle send again.
		[Fact]
		public void RankingTabSendsTypeMonthAndRangeAndFillsRows()
		{
			GameFixture.Start();
			var page = Page<RankingsPage>("rankings.hof");
			try
			{
				int before = GameFixture.Server.Requests.Count;
				UiController.content.ShowWindow("rankings.hof");
				var request = GameFixture.WaitForRequest("getRanking", before);
				Assert.NotNull(request);
				Assert.Equal("hof", request.Fields["type"]);
				Assert.Equal("0", request.Fields["yearMonthIndex"]);
				Assert.Equal("0", request.Fields["showPlayerRange"]);
				Assert.True(GameFixture.RunUntil(() => page.rankingScroller.GetComponentsInChildren<RankingEntry>().Length > 0, 5));

				Assert.Equal("Hall of fame", Player.Scenes.window.title.text);
				Assert.Equal("Player", page._myRank._textTop.text);
				Assert.Equal("2", page._myRank._textPosition.text);
				RankingEntry[] rows = page.rankingScroller.GetComponentsInChildren<RankingEntry>();
				Assert.Equal(new[] { "Rival", "Player" }, rows.Select(r => r._textTop.text));
				Assert.Equal(new[] { "2026-12", "2026-11", "2026-10" }, page._hofMonth.options.Select(o => o.text));
				Assert.False(page.loadingHint.activeSelf);

				// One pick of a month sends one request: the reply's options and index fire no second change.
				before = GameFixture.Server.Requests.Count;
				page._hofMonth.value = 2;
				request = GameFixture.WaitForRequest("getRanking", before);
				Assert.Equal("2", request.Fields["yearMonthIndex"]);
				Assert.True(GameFixture.RunUntil(() => !page.loadingHint.activeSelf, 5));
				GameFixture.Step(10);
				Assert.Single(GameFixture.Server.Requests.Skip(before), r => r.Action == "getRanking");
				Assert.Equal("2026-10", page._hofMonth.captionText.text);

				before = GameFixture.Server.Requests.Count;
				page.transform.Find("myRange").GetComponent<Button>().onClick.Invoke();
				request = GameFixture.WaitForRequest("getRanking", before);
				Assert.Equal("1", request.Fields["showPlayerRange"]);
				Assert.True(page.highlighter.activeSelf);

				// The group tab's own row for a player without a group.
				var group = Page<RankingsPage>("rankings.group");
				UiController.content.ShowWindow("rankings.group");
				Assert.True(GameFixture.RunUntil(() => group.rankingScroller.gameObject.activeSelf, 5));
				Assert.Equal("No group", group._myRank._textTop.text);
				Assert.False(group.loadingHint.activeSelf);
				GameFixture.Step(10);
				Assert.Empty(EngineLoop.exceptions);
			}
			finally
			{
				prefabs.Window.Hide(false);
			}
		}

		static void SetUserRank(int rank, int points)
		{
			StartTests.ChangeUser(u => { u["rank"] = rank; u["rankPoints"] = points; });
			StartTests.Refresh();
		}

		// At the top rank the ladder's highlight moves to it, though the progress display stays.
		[Fact]
		public void RanksLadderHighlightsTheTopRank()
		{
			GameFixture.Start();
			try
			{
				UiController.content.ShowWindow("ranks");
				RankItem[] ladder = Page<RanksPage>("ranks").GetComponentsInChildren<RankItem>();
				Color current = ladder[1].GetComponent<Image>().color;
				SetUserRank(3, 300);
				Assert.Equal(current, ladder[2].GetComponent<Image>().color);
				Assert.NotEqual(current, ladder[1].GetComponent<Image>().color);
			}
			finally
			{
				SetUserRank(2, 150);
				prefabs.Window.Hide(false);
			}
		}

		// Job 14: the ranks ladder with the current rank highlighted and the points within its band; the money
		// overview with production times energy, storage and one row per money building, rebuilt on a town change.
		[Fact]
		public void RanksAndMoneyOverviewsFollowUserAndTown()
		{
			GameFixture.Start();
			try
			{
				UiController.content.ShowWindow("ranks");
				var ranks = Page<RanksPage>("ranks");
				RankItem[] ladder = ranks.GetComponentsInChildren<RankItem>();
				Assert.Equal(new[] { "1", "2", "3" }, ladder.Select(r => r.rankNumber.text));
				Assert.Equal(new Color32(0, 170, 61, 255), (Color32)ladder[1].GetComponent<Image>().color);
				Assert.Equal("50 / 200", ranks.rankPoints.text);
				Assert.Equal(25, ranks.progress.value);

				UiController.content.ShowWindow("money");
				var money = Page<MoneyPage>("money");
				Assert.Equal("450 per hour", money.productionText.text);
				Assert.Equal(0.9f, money.productionDisplay.fillAmount, 3);
				Assert.Equal(0.25f, money.storageDisplay.fillAmount, 3);
				MoneyInfoItem[] rows = money.moneyInfoContainer.GetComponentsInChildren<MoneyInfoItem>();
				Assert.Single(rows);
				Assert.Equal("Casino", rows[0].buildingName.text);
				Assert.Equal("2", rows[0].levelText.text);
				Assert.Equal("450 per hour", rows[0].productionDisplay.text);
				GameFixture.Step(2);
				Assert.Empty(EngineLoop.exceptions);
			}
			finally
			{
				prefabs.Window.Hide(false);
			}
		}
	}
}
