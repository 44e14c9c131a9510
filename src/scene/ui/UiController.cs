/*
 * Singleton that exposes the HUD, overlay and content controllers through static properties. It
 * also offers a one-shot initialization event: handlers added before the first User change are
 * queued, and handlers added later run immediately. It also counts calls between advertisements.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

namespace scene.ui
{
	public class UiController : MonoBehaviour
	{
		public delegate void InitializedDelegate();

        private static UiController instance;

		private static bool _isInitialized = false;

		public HeadUpDisplayController _headUpDisplay;
		public OverlayController _overlay;
		public ContentController _content;
		
		private static InitializedDelegate _initialized;
		private static readonly int AD_INTERVAL_MIN = 8;
		private static readonly int AD_INTERVAL_MAX = 15;
		/// <summary>
		/// Starting at the minimum means the first ad shows on the eighth call.
		/// </summary>
		private int _adCountdown = AD_INTERVAL_MIN;


		/// <summary>
		/// Once initialized, a new handler is invoked at once and never stored, so remove only
		/// affects handlers still queued.
		/// </summary>
		public static event InitializedDelegate InitializedEvent{ add{ if(_isInitialized) value();
			else _initialized += value;} remove{_initialized -= value;}}

		/// <summary>
		/// Unity's bool conversion treats a missing or destroyed instance as false, so these return
		/// null then.
		/// </summary>
		public static HeadUpDisplayController headUpDisplay { get { return instance ? instance._headUpDisplay : null; }}
		public static OverlayController overlay { get { return instance ? instance._overlay : null; } }
		public static ContentController content { get { return instance ? instance._content : null; } }

		void Awake()
		{
            instance = this;
		}

		void Start ()
		{
			// Wait for first event which proves models are initialized
			drataVio.models.ChangeEventSource<drataVio.models.User>.Changed += OnUserChanged;
		}

		private void OnUserChanged(object sender, drataVio.models.ChangedArgs<drataVio.models.User> e)
		{
			// Unsubscribing makes this run only for the first User change.
			drataVio.models.ChangeEventSource<drataVio.models.User>.Changed -= OnUserChanged;

			_isInitialized = true;
			if (_initialized != null)
			{
				_initialized();
				// Every queued delegate is removed after the call, so each handler runs exactly
				// once.
				foreach (InitializedDelegate deleg in _initialized.GetInvocationList())
				{
					_initialized -= deleg;
				}
			}
		}

		void OnDestroy()
		{
			drataVio.models.ChangeEventSource<drataVio.models.User>.Changed -= OnUserChanged;
			if (_initialized != null)
			{
				foreach (InitializedDelegate deleg in _initialized.GetInvocationList())
				{
					_initialized -= deleg;
				}
			}
		}

		public static void HandleAdvertising()
		{
			try
			{
				if (drataVio.models.Models.user.showAds && !Advertisement.isShowing)
				{
					instance._adCountdown--;
					if (instance._adCountdown <= 0)
					{
						System.Random rnd = new System.Random();
						// Random.Next excludes its upper bound, so the next ad comes after 8 to 14
						// calls.
						instance._adCountdown = rnd.Next(AD_INTERVAL_MIN, AD_INTERVAL_MAX);

						Advertisement.Show();
					}
				}
			}
			catch (System.Exception e)
			{
				// Any exception is logged by its message and swallowed, so callers continue
				// unaffected.
				Debug.Log(e.Message);
			}
		}
	}
}
