using System.Collections.Generic;
using UnityEngine;

namespace prefabs
{
	/// <summary>
	/// The build overlay: shows the one of its pages that has the given tag.
	/// </summary>
	public class Build : MonoBehaviour
	{
		public List<Page> pages;

		public void ShowPage(string pageTag)
		{
			foreach (Page page in pages)
			{
				page.gameObject.SetActive(page.tag == pageTag);
			}
			gameObject.SetActive(true);
		}
	}
}
