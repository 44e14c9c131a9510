using drataVio.models;
using scene.ui;
using UnityEngine;

namespace prefabs
{
	/// <summary>
	/// A page of the content window, registered there under its GameObject tag. Pages fill
	/// themselves in their own OnEnable, so the base uses no Unity messages.
	/// </summary>
	public class Page : MonoBehaviour
	{
		/// <summary>
		/// Window header; a page without its own title shows the localized text of its tag.
		/// </summary>
		public virtual string GetTitle()
		{
			return Models.i18n.Get(tag);
		}

		/// <summary>
		/// Closes this page: the window goes back to the page shown before it, or closes when
		/// there is none.
		/// </summary>
		public void Hide()
		{
			UiController.content.window.HidePage(this);
		}
	}
}
