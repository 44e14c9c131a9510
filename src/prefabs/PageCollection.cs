using System.Collections.Generic;

namespace prefabs
{
	/// <summary>
	/// Tab pages shown one at a time; buttons[i] is the tab button of pages[i]. Registered in
	/// the window like a page: its own tag shows the current (or first enabled) tab, a tab's tag
	/// shows that tab.
	/// </summary>
	public class PageCollection : Page
	{
		public class Tab
		{
			private readonly TabPage _page;

			public Tab(TabPage page)
			{
				_page = page;
			}

			public void OnTabClick()
			{
				Window.Show(_page.tag);
			}
		}

		public List<TabPage> pages;
		public List<TabButton> buttons;

		private TabPage _current;

		void Awake()
		{
			for (int i = 0; i < buttons.Count; i++)
			{
				buttons[i].RegisterTarget(new Tab(pages[i]));
			}
		}

		public override string GetTitle()
		{
			return _current != null ? _current.GetTitle() : base.GetTitle();
		}

		public TabPage Find(string pageTag)
		{
			return pages.Find(p => p.tag == pageTag);
		}

		/// <summary>
		/// Activates page and deactivates the other tabs; null keeps the current tab while it is
		/// enabled, else takes the first enabled one.
		/// </summary>
		public void Select(TabPage page)
		{
			if (page == null)
			{
				page = _current != null && _current.IsEnabled() ? _current : pages.Find(p => p.IsEnabled());
			}
			_current = page;

			for (int i = 0; i < pages.Count; i++)
			{
				pages[i].gameObject.SetActive(pages[i] == page);
				buttons[i].gameObject.SetActive(pages[i].IsEnabled());
				buttons[i].SetActive(pages[i] == page);
			}
		}
	}
}
