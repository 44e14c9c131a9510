/*
 * Forwards a content-window request, by tag, to the static Window.Show.
 */
using UnityEngine;

namespace scene.ui
{
	public class ContentController : MonoBehaviour
	{
		public prefabs.Window window;
		
		/* interface */
		public void ShowWindow(string contentTag)
		{
			prefabs.Window.Show(contentTag);
		}
	}
}
