/*
 * Drives countdown and count-up timers from a single coroutine on GameController that ticks about
 * once per server second. Registering or deregistering changes a shared timer list on a lazily
 * created instance and then calls HandleCoroutine, which subscribes OnInitialized to
 * UiController.InitializedEvent. OnInitialized starts the tick loop when timers exist and none is
 * running, and stops it when the list is empty. Each tick passes App.ServerNow to every timer; a
 * countdown deregisters itself once it reaches zero, then calls its done callback.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using drataVio.models;
using scene;
using scene.ui;

namespace drataVio.core {

	public sealed class TimerController {
		
		private static TimerController _instance;
		
		private Coroutine _tickCoroutine;
		
		private List<ITimer> _timers = new List<ITimer>();
		
		public TimerController () {
		}
		
		/// <summary>
		/// Created on first use by any static register or deregister call.
		/// </summary>
		static TimerController Instance () {
			return _instance ?? (_instance = new TimerController());
		}

		public static UpTimer RegisterUpTimer (DateTime start, UpTimer.TickDelegate tick, int interval) {
			TimerController controller = Instance();
			
			UpTimer timer = new UpTimer(start, tick, interval);
			
			controller._timers.Add(timer);
			controller.HandleCoroutine();
			
			return timer;
		}

		/// <summary>
		/// Done-only countdown: with a null tick callback, the interval of 1 is never used.
		/// </summary>
		public static Timer RegisterTimer (DateTime end, Timer.DoneDelegate doneDelegate) {
			return RegisterTimer(end, null, 1, doneDelegate);
		}

		public static Timer RegisterTimer (DateTime end, Timer.TickDelegate tickDelegate, int interval) {
			return RegisterTimer(end, tickDelegate, interval, null);
		}
		
		public static Timer RegisterTimer (DateTime end, Timer.TickDelegate tickDelegate, int interval, Timer.DoneDelegate doneDelegate) {
			TimerController controller = Instance();
			
			Timer timer = new Timer(end, tickDelegate, interval, doneDelegate);
			
			controller._timers.Add(timer);
			controller.HandleCoroutine();
			
			return timer;
		}
		
		public static void DeregisterTimer (ITimer timer) {
			TimerController controller = Instance();
			
			controller._timers.Remove(timer);
			controller.HandleCoroutine();
		}
		
		/// <summary>
		/// The null check keeps repeated subscriptions from starting a second loop; the stop branch
		/// clears the handle so a later registration can start a new loop.
		/// </summary>
		void OnInitialized () {
			if (_tickCoroutine == null && _timers.Count >= 1) {
				_tickCoroutine = GameController.instance.StartCoroutine(Tick());
			} 
			else if (_tickCoroutine != null && _timers.Count == 0) {
				GameController.instance.StopCoroutine(_tickCoroutine);
				_tickCoroutine = null;
			}
		}
		
		/// <summary>
		/// Each call adds one more subscription of OnInitialized; starting and stopping happen only
		/// there.
		/// </summary>
		void HandleCoroutine () {
			UiController.InitializedEvent += OnInitialized;
		}
		
		IEnumerator Tick () {
			// StartCoroutine runs up to the first yield at once: wait a frame so OnInitialized has stored
			// _tickCoroutine before a tick can register a timer, or that starts a second loop.
			yield return null;
			while (_timers.Count > 0) {
				DateTime serverNow = App.ServerNow;

				// Iterates over a copy because HandleTick can remove the timer from _timers
				// through DeregisterTimer.
				foreach (ITimer timer in _timers.ToArray()) {
					timer.HandleTick(serverNow);
				}

				// Waits until the next whole server second: at .300 past a second it waits 0.7 s.
				yield return new WaitForSeconds(1.0F - serverNow.Millisecond * 0.001F);
			}
			
			// Once the list is empty, lets OnInitialized stop and clear the finished coroutine's
			// handle.
			HandleCoroutine();
		}

		public sealed class Timer : ITimer {
			
			public delegate void DoneDelegate ();
			public delegate void TickDelegate (double remaining);

			private readonly DateTime _end;

			private readonly TickDelegate _tick;
			private readonly int _interval;

			private readonly DoneDelegate _done;

			public Timer (DateTime end, TickDelegate tick, int interval, DoneDelegate done) {
				_end = end;
				_tick = tick;
				_interval = interval;
				_done = done;
			}

			public void HandleTick (DateTime serverUtc) {
				double remaining = _end.Subtract(serverUtc).TotalSeconds;

				// Fires when the rounded-up remaining seconds are a multiple of the interval: with
				// interval 5, 14.3 s rounds to 15 and fires, 13.3 s rounds to 14 and doesn't.
				if (_tick != null && Math.Ceiling(remaining) % _interval == 0) {
					_tick(remaining);
				}

				// A timer whose end has already passed ticks once with a negative remaining value
				// and is removed on its first tick.
				if (remaining <= 0) {
					TimerController.DeregisterTimer(this);
					 
					if (_done != null) {
						_done();
					}
				}
			}
		}

		public sealed class UpTimer : ITimer {
			
			public delegate void TickDelegate (double elapsedSeconds);

			private readonly DateTime _start;
			
			private readonly TickDelegate _tick;
			private readonly int _interval;

			public UpTimer (DateTime start, TickDelegate tick, int interval) {
				_start = start;
				_tick = tick;
				_interval = interval;
			}
			
			public void HandleTick (DateTime serverUtc) {
				double elapsedSeconds = serverUtc.Subtract(_start).TotalSeconds;
				
				// Same multiple-of-interval rule on elapsed seconds; an UpTimer never removes
				// itself, so only DeregisterTimer stops it.
				if (_tick != null && Math.Ceiling(elapsedSeconds) % _interval == 0) {
					_tick(elapsedSeconds);
				}
			}
		}
		
		public interface ITimer {
			
			void HandleTick (DateTime serverUtc);
			
		}
	}

}
