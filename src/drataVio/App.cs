/*
 * Boots the client and sends every server call as an HTTP POST to one endpoint. Awake registers
 * the singleton and sets the thread culture from the system language. It starts crash reporting,
 * the platform helpers, model tracking and payment, then seeds Constants and Localization from
 * disk and an empty All, so listeners have data before any reply. Start runs InitApp and, when it
 * finishes, sets up push, queues unread-news and battle-report prompts, and starts the game from
 * the loading screen. SendRequest posts an action's form with version and token, takes a new token
 * from each reply, parses the JSON and hands the outcome back to the action.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Threading;
using System.Collections.Generic;
using System.Globalization;

using UnityEngine;
using UnityEngine.CrashLog;

using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using scene;
using scene.ui;
using drataVio.town;
using prefabs;
using drataVio.models.profiles;

using BestHTTP;
using BestHTTP.Forms;

using Newtonsoft.Json;

using UTNotifications;

namespace drataVio 
{
	public class App : MonoBehaviour 
	{
		/// <summary>
		/// Read once when the type is initialized; the environment variable overrides the built-in
		/// server root. The value must end in a slash because the request path is appended to it
		/// directly.
		/// </summary>
		private static readonly string BASE_URL = Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "https://game-server.example/";
		private static readonly Uri REQUEST_URL = new Uri(BASE_URL + "request/unity.rq.php");
		/// <summary>
		/// Applied to each request in SendRequest: 10 seconds to connect, 30 seconds for the whole
		/// request.
		/// </summary>
		private static readonly TimeSpan REQUEST_TIMEOUT = TimeSpan.FromSeconds(30);
		private static readonly TimeSpan CONNECT_TIMEOUT = TimeSpan.FromSeconds(10);
		public static readonly string UNITY_ID = "YOUR_UNITY_PROJECT_ID";
		public static readonly string APP_VERSION = "1.0.5";
		/// <summary>
		/// Refresh intervals for other code: 5 minutes in general, 1 minute for group war and 15
		/// seconds for the group war map.
		/// </summary>
		public static readonly TimeSpan REQUEST_AUTO_REFRESH_MINUTES = TimeSpan.FromMinutes(5);
		public static readonly TimeSpan REQUEST_AUTO_REFRESH_MINUTES_GROUPWAR = TimeSpan.FromMinutes(1);
		public static readonly TimeSpan REQUEST_AUTO_REFRESH_MINUTES_GROUPWAR_MAP = TimeSpan.FromSeconds(15);

		/// <summary>
		/// Set in Awake; response callbacks reach the token and error reporting through it.
		/// </summary>
		public static App instance;

		public static core.TimerController.Timer refreshTimer;
		public static core.TimerController.Timer paymentTimer;

		public delegate void StartRequestDelegate();
		public delegate void EndRequestDelegate();

		/// <summary>
		/// OnStartRequest is raised just before a request is built; OnEndRequest is raised when the
		/// reply callback runs, or when building or sending throws. Neither is raised while a
		/// request waits for the network.
		/// </summary>
		public static event StartRequestDelegate OnStartRequest;
		public static event EndRequestDelegate OnEndRequest;

		/// <summary>
		/// Offset added to local UTC; with a delta of 90 seconds, ServerNow is UtcNow plus 90
		/// seconds.
		/// </summary>
		public static TimeSpan serverTimeDelta = new TimeSpan(0);
		public static DateTime ServerNow
		{
			get { return DateTime.UtcNow.Add(serverTimeDelta); }
		}

		public LoadingScreenController loadingScreenController;
		public ErrorController errorController;

		/// <summary>
		/// Can only be read after Awake, which creates _token.
		/// </summary>
		public string token
		{
			get { return _token.ToString(); }
		}

		private Token _token;

		private Coroutine _waitingRequestCoroutine;

		public static CultureInfo Locale
		{
			get { return Thread.CurrentThread.CurrentCulture; }
		}

		/// <summary>
		/// Maps the five handled system languages to a specific culture; any other language, for
		/// example Italian, falls back to en-US.
		/// </summary>
		private CultureInfo LocaleByLanguage()
		{
			switch (Application.systemLanguage)
			{
				case SystemLanguage.German:
					return CultureInfo.CreateSpecificCulture("de-DE");

				case SystemLanguage.French:
					return CultureInfo.CreateSpecificCulture("fr-FR");

				case SystemLanguage.Portuguese:
					return CultureInfo.CreateSpecificCulture("pt-PT");

				case SystemLanguage.Spanish:
					return CultureInfo.CreateSpecificCulture("es-ES");

				case SystemLanguage.Turkish:
					return CultureInfo.CreateSpecificCulture("tr-TR");
			}

			return CultureInfo.CreateSpecificCulture("en-US");
		}

		/// <summary>
		/// Sets both the formatting culture and the UI culture on the calling thread; Locale reads
		/// the culture of whichever thread asks, so the value applies to the thread that ran this.
		/// </summary>
		private void SetLocale()
		{
			var locale = LocaleByLanguage();
			var currentThread = Thread.CurrentThread;

			currentThread.CurrentCulture = locale;
			currentThread.CurrentUICulture = locale;
		}

		private void Awake()
		{
			Application.backgroundLoadingPriority = UnityEngine.ThreadPriority.Low;
			instance = this;

			// Keeps this component across scene loads, so the static instance and any coroutine
			// waiting for the network survive the change from LoadingScreen to Game.
			DontDestroyOnLoad(this);
			CrashReporting.Init(App.UNITY_ID, App.APP_VERSION, SystemInfo.deviceUniqueIdentifier);
			SetLocale();

			// Init connection to platforms
			FacebookHelper.Init(null);
			PlayPlatformHelper.Connect();

			// Init tracking for all models
			Models.InitManager();
			Payment.Init();

			// Hook up handlers for data changed events
			ChangeEventSource<Constants>.Changed += OnConstantsChanged;
			ChangeEventSource<Localization>.Changed += OnLocalizationChanged;
			ChangeEventSource<All>.Changed += OnAllChanged;

			// Load from file for faster start
			ChangeEventSource<Constants>.SetData(Constants.TryReadFromFile());
			ChangeEventSource<Localization>.SetData(Localization.TryReadFromFile());
			ChangeEventSource<All>.SetData(new All());

			// Created last in Awake; SendRequest and the token property both depend on it.
			_token = new Token();
		}

		private void Start()
		{
			// Kick off health check + other info
			var ini = new InitApp();
			// The InitApp result is not used; everything here runs only after InitApp has
			// finished.
			ini.Run((InitApp.Result a) => 
			{
				HandlePush();

				// Payment refresh and the unread prompts apply only when a user model is present.
				if (Models.user != null)
				{
					Payment.Refresh();

					if (Models.user.numUnreadNews > 0)
					{
						// Deferred to UiController.InitializedEvent instead of opening the window
						// now; each added handler runs when that event is raised.
						UiController.InitializedEvent += () =>
						{
							Window.Show("news");
						};
					}

					if (Models.user.numUnreadBattles > 0)
					{
						UiController.InitializedEvent += () =>
						{
							// Clicking the feedback message marks the battles as read on the
							// server.
							UiController.overlay.feedback.AddFeedbackMessage(Models.i18n.Get("feedback.battleReports.unread"),
								() =>
								{
									new MarkBattlesRead().Run();
								});
						};
					}
				}

				// If the current scene is the loading screen, the client is still initializing. 
				if (Application.loadedLevelName == "LoadingScreen")
					loadingScreenController.StartGame();
			});
		}

		/// <summary>
		/// Initializes the notification manager and sends each registration id, together with its
		/// provider name, to the server through SetDevicePush.
		/// </summary>
		private void HandlePush()
		{
			// Handle push notifications if platform
			Manager.Instance.Initialize(false, 0, false);
			Manager.Instance.OnSendRegistrationId += (providerName, registrationId) =>
			{
				new SetDevicePush(providerName, registrationId).Run();
			};

			// Start timer by toggling pause state false
			Manager.Instance.SetNotificationsEnabled(false);
		}

		private void OnApplicationPause(bool pauseStatus)
		{
			// pauseStatus is passed through unchanged: notifications are enabled while the app is
			// paused and disabled while it runs in the foreground.
			Manager.Instance.SetNotificationsEnabled(pauseStatus);

			if (!pauseStatus)
			{
				FacebookHelper.OnResume();

				// force a refresh of town, wares, and map (to show in case population increased, and original page was blank)
				ChangeEventSource<Town>.MaybeFireChanged(null, Models.town, null);
				ChangeEventSource<Wares>.MaybeFireChanged(null, Models.wares, null);
                ChangeEventSource<Map>.MaybeFireChanged(null, Models.map, null);
			}
		}

		/// <summary>
		/// Caches constants to file only when an earlier copy existed and the new version is
		/// strictly higher. With old 12 and new 13 the file is written; with 13 and 13, or with no
		/// old copy, nothing is written.
		/// </summary>
		private void OnConstantsChanged(object sender, ChangedArgs<Constants> e)
		{
			if (e.Old == null || e.Old.version >= e.Now.version)
				return;

			Debug.Log("writing con - updated " + e.Old.version + " to " + e.Now.version);
			e.Now.SaveToFile();
		}

		/// <summary>
		/// Applies the same version rule as OnConstantsChanged to the localization cache.
		/// </summary>
		private void OnLocalizationChanged(object sender, ChangedArgs<Localization> e)
		{
			if (e.Old == null || e.Old.version >= e.Now.version)
				return;

			Debug.Log("writing i18n - updated " + e.Old.version + " to " + e.Now.version);
			e.Now.SaveToFile();
		}

		private void OnAllChanged(object sender, ChangedArgs<All> e)
		{
			// Town is re-fired every time; Group is re-fired only when a group model exists.
			Debug.Log("reading all - updated to version " + e.Now.version);

			// Force update of Town and Group to make sure we have current data.
			ChangeEventSource<Town>.MaybeFireChanged(null, Models.town, null);
			if (Models.group != null)
				ChangeEventSource<Group>.MaybeFireChanged(null, Models.group, null);
		}

		/// <summary>
		/// Shows the unreachable notice and polls once per frame. When the network returns, it
		/// hides the notice and calls SendRequest again, which checks reachability again.
		/// </summary>
		private IEnumerator WaitForNetwork<T>(RequestAction<T> action) where T : Result
		{
			ShowNetworkNotReachable();

			while (Application.internetReachability == NetworkReachability.NotReachable)
				yield return null;

			HideNetworkNotReachable();
			SendRequest(action);
		}

		/// <summary>
		/// Only one request can wait for the network at a time. A new call stops the waiting
		/// coroutine, so the earlier action is never sent.
		/// </summary>
		public void SendRequest<T>(RequestAction<T> action) where T : Result
		{
			// Stop any already waiting requests (a new connection type has been found).
			if (_waitingRequestCoroutine != null)
				StopCoroutine(_waitingRequestCoroutine);
			
			// Start a new coroutine to wait for our connection.
			if (Application.internetReachability == NetworkReachability.NotReachable)
			{
				_waitingRequestCoroutine = StartCoroutine(WaitForNetwork(action));
				return;
			}
		
			try
			{
				if (OnStartRequest != null)
					OnStartRequest();

				var request = new HTTPRequest(REQUEST_URL, HTTPMethods.Post, (req, response) =>
				{
					if (OnEndRequest != null)
						OnEndRequest();

					// No reply at all (timeout, refused connection).
					if (response == null)
					{
						// The action receives a null response; the token is not updated on this
						// path.
						action.OnHttpError(req, response);
						return;
					}

					// Token response is always sent, so update token immediately
					if (instance._token != null)
					{
						// The token is updated before parsing, so error replies and unparseable
						// replies still replace it.
						instance._token.Update(response.GetFirstHeaderValue("X-Token"));
					}
					
					string raw = response.DataAsText;
					Response<T> parsedData;
					try
					{
						// The server names polymorphic types in "$type"; the action's binder maps them.
						parsedData = JsonConvert.DeserializeObject<Response<T>>(raw, new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto, Binder = action.GetBinder() });
						// An empty body or one without a result is no reply the action can read.
						if (parsedData == null || parsedData.result == null) throw new JsonSerializationException("reply without result");
					}
					catch (Exception e)
					{
						// A parse failure is reported to the server together with the raw body,
						// then the action gets OnJsonError; neither OnError nor OnSuccess is
						// called.
						instance.ReportClientError("SendRequest->HandleResponse", e, action, response);
						action.OnJsonError(e);
						return;
					}

					// Only the exact status "error" goes to OnError; any other status, including a
					// missing one, goes to OnSuccess.
					if (parsedData.result.status == "error")
						action.OnError(parsedData);
					else
						action.OnSuccess(parsedData);
				});
				request.ConnectTimeout = CONNECT_TIMEOUT;
				request.Timeout = REQUEST_TIMEOUT;
				HTTPFormBase form = action.GetForm();

				// Version and token are added to the action's form on every send.
				form.AddField("v", APP_VERSION);
				form.AddField("token", _token.ToString());

				var sb = new StringBuilder("request parameters = ");
				// Logs every field name and value, except that the token's value is written as
				// three asterisks.
				form.Fields.ForEach(f => sb.Append(f.Name).Append("=").Append(f.Name == "token" ? "***" : f.Text).Append(" "));
				Debug.Log(sb.ToString());

				request.SetForm(form);

				request.Send();
			}
			catch (Exception e)
			{
				// When building or sending throws, listeners see the request end and the error is
				// reported, but the action gets no callback.
				if (OnEndRequest != null)
					OnEndRequest();
					
				ReportClientError("SendRequest", e, action);
			}
		}

		/// <summary>
		/// Collects the error label, exception message, stack trace, form fields and optional raw
		/// body, then sends them with a ReportClientError action. It returns without reporting when
		/// the failing action is itself reportClientError, so a failed report does not start
		/// another.
		/// </summary>
		private void ReportClientError<T>(string error, Exception e, RequestAction<T> action, HTTPResponse raw = null) where T :  Result
		{
			var data = new Dictionary<string, string>();
			var form = action.GetForm();
			var parameters = new StringBuilder();
			foreach(HTTPFieldData kv in form.Fields)
			{
				// no infinite loops...
				if (kv.Name == "action" && kv.Text == "reportClientError")
					return;

				parameters.Append(kv.Name).Append("=").Append(kv.Text).Append(" ");
			}

			data.Add("error", error);
			data.Add("message", e.Message);
			data.Add("trace", e.StackTrace);
			data.Add("parameter", parameters.ToString());

			if (raw != null)
			{
				data.Add("raw data", raw.DataAsText);
			}

			new ReportClientError(data).Run();
		}

		/// <summary>
		/// Outside the Game scene, the error controller shows the notice. In Game, a dialog is
		/// queued on InitializedEvent, using fixed English text if localization is not loaded yet.
		/// </summary>
		public void ShowNetworkNotReachable()
		{
			// In Loading scene, simply show error
			if (Application.loadedLevelName != "Game")
			{
				errorController.ShowNetworkNotReachable();
				return;
			}

			// If the models have not been initialized yet, use default text.
			if (Models.i18n == null)
			{
				UiController.InitializedEvent += () =>
				{
					Dialog.Show("Error", "Network is not reachable.");
				};
				return;
			}

			// Otherwise, use normal text
			UiController.InitializedEvent += () =>
			{
				Dialog.Show(Models.i18n.Get("error"), Models.i18n.Get ("errNetworkNotReachable"));
			};
		}

		/// <summary>
		/// Mirrors ShowNetworkNotReachable: outside Game all error views are hidden; inside Game
		/// the dialog slides out when InitializedEvent is raised.
		/// </summary>
		public void HideNetworkNotReachable()
		{
			if (Application.loadedLevelName != "Game")
			{
				errorController.HideAllErrors();
			}
			else
			{
				// If for whatever reason the dialog is showing some error other than one that 
				// describes network not reachable, just pop it up.
				UiController.InitializedEvent += () =>
				{
					Dialog.GetInstance().SlideOut();
				};
			}
		}

		/// <summary>
		/// Only acts outside the Game scene; in Game nothing is shown.
		/// </summary>
		public void ShowInternalJsonError()
		{
			if (Application.loadedLevelName != "Game")
			{
				errorController.ShowInternalJson();
			}
		}
	}
}
