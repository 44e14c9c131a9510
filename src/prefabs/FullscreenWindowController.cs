using System.Collections.Generic;
using UnityEngine;

namespace prefabs
{
	/// <summary>
	/// Shows one full-screen window at a time; showing another replaces the current one.
	/// </summary>
	public class FullscreenWindowController : MonoBehaviour
	{
		public delegate void FullscreenWindowInit<T>(T window) where T : FullscreenWindow;

		public List<FullscreenWindow> windows;

		private FullscreenWindow _active;

		/// <summary>
		/// Tag of the window on screen; null when none is.
		/// </summary>
		public string activeTag { get; private set; }

		public void Show(string tag)
		{
			Show<FullscreenWindow>(tag, null);
		}

		public void Show<T>(string tag, FullscreenWindowInit<T> init) where T : FullscreenWindow
		{
			Open(windows.Find(w => w.GetTag() == tag), init);
		}

		/// <summary>
		/// init runs before the window's OnEnable, also when the window is already open.
		/// </summary>
		public void Open<T>(FullscreenWindow window, FullscreenWindowInit<T> init) where T : FullscreenWindow
		{
			if (_active != null && _active != window)
			{
				_active.gameObject.SetActive(false);
			}
			window.gameObject.SetActive(false);
			if (init != null)
			{
				init((T) window);
			}
			_active = window;
			activeTag = window.GetTag();
			window.gameObject.SetActive(true);
		}

		public void Hide()
		{
			if (_active != null)
			{
				_active.gameObject.SetActive(false);
			}
			_active = null;
			activeTag = null;
		}
	}
}
