/*
 * Christmas star progress notice giving how many stars the player has and how many are still
 * needed. Once none are needed, it shows a ready message instead.
 */
using drataVio.core.serverEvent;
using drataVio.models;
using UnityEngine;
using UnityEngine.UI;
using scene.audio;

namespace prefabs
{
	public class XmasStarFeedback : MonoBehaviour
	{
		public Text text;
		private enum StarsType { ARTICLE, NUMBER };

		private XmasStarEvent _event;

		void OnEnable()
		{
			SoundController.PlaySound(Sound.FEEDBACK);
		}

		public void Init(XmasStarEvent e)
		{
			_event = e;

			// The needed text is built first and then replaced when needed is zero or less.
			string needed = Models.i18n.Get("xmasEvent.needed", "needed", GetStarsText(_event.needed, StarsType.NUMBER));
			if (_event.needed <= 0)
			{
				needed = Models.i18n.Get("xmasEvent.ready");
			}

			text.text = Models.i18n.Get("xmasEvent.text", 
				"title", Models.i18n.Get("xmasEvent.title").Bold(),
				"stars", GetStarsText(_event.stars, StarsType.ARTICLE),
				"needed", needed);

			gameObject.SetActive(true);
		}

		/// <summary>
		/// Only a count of exactly 1 uses the singular keys: ARTICLE for the owned stars, NUMBER
		/// for the needed stars. Every other value, including 0 and negatives, uses the plural key
		/// with the number. Example: stars 1 and needed 3 give the article form and the plural "3"
		/// form.
		/// </summary>
		private string GetStarsText(int num, StarsType starsType = StarsType.ARTICLE)
		{
			if (num == 1)
			{
				if (starsType == StarsType.ARTICLE)
				{
					return Models.i18n.Get("xmasEvent.stars.article");
				}
				else
				{
					return Models.i18n.Get("xmasEvent.stars.number.sg");
				}
			}
			else
			{
				return Models.i18n.Get("xmasEvent.stars.number.pl", "num", num);
			}
		}

	}
}
