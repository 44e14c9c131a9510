/*
 * Shows a single modal dialog with a title, a message and one or two buttons, reached through the
 * overlay held by UiController. The static Show overloads fill in defaults and all lead to the
 * six-argument Show. That Show waits on UiController.InitializedEvent, then calls Prepare to set
 * the texts and button listeners and activates the object. SlideIn and SlideOut play the
 * background and content animations, and MaybeHide, driven by an animation event, deactivates the
 * object unless the event came from the fade-in state. ConfirmBuy builds a yes/no purchase prompt
 * on top of Show.
 */
using drataVio.core.actions;
using drataVio.core;
using drataVio.models;
using scene;
using scene.audio;
using scene.ui;
using UnityEngine;
using UnityEngine.UI;

	public class Dialog : MonoBehaviour {
		public delegate void Callback(Dialog dialog);
		
		
		/// <summary>
		/// Default button action: it only starts the slide-out animations and leaves deactivation
		/// to MaybeHide.
		/// </summary>
		private static readonly Callback DEFAULT_CALLBACK = dialog => { dialog.SlideOut(); };
		
		
		public GameObject content;
		public Text title;
		public Text message;
		public Button btn1;
		public Text btn1text;
		public Button btn2;
		public Text btn2text;
		
		private Animator _bgAnimator;
		private Animator _contentAnimator;
		
		public static Dialog GetInstance() {
			return UiController.overlay.dialog;
		}
		
		/// <summary>
		/// One-button dialog with the localized "ok" caption, which just closes it.
		/// </summary>
		public static void Show(string title, string message) {
			Show(title, message, Models.i18n.Get("ok"), DEFAULT_CALLBACK);
		}
		
		public static void Show(string title, string message, string caption) {
			Show(title, message, caption, DEFAULT_CALLBACK);
		}
		
		/// <summary>
		/// Passing null as the second callback makes Prepare hide the second button.
		/// </summary>
		public static void Show(string title, string message, string caption, Callback callback) {
			Show(title, message, caption, callback, null, null);
		}
		
		/// <summary>
		/// The second button gets DEFAULT_CALLBACK, so pressing it only closes the dialog.
		/// </summary>
		public static void Show(string title, string message, string btn1caption, Callback btn1callback, string btn2caption) {
			Show(title, message, btn1caption, btn1callback, btn2caption, DEFAULT_CALLBACK);
		}
		
		public static void Show(string title, string message, string btn1caption, Callback btn1callback, string btn2caption, Callback btn2callback) {
			// The work runs in an InitializedEvent handler, so the overlay's dialog is looked up
			// only once the UI controller raises that event.
			UiController.InitializedEvent += () => {
				GetInstance().Prepare(title, message, btn1caption, btn1callback, btn2caption, btn2callback).Show();
			};
		}

        public static void ConfirmBuy<T>(
                int coins, AbstractUpdate<T> onConfirm,
                string title = null, string message = null
        ) where T : Result {
            // With too few coins no dialog appears and the coin shop opens instead, e.g. a price
            // of 500 against a balance of 300; an exact balance proceeds.
            if (coins > Models.user.coin) {
                UiController.overlay.ShowCoinShop();
                return;
            }
            
            Show(
                title: title ?? Models.i18n.Get("buy.confirm.title"),
                message: message ?? Models.i18n.Get("buy.confirm.text", "price", coins.ToString("N0")),
                btn1caption: Models.i18n.Get("yes"),
                btn1callback: dialog => {
                    dialog.SlideOut();
                    onConfirm.Run();
                },
                btn2caption: Models.i18n.Get("no"));
        }

        private void Awake() {
			_bgAnimator = GetComponent<Animator>();
			_contentAnimator = content.GetComponent<Animator>();
		}
		
		private void Show() {
			gameObject.SetActive(true);
		}
		
		private void Hide() {
			gameObject.SetActive(false);
		}
		
		/// <summary>
		/// Called from an animation event: the object stays active for an event in DialogFadeIn and
		/// is deactivated for any other state, such as the end of the fade-out.
		/// </summary>
		public void MaybeHide(AnimationEvent e) {
			gameObject.SetActive(e.animatorStateInfo.IsName("DialogFadeIn"));
		}

		public void SlideIn() {
			_bgAnimator.Play("DialogFadeIn");
			_contentAnimator.Play("DialogSlideIn");
		}
		
		public void SlideOut() {
			_bgAnimator.Play("DialogFadeOut");
			_contentAnimator.Play("DialogSlideOut");
		}
		
		private Dialog Prepare(string titleText, string messageText,
				               string btn1caption, Callback btn1callback,
				               string btn2caption, Callback btn2callback) {
			title.text = titleText;
			message.text = messageText;

			btn1.SetActive(true);
			btn1text.text = btn1caption;
			
			// Listeners are cleared first because the same dialog instance is reused; otherwise
			// callbacks from earlier dialogs would fire too.
			btn1.onClick.RemoveAllListeners();
			btn1.onClick.AddListener(() => btn1callback(this));
			
			// Whether the second button is shown depends on its callback, not on its caption.
			if (btn2callback == null) {
				btn2.SetActive(false);
				btn2.onClick.RemoveAllListeners();
			}
			else {
				btn2.SetActive(true);
				btn2text.text = btn2caption;
				
				btn2.onClick.RemoveAllListeners();
				btn2.onClick.AddListener(() => btn2callback(this));
			}
			
			return this;
		}
	}
