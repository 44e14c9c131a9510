using scene.ui;
using UnityEngine;

namespace prefabs
{
	/// <summary>
	/// A window of the FullscreenWindowController, shown under its tag (its GameObject tag unless
	/// a subclass says otherwise).
	/// </summary>
	public class FullscreenWindow : MonoBehaviour
	{
		public virtual string GetTag()
		{
			return tag;
		}

		/// <summary>
		/// Opens through the controller so that its activeTag names this window.
		/// </summary>
		public void Show()
		{
			UiController.overlay.fullscreenWindow.Open<FullscreenWindow>(this, null);
		}
	}
}
