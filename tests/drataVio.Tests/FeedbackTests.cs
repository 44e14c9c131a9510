using System;
using System.Linq;
using drataVio.core.actions;
using drataVio.tutorial;
using Newtonsoft.Json.Linq;
using prefabs;
using scene;
using scene.audio;
using scene.ui;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace drataVio.Tests
{
	public class FeedbackTests
	{
		static FeedbackController Feedback { get { return UiController.overlay.feedback; } }

		/// <summary>The notice on screen (the last child: a replaced one is destroyed at the end of the frame).</summary>
		static GameObject Shown()
		{
			Transform show = Feedback.showContainer.transform;
			return show.childCount == 0 ? null : show.GetChild(show.childCount - 1).gameObject;
		}

		static void Press(GameObject owner, string button)
		{
			owner.transform.Find(button).GetComponent<Button>().onClick.Invoke();
			GameFixture.Step();
		}

		/// <summary>Moves the queue on until nothing is queued or shown (the start queues tutorial notices).</summary>
		static void Drain()
		{
			for (int i = 0; i < 50 && (Feedback.gameObject.activeSelf || Feedback.queueContainer.transform.childCount > 0); i++)
			{
				Feedback.Next();
				GameFixture.Step();
			}
			Assert.Equal(0, Feedback.queueContainer.transform.childCount);
		}

		/// <summary>Runs a refresh whose reply carries the events (given as JSON), as the server sends them.</summary>
		static void RefreshWithEvents(string events)
		{
			JObject refresh = (JObject)GameFixture.Server.Data["actions"]["refresh"];
			refresh["events"] = JArray.Parse(events);
			try
			{
				bool done = false;
				new Refresh().Run(result => done = true);
				Assert.True(GameFixture.RunUntil(() => done, 5));
				GameFixture.Step();
			}
			finally
			{
				refresh.Remove("events");
			}
		}

		static string BattleReportEvent()
		{
			JToken battle = GameFixture.Server.Data["actions"]["getBattleInfo"]["results"]["1001"];
			return new JObject { ["$type"] = "battleReportEvent", ["battle"] = battle.DeepClone() }.ToString();
		}

		// Job 15: the events of a reply become their notices, shown one after another; each notice's "next" button
		// shows the following one, and after the last the feedback hides.
		[Fact]
		public void ServerEventsBecomeNoticesShownOneAfterAnother()
		{
			GameFixture.Start();
			Drain();
			RefreshWithEvents(@"[
				{ '$type': 'questEvent', 'quest': { 'questID': 1, 'level': 1, 'progress': 3, 'required': 3 } },
				{ '$type': 'achievementEvent', 'achievement': { 'acvID': 1, 'stage': 2 } },
				{ '$type': 'rankUpEvent', 'newRank': 3 },
				{ '$type': 'hasBeenAttackedEvent' },
				{ '$type': 'groupJoinedEvent', 'groupText': 'Night Owls' },
				{ '$type': 'deleteGroupEvent', 'groupText': 'Night Owls' },
				{ '$type': 'dismissedFromGroupEvent', 'groupText': 'Night Owls' },
				{ '$type': 'groupRankChangedEvent', 'changeType': 'promote' },
				{ '$type': 'transportPatrolEvent', 'wareType': 'car', 'amount': 5 },
				{ '$type': 'transportRazziaEvent', 'wareType': 'arms', 'amount': 3 },
				{ '$type': 'unlockUnitEvent', 'unitType': 'recon' },
				{ '$type': 'xmasStarsEvent', 'stars': 1, 'needed': 4 },
				{ '$type': 'xmasRewardEvent', 'class': 'booster', 'type': 'powerOffensive', 'num': 2 }
			]");

			var shown = new System.Collections.Generic.List<string>();
			for (int i = 0; i < 20 && Shown() != null; i++)
			{
				GameObject notice = Shown();
				Assert.True(notice.activeInHierarchy);
				Text text = notice.GetComponentsInChildren<Text>().First();
				shown.Add(notice.GetComponents<MonoBehaviour>()[0].GetType().Name + ": " + text.text);
				Press(notice, "next");
			}

			Assert.Equal(new[] {
				"QuestFeedback: Builder (level 1)",
				"AchievementFeedback: First blood (2)",
				"RankUpFeedback: You are now Boss!",
				"MessageFeedback: Your town has been attacked, Hustler.",
				"MessageFeedback: You joined Night Owls.",
				"MessageFeedback: Night Owls was deleted.",
				"MessageFeedback: You were dismissed from Night Owls.",
				"MessageFeedback: You were promoted to <color=#00AA3D>group.rank.0</color>.",
				"RazziaFeedback: A patrol took <color=#C35F5F><b>5 cars</b></color>.",
				"RazziaFeedback: A razzia took <color=#C35F5F><b>3 arms</b></color>.",
				"UnlockUnitFeedback: RECON",
				"XmasStarFeedback: <b>Christmas</b>: you found a star. 4 stars more for a present.",
				"XmasRewardFeedback: You got 2 x <color=#01ADEF><b>Power</b></color>.",
			}, shown);
			Assert.False(Feedback.gameObject.activeSelf);
			Assert.Empty(EngineLoop.exceptions);
		}

		// The under-attack notice's button plays the battle (getBattleInfo) and moves the queue on; a battle that
		// has ended brings no notice. While the battle is shown the queue is paused; after it the queue goes on.
		[Fact]
		public void UnderAttackNoticePlaysTheBattleAndTheQueueWaitsForIt()
		{
			GameFixture.Start();
			Drain();
			RefreshWithEvents(@"[
				{ '$type': 'battleStartEvent', 'battleStart': { 'battleID': 1001, 'dtEnd': '@now+600' } },
				{ '$type': 'battleStartEvent', 'battleStart': { 'battleID': 1000, 'dtEnd': '@now-60' } }
			]");
			GameObject notice = Shown();
			Assert.Equal("Your town is under attack, Hustler!", notice.GetComponent<UnderAttackFeedback>().text.text);
			Assert.Equal(0, Feedback.queueContainer.transform.childCount);

			int before = GameFixture.Server.Requests.Count;
			Press(notice, "showBattle");
			Assert.Equal("1001", GameFixture.WaitForRequest("getBattleInfo", before).Fields["battleID"]);
			var battle = GameController.instance.battle;
			Assert.True(GameFixture.RunUntil(() => battle.IsActive(), 5));
			Assert.False(Feedback.gameObject.activeSelf);

			RefreshWithEvents("[ { '$type': 'rankUpEvent', 'newRank': 3 } ]");
			Assert.Null(Shown());
			Assert.Equal(1, Feedback.queueContainer.transform.childCount);

			// the battle ends with its report; closing the report leaves the battle
			Assert.True(GameFixture.RunUntil(() => UiController.overlay.fullscreenWindow.activeTag == "battleVictory", 20));
			Press(UiController.overlay.battleReport.gameObject, "close");
			Assert.True(GameFixture.RunUntil(() => Shown() != null, 5));
			Assert.False(battle.IsActive());
			Assert.NotNull(Shown().GetComponent<RankUpFeedback>());
			Drain();
			Assert.Empty(EngineLoop.exceptions);
		}

		// A result window that arrives while a notice is shown comes after that notice, before the notices queued
		// after it; a sector liberation (or group war result) drops the other queued result windows; a discarded
		// battle report is not shown.
		[Fact]
		public void ResultWindowsFollowTheShownNotice()
		{
			GameFixture.Start();
			Drain();
			var fullscreen = UiController.overlay.fullscreenWindow;
			RefreshWithEvents("[ { '$type': 'rankUpEvent', 'newRank': 3 }, { '$type': 'hasBeenAttackedEvent' } ]");
			RefreshWithEvents("[" + BattleReportEvent() + "]");
			GameObject rankUp = Shown();
			Assert.NotNull(rankUp.GetComponent<RankUpFeedback>());
			Assert.Null(fullscreen.activeTag);

			Press(rankUp, "next");
			Assert.Equal("battleVictory", fullscreen.activeTag);
			Assert.Null(Shown());
			Press(UiController.overlay.battleReport.gameObject, "close");
			Assert.Null(fullscreen.activeTag);
			GameObject message = Shown();
			Assert.NotNull(message.GetComponent<MessageFeedback>());

			RefreshWithEvents("[" + BattleReportEvent() + @",
				{ '$type': 'clearMapEvent' },
				{ '$type': 'groupWarEndEvent', 'groupWar': { 'warID': 3, 'dtStart': '@now-7200', 'dtEnd': '@now-60', 'points': 120, 'opponentPoints': 80,
					'opponent': { 'groupID': 7, 'name': 'Night Owls', 'tag': 'OWL', 'image': '1.2.1' }, 'members': [], 'opponentMembers': [] } }
			]");
			Assert.Same(message, Shown());
			Press(message, "next");
			Assert.Equal("sectorLiberation", fullscreen.activeTag);
			Press(UiController.overlay.sectorLiberation.gameObject, "close");
			Assert.Null(fullscreen.activeTag);
			Assert.False(Feedback.gameObject.activeSelf);

			RefreshWithEvents("[ { '$type': 'rankUpEvent', 'newRank': 3 } ]");
			RefreshWithEvents("[" + BattleReportEvent() + "]");
			Feedback.DiscardBattleReport(1001);
			Press(Shown(), "next");
			Assert.Null(fullscreen.activeTag);
			Assert.False(Feedback.gameObject.activeSelf);
			Assert.Empty(EngineLoop.exceptions);
		}

		// AddFeedbackMessage queues a text notice whose callback runs when it is shown, not when it is queued (the
		// App's unread-battles message sends markBattlesRead so).
		[Fact]
		public void FeedbackMessageRunsItsCallbackWhenShown()
		{
			GameFixture.Start();
			Drain();
			RefreshWithEvents("[ { '$type': 'rankUpEvent', 'newRank': 3 } ]");
			int runs = 0;
			Feedback.AddFeedbackMessage("You have unread battle reports.", () => runs++);
			Feedback.Show();
			Assert.Equal(0, runs);

			Press(Shown(), "next");
			Assert.Equal("You have unread battle reports.", Shown().GetComponent<MessageFeedback>().text.text);
			Assert.Equal(1, runs);
			Drain();
			Assert.Equal(1, runs);
		}

		sealed class Step : ATutorialStep
		{
			readonly bool _init;
			readonly ATutorialStep _successor;

			public Step(string name, bool init = true, ATutorialStep successor = null) : base(name)
			{
				_init = init;
				_successor = successor;
			}

			public override bool Init() { return _init; }
			public override ATutorialStep GetSuccessor() { return _successor; }
		}

		// A tutorial step is queued with its successor chain, shows its text with the speaker and sound it names,
		// counts as read once queued (setTutorialStepRead) and is never queued again; a step that cannot show skips
		// its chain. The transfer-wares step completes when a TransferWares request is built.
		[Fact]
		public void TutorialStepShowsOnceAndChainsItsSuccessor()
		{
			GameFixture.Start();
			Drain();
			AudioSource sound = UnityEngine.Object.FindObjectOfType<SoundController>().soundSource.transform.Find("feedback").GetComponent<AudioSource>();
			int before = GameFixture.Server.Requests.Count;
			var second = new Step("testSecond") { useFemaleSpeaker = true, noSound = true };
			Feedback.AddTutorialStep(new Step("testFirst", successor: second));
			Feedback.AddTutorialStep(new Step("testBlocked", init: false, successor: new Step("testAfterBlocked")));
			int played = sound.playCount;
			Feedback.AddTutorialStep(new Step("testFirst", successor: new Step("testThird"))).Show();
			GameFixture.Step();

			TutorialFeedback first = Shown().GetComponent<TutorialFeedback>();
			Assert.Equal("tutorial.testFirst", first.text.text);
			Assert.True(first.guy.gameObject.activeSelf);
			Assert.False(first.girl.gameObject.activeSelf);
			Assert.Equal(played + 1, sound.playCount);
			Assert.Equal(1, Feedback.queueContainer.transform.childCount);

			Press(first.gameObject, "next");
			TutorialFeedback next = Shown().GetComponent<TutorialFeedback>();
			Assert.Equal("tutorial.testSecond", next.text.text);
			Assert.True(next.girl.gameObject.activeSelf);
			Assert.False(next.guy.gameObject.activeSelf);
			Assert.Equal(played + 1, sound.playCount);
			Press(next.gameObject, "next");
			Assert.False(Feedback.gameObject.activeSelf);

			Func<string[]> read = () => GameFixture.Server.Requests.Skip(before)
				.Where(r => r.Action == "setTutorialStepRead").Select(r => r.Fields["name"]).OrderBy(n => n).ToArray();
			Assert.True(GameFixture.RunUntil(() => read().Length >= 2, 5));
			GameFixture.Step(5);
			Assert.Equal(new[] { "testFirst", "testSecond" }, read());

			PlayerPrefs.DeleteKey("tutorial_transferWares");
			Assert.False(Tutorial.TransferWaresStep().IsCompleted());
			before = GameFixture.Server.Requests.Count;
			new TransferWares("casino");
			Assert.True(Tutorial.TransferWaresStep().IsCompleted());
			Assert.Equal("transferWares", GameFixture.WaitForRequest("setTutorialStepRead", before).Fields["name"]);
			Assert.Empty(EngineLoop.exceptions);
		}

		static void SetXmasEvent(JObject xmasEvent)
		{
			JObject user = (JObject)GameFixture.Server.Data["models"]["user"];
			user["xmasEvent"] = xmasEvent;
			user["version"] = (int)user["version"] + 1;
			bool done = false;
			new Refresh().Run(result => done = true);
			Assert.True(GameFixture.RunUntil(() => done, 5));
		}

		// Job 24: the Christmas HUD shows while the user has an xmas event, its reward marker once the stars reach
		// the goal; a tap on it opens the xmasEvent window.
		[Fact]
		public void XmasHudFollowsTheUserEventAndItsTapOpensTheWindow()
		{
			GameFixture.Start();
			SpecialEventsController events = UnityEngine.Object.FindObjectOfType<SpecialEventsController>();
			try
			{
				SetXmasEvent(new JObject { ["stars"] = 2, ["starsNeeded"] = 5 });
				Assert.True(events.xmasContainer.activeInHierarchy);
				Assert.False(events.xmasRewardIndicator.activeSelf);

				SetXmasEvent(new JObject { ["stars"] = 5, ["starsNeeded"] = 5 });
				Assert.True(events.xmasRewardIndicator.activeInHierarchy);

				Vector3 tap = Camera.main.WorldToScreenPoint(events.xmasContainer.transform.Find("tap").position);
				Input.SetTouches(new Touch(tap, TouchPhase.Began));
				GameFixture.Step();
				Input.SetTouches(new Touch(tap, TouchPhase.Ended));
				GameFixture.Step();
				Assert.True(prefabs.Window.IsVisible());
				Assert.True(Player.Scenes.window.pages.Find(p => p.tag == "xmasEvent").gameObject.activeSelf);
			}
			finally
			{
				SetXmasEvent(null);
				prefabs.Window.Hide(false);
			}
			Assert.False(events.xmasContainer.activeSelf);
			Assert.Empty(EngineLoop.exceptions);
		}
	}
}
