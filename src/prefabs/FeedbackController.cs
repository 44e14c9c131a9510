/*
 * Queues player notifications raised by server events and shows them one at a time. Small panels
 * are created under queueContainer and held in one queue. Overlay windows go into a separate
 * fullscreen queue. Show and Next move the next item into view, and a fullscreen window always
 * comes before a panel. The controller deactivates itself once both queues are empty. Show holds
 * everything back during an active battle and while a liberation, group war result, victory or
 * defeat window is open.
 */
using UnityEngine;
using System.Collections.Generic;
using drataVio;
using drataVio.core;
using drataVio.core.serverEvent;
using drataVio.tutorial;
using drataVio.models;
using static drataVio.models.Constants;
using System.Linq;
using scene.ui;
using battle;
using scene;
using scene.audio;

namespace prefabs
{
	public class FeedbackController : MonoBehaviour
	{
		public GameObject underAttackFeedbackPrefab = null;
		public GameObject messageFeedbackPrefab = null;
		public GameObject questFeedbackPrefab = null;
		public GameObject achievementFeedbackPrefab = null;
		public GameObject rankUpFeedbackPrefab = null;
		public GameObject tutorialFeedbackPrefab = null;
		public GameObject razziaFeedbackPrefab = null;
		public GameObject unlockUnitFeedbackPrefab = null;
		public GameObject xmasStarFeedbackPrefab = null;
		public GameObject xmasRewardFeedbackPrefab = null;
		public GameObject showContainer = null;
		public GameObject queueContainer = null;

		/// <summary>
		/// Set while Next runs, so a Show call made from inside Next returns early instead of
		/// showing a second item.
		/// </summary>
		private bool _nextInProgress = false;

		// feedback queue
		private Queue<Transform> _feedbackQueue = new Queue<Transform>();
		// fullscreen
		private Queue<FullscreenWindow> _fullScreenList = new Queue<FullscreenWindow>();

		/// <summary>
		/// Parameterless hook given to MessageFeedback, which calls it each time the message panel
		/// is enabled.
		/// </summary>
		public delegate void Callback();

		/// <summary>
		/// Each call adds every handler again, so calling it twice would queue two items per event.
		/// </summary>
		public void RegisterEvents()
		{
			QuestEvent.On += OnQuestEvent;
			AchievementEvent.On += OnAchievementEvent;
			RankUpEvent.On += OnRankUpEvent;
			ClearMapEvent.On += OnClearMapEvent;
			GroupWarEndEvent.On += OnGroupWarEndEvent;
			BattleReportEvent.On += OnBattleReportEvent;
			BattleStartEvent.On += OnBattleStartEvent;
			HasBeenAttackedEvent.On += OnHasBeenAttackedEvent;
			GroupJoinedEvent.On += OnGroupJoinedEvent;
			DeleteGroupEvent.On += OnDeleteGroupEvent;
			DismissedFromGroupEvent.On += OnDismissedFromGroupEvent;
			TransportPatrolEvent.On += OnTransportPatrolEvent;
			TransportRazziaEvent.On += OnTransportRazziaEvent;
			UnlockUnitEvent.On += OnUnlockUnitEvent;
			GroupRankChangedEvent.On += OnGroupRankChangedEvent;
			XmasStarEvent.On += OnXmasStarEvent;
			XmasRewardEvent.On += OnXmasRewardEvent;
		}

		private void Enqueue(Transform feedback)
		{
			_feedbackQueue.Enqueue(feedback);
		}

		private void EnqueueFullscreen(FullscreenWindow win)
		{
			_fullScreenList.Enqueue(win);
		}

		/// <summary>
		/// Only re-runs Show, so it does nothing while any of Show's blocking checks still hold.
		/// </summary>
		public void Continue()
		{
			Show();
		}

		/// <summary>
		/// While this is true, items stay queued untouched until Show or Continue runs again.
		/// </summary>
		private bool IsFeedbackPaused()
		{
			return GameController.instance.battle.IsActive();
		}

		public void Show()
		{
			if (_nextInProgress)
			{
				return;
			}

			if (IsFeedbackPaused())
			{
				return;
			}

			// Show waits on these four overlay windows. Next is the path that hides them.
			if (UiController.overlay != null && (UiController.overlay.fullscreenWindow.activeTag == "sectorLiberation" ||
			                                      UiController.overlay.fullscreenWindow.activeTag == "groupWarResult" ||
			                                      UiController.overlay.fullscreenWindow.activeTag == "battleVictory" ||
			                                      UiController.overlay.fullscreenWindow.activeTag == "battleDefeat"))
			{
				return;
			}

			// An item already on display blocks the next one. Only Next and NextFullscreen destroy
			// the displayed child.
			if (showContainer.transform.childCount > 0)
			{
				return;
			}

			if (_feedbackQueue.Count == 0 && _fullScreenList.Count == 0)
			{
				gameObject.SetActive(false);
				return;
			}

			// A fullscreen window is shown by the overlay itself. It is not placed under
			// showContainer, and this object is not activated here.
			if (_fullScreenList.Count > 0)
			{
				NextFullscreen();
				return;
			}

			// Moving the panel from queueContainer into showContainer is what makes it the
			// displayed item.
			Transform feedback = _feedbackQueue.Dequeue();
			feedback.SetParent(showContainer.transform);
			feedback.gameObject.SetActive(true);

			gameObject.SetActive(true);
		}

		/// <summary>
		/// Unlike Show, this skips the battle pause and the blocking-window checks. It hides a
		/// blocking window itself and destroys the displayed panel before moving on.
		/// </summary>
		public void Next()
		{
			_nextInProgress = true;

			if (_fullScreenList.Count > 0)
			{
				NextFullscreen();
				_nextInProgress = false;
				return;
			}

			if (UiController.overlay != null && (UiController.overlay.fullscreenWindow.activeTag == "sectorLiberation" ||
			                                           UiController.overlay.fullscreenWindow.activeTag == "groupWarResult" ||
			                                           UiController.overlay.fullscreenWindow.activeTag == "battleVictory" ||
			                                           UiController.overlay.fullscreenWindow.activeTag == "battleDefeat"))
			{
				UiController.overlay.HideFullscreen();
			}

			if (showContainer.transform.childCount > 0)
			{
				Destroy(showContainer.transform.GetChild(0).gameObject);
			}

			// The fullscreen queue is already empty here because of the branch above, so nothing
			// is left and the controller hides.
			if (_feedbackQueue.Count == 0)
			{
				gameObject.SetActive(false);
				_nextInProgress = false;
				return;
			}

			Transform feedback = _feedbackQueue.Dequeue();
			feedback.SetParent(showContainer.transform);
			feedback.gameObject.SetActive(true);

			gameObject.SetActive(true);

			_nextInProgress = false;
		}

		/// <summary>
		/// Callers check that the fullscreen queue is not empty, because Dequeue on an empty queue
		/// throws. If a SectorLiberation or GroupWarResult is queued, only that window is shown and
		/// the whole queue is dropped. Otherwise windows come out in order. Example: a queue
		/// holding [BattleReport, SectorLiberation] shows only the liberation and empties both
		/// entries.
		/// </summary>
		private void NextFullscreen()
		{
			if (showContainer.transform.childCount > 0)
			{
				Destroy(showContainer.transform.GetChild(0).gameObject);
			}

			// Exact type match, so a subclass of either window does not count.
			FullscreenWindow liberationOrResult = _fullScreenList.FirstOrDefault(e => e.GetType() == typeof(SectorLiberation) || e.GetType() == typeof(GroupWarResult));

			if (liberationOrResult == null)
			{
				liberationOrResult = _fullScreenList.Dequeue();
			}
			else
			{
				_fullScreenList.Clear();
			}

			liberationOrResult.Show();
		}

		/// <summary>
		/// Rebuilds the fullscreen queue without BattleReport entries for this battleID. The
		/// remaining windows keep their order.
		/// </summary>
		public void DiscardBattleReport(int battleID)
		{
			Queue<FullscreenWindow> newWinList = new Queue<FullscreenWindow>();

			while (_fullScreenList.Count > 0)
			{
				FullscreenWindow win = _fullScreenList.Dequeue();
				if (win.GetType() == typeof(BattleReport) && ((BattleReport) win).battleID == battleID)
				{
					// discard battle report
				}
				else
				{
					newWinList.Enqueue(win);
				}
			}

			_fullScreenList = newWinList;
		}

		public void AddFeedbackMessage(string message, Callback callback = null)
		{
			MessageFeedback messageFeedback = queueContainer.AddInstance<MessageFeedback>(messageFeedbackPrefab);
			messageFeedback.SetData(message, callback);
			Enqueue(messageFeedback.transform);
		}

		/// <summary>
		/// Queues the step and then its chain of successors through recursion. Init runs only for a
		/// step that is not completed. A completed step, or one whose Init returns false, stops the
		/// chain, so none of its successors are queued. Returns this for chaining.
		/// </summary>
		public FeedbackController AddTutorialStep(ATutorialStep step)
		{
			if (step.IsCompleted() || !step.Init())
			{
				return this;
			}

			TutorialFeedback tutorialFeedback = queueContainer.AddInstance<TutorialFeedback>(tutorialFeedbackPrefab);
			tutorialFeedback.SetData(step);
			Enqueue(tutorialFeedback.transform);

			ATutorialStep successor = step.GetSuccessor();
			if (successor != null)
			{
				AddTutorialStep(successor);
			}

			return this;
		}

		#region event controller

		public void OnQuestEvent(QuestEvent e)
		{
			QuestFeedback questFeedback = queueContainer.AddInstance<QuestFeedback>(questFeedbackPrefab);
			questFeedback.SetData(e.quest);
			Enqueue(questFeedback.transform);
		}

		public void OnAchievementEvent(AchievementEvent e)
		{
			AchievementFeedback achievementFeedback = queueContainer.AddInstance<AchievementFeedback>(achievementFeedbackPrefab);
			achievementFeedback.SetData(e.achievement);
			Enqueue(achievementFeedback.transform);
		}

		public void OnRankUpEvent(RankUpEvent e)
		{
			RankUpFeedback rankUpFeedback = queueContainer.AddInstance<RankUpFeedback>(rankUpFeedbackPrefab);
			rankUpFeedback.SetData(e.newRank);
			Enqueue(rankUpFeedback.transform);
		}

		/// <summary>
		/// Fullscreen windows are filled with event data when the event arrives, not when they are
		/// shown.
		/// </summary>
		public void OnClearMapEvent(ClearMapEvent e)
		{
			SectorLiberation sectorLiberation = UiController.overlay.sectorLiberation;
			sectorLiberation.OnClearMapEvent(e);
			EnqueueFullscreen(sectorLiberation);
		}

		public void OnGroupWarEndEvent(GroupWarEndEvent e)
		{
			GroupWarResult groupWarResult = UiController.overlay.groupWarResult;
			groupWarResult.SetData(e.groupWar, true);
			EnqueueFullscreen(groupWarResult);
		}

		public void OnBattleReportEvent(BattleReportEvent e)
		{
			BattleReport battleReport = UiController.overlay.battleReport;
			battleReport.Init(e.battle, false);
			// Closing the report moves the queue on through Next.
			battleReport.SetCloseAction(() => Next());
			EnqueueFullscreen(battleReport);
		}

		public void OnBattleStartEvent(BattleStartEvent e)
		{
			// A warning is queued only when the battle's end time is still after the server clock.
			// Battles that have already ended add nothing.
			if (e.battleStart.dtEnd > App.ServerNow)
			{
				UnderAttackFeedback underAttackFeedback = queueContainer.AddInstance<UnderAttackFeedback>(underAttackFeedbackPrefab);
				underAttackFeedback.SetData(e.battleStart.battleID);
				Enqueue(underAttackFeedback.transform);
			}
		}

		public void OnHasBeenAttackedEvent(HasBeenAttackedEvent e)
		{
			// The message uses the player's own rank, not data from the event.
			string rankname = Models.i18n.Get("rank_" + Models.user.rank);

			AddFeedbackMessage(Models.i18n.Get("hasBeenAttackedMessage", "rankname", rankname), () =>
			{
				SoundController.PlaySound(Sound.FEEDBACK);
			});
		}

		public void OnUnlockUnitEvent(UnlockUnitEvent e)
		{
			UnlockUnitFeedback unlockUnit = queueContainer.AddInstance<UnlockUnitFeedback>(unlockUnitFeedbackPrefab);
			unlockUnit.SetData(Models.con.units[e.unitType]);
			Enqueue(unlockUnit.transform);
		}

		public void OnGroupJoinedEvent(GroupJoinedEvent e)
		{
			AddFeedbackMessage(Models.i18n.Get("group.joined.message", "name", e.groupText), () =>
			{
				SoundController.PlaySound(Sound.NEW_MESSAGE);
			});
		}

		public void OnDeleteGroupEvent(DeleteGroupEvent e)
		{
			AddFeedbackMessage(Models.i18n.Get("group.deleted.message", "name", e.groupText), () =>
			{
				SoundController.PlaySound(Sound.NEW_MESSAGE);
			});
		}

		public void OnDismissedFromGroupEvent(DismissedFromGroupEvent e)
		{
			AddFeedbackMessage(Models.i18n.Get("group.dismissed.message", "name", e.groupText), () =>
			{
				SoundController.PlaySound(Sound.NEW_MESSAGE);
			});
		}

		public void OnGroupRankChangedEvent(GroupRankChangedEvent e)
		{
			// The rank is shown green for "promote" and red for any other changeType. changeType
			// also picks the message key and the victory or defeat sound.
			string rank = (Models.i18n.Get("group.rank." + Models.user.groupRank)).Color(e.changeType == "promote" ? "#00AA3D" : "#C35F5F");

			AddFeedbackMessage(Models.i18n.Get("group.rank.changed." + e.changeType, "rank", rank), () =>
			{
				SoundController.PlaySound(e.changeType == "promote" ? Sound.VICTORY : Sound.DEFEAT);
			});
		}

		public void OnTransportPatrolEvent(TransportPatrolEvent e)
		{
			RazziaFeedback razziaFeedback = queueContainer.AddInstance<RazziaFeedback>(razziaFeedbackPrefab);
			// The first argument chooses the message key in RazziaFeedback.
			razziaFeedback.SetData("patrol", e.wareType, e.amount);
			Enqueue(razziaFeedback.transform);
		}

		public void OnTransportRazziaEvent(TransportRazziaEvent e)
		{
			RazziaFeedback razziaFeedback = queueContainer.AddInstance<RazziaFeedback>(razziaFeedbackPrefab);
			razziaFeedback.SetData("razzia", e.wareType, e.amount);
			Enqueue(razziaFeedback.transform);
		}

		public void OnXmasStarEvent(XmasStarEvent e)
		{
			XmasStarFeedback xmasStarFeedback = queueContainer.AddInstance<XmasStarFeedback>(xmasStarFeedbackPrefab);
			xmasStarFeedback.Init(e);
			Enqueue(xmasStarFeedback.transform);
		}

		public void OnXmasRewardEvent(XmasRewardEvent e)
		{
			XmasRewardFeedback xmasRewardFeedback = queueContainer.AddInstance<XmasRewardFeedback>(xmasRewardFeedbackPrefab);
			xmasRewardFeedback.Init(e);
			Enqueue(xmasRewardFeedback.transform);
		}

		#endregion
	}
}
