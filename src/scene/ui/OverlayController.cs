/*
 * Holds the overlay widgets and offers entry points that open shop pages, build pages, the coin
 * shop and fullscreen windows. Shop and build pages play the window-open sound first. The feedback
 * widget registers its events only once the UI reports it is initialized.
 */
using UnityEngine;
using UnityEngine.UI;

using drataVio.tutorial;
using prefabs;
using scene.audio;

namespace scene.ui
{
	public class OverlayController : MonoBehaviour
	{
		public Dialog dialog;
		public prefabs.Shop shop;
		public prefabs.Build build;
		public FullscreenWindowController fullscreenWindow;
		public FeedbackController feedback;
		public SectorLiberation sectorLiberation;
		public GroupWarResult groupWarResult;
		public prefabs.BattleReport battleReport;
		public PaymentPopup paymentPopup;

		private void OnEnable()
		{
			// Runs immediately if the UI is already initialized, otherwise waits; each enable adds
			// another registration call.
			UiController.InitializedEvent += delegate()
			{
				feedback.RegisterEvents();
			};
		}

		public void ShowShop(string pageTag)
		{
			SoundController.PlaySound(Sound.WINDOW_OPEN);
			shop.ShowPage(pageTag);
		}

		public void ShowBuild(string pageTag)
		{
			SoundController.PlaySound(Sound.WINDOW_OPEN);
			build.ShowPage(pageTag);
		}

		public void ShowCoinShop()
		{
			// Unlike ShowShop, this plays no sound, and it queues the shop tutorial step after
			// opening the coins page.
			shop.ShowPage("shop_coins");
			feedback.AddTutorialStep(Tutorial.ShopStep()).Show();
		}

		public void ShowFullscreen<T>(string tag, FullscreenWindowController.FullscreenWindowInit<T> fullscreenWindowInit) where T : FullscreenWindow
		{
			fullscreenWindow.Show<T>(tag, fullscreenWindowInit);
		}

		public void ShowFullscreen(string tag)
		{
			fullscreenWindow.Show(tag);
		}

		public void HideFullscreen()
		{
			fullscreenWindow.Hide();
		}

	}
}
