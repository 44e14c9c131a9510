using System.Collections.Generic;
using scene.audio;
using scene.ui;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
	/// <summary>
	/// The content window: shows one of its pages at a time, each found by its GameObject tag;
	/// tab pages are found inside their PageCollection. The static calls use the window of
	/// UiController.content.
	/// </summary>
	public class Window : MonoBehaviour
	{
		public delegate void PageInit<T>(T page) where T : Page;

		public Text title;
		public List<Page> pages;

		/// <summary>
		/// The page or page collection on screen, and the tags shown now and before it.
		/// </summary>
		private Page _current;
		private string _tag;
		private string _previousTag;

		private static Window instance { get { return UiController.content.window; } }

		public static void Show(string tag)
		{
			instance.ShowPage<Page>(tag, null);
		}

		/// <summary>
		/// init runs before the page's OnEnable; a page already open is closed and opened again,
		/// so init and OnEnable run anew.
		/// </summary>
		public static void Show<T>(string tag, PageInit<T> init) where T : Page
		{
			instance.ShowPage(tag, init);
		}

		/// <summary>
		/// Closes the window, with the close sound when playSound is set.
		/// </summary>
		public static void Hide(bool playSound)
		{
			if (playSound)
			{
				SoundController.PlaySound(Sound.WINDOW_CLOSE);
			}
			instance.HideWindow();
		}

		public static bool IsVisible()
		{
			return instance.gameObject.activeSelf;
		}

		public void HideWindow()
		{
			_tag = null;
			_previousTag = null;
			gameObject.SetActive(false);
		}

		public void HidePage(Page page)
		{
			if (page != _current && !(_current is PageCollection && page.tag == _tag))
			{
				page.gameObject.SetActive(false);
				return;
			}
			string previousTag = _previousTag;
			if (previousTag == null)
			{
				HideWindow();
				return;
			}
			ShowPage<Page>(previousTag, null);
			_previousTag = null;
		}

		private void ShowPage<T>(string tag, PageInit<T> init) where T : Page
		{
			Page shown = null;
			Page page = null;
			foreach (Page p in pages)
			{
				PageCollection collection = p as PageCollection;
				if (p.tag == tag)
				{
					shown = page = p;
				}
				else if (collection != null && collection.Find(tag) != null)
				{
					shown = p;
					page = collection.Find(tag);
				}
				if (shown != null) break;
			}
			if (_current != null && _current != shown)
			{
				_current.gameObject.SetActive(false);
			}
			if (_tag != tag)
			{
				_previousTag = _tag;
				_tag = tag;
			}
			_current = shown;

			page.gameObject.SetActive(false);
			if (init != null)
			{
				init((T) page);
			}
			if (shown is PageCollection)
			{
				((PageCollection) shown).Select(page as TabPage);
			}
			shown.gameObject.SetActive(true);

			if (!gameObject.activeSelf)
			{
				SoundController.PlaySound(Sound.WINDOW_OPEN);
				gameObject.SetActive(true);
			}
			title.text = shown.GetTitle();
		}
	}
}
