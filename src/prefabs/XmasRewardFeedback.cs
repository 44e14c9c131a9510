/*
 * Christmas reward notice that picks a sprite by the reward's class and type, builds a localized
 * reward text, then activates itself. Sprites come from the inspector array and are looked up by
 * sprite name.
 */
using System;
using System.Collections.Generic;
using drataVio.core.serverEvent;
using drataVio.models;
using UnityEngine;
using UnityEngine.UI;
using scene.audio;

namespace prefabs
{
	public class XmasRewardFeedback : MonoBehaviour
	{
		public Text text;
		public Image image;
		public Sprite[] sprites;

		private readonly Dictionary<string, Sprite> _sprites = new Dictionary<string, Sprite>();

		void OnEnable()
		{
			SoundController.PlaySound(Sound.FEEDBACK);
		}

		public void Init(XmasRewardEvent e)
		{
			image.sprite = GetSprite(e);
			text.text = GetRewardText(e.clazz, e.type, e.num);

			gameObject.SetActive(true);
		}

		private Sprite GetSprite(XmasRewardEvent e)
		{
			// The name index is built once, on first use. A duplicate sprite name makes Add throw.
			// Example: class "booster" and type "x" look up the name "booster_x", and a missing
			// name throws KeyNotFoundException.
			if (_sprites.Count == 0)
			{
				foreach (Sprite s in sprites)
				{
					_sprites.Add(s.name, s);
				}
			}

			return _sprites[e.clazz + "_" + e.type];
		}

		/// <summary>
		/// Only booster, duration and avatar are handled. Booster shows the count, duration ignores
		/// num, and avatar parses type as an integer key into avatarItems and adds a small italic
		/// hint.
		/// </summary>
		private string GetRewardText(string clazz, string type, int num)
		{
			switch (clazz)
			{
				case "booster":
					return Models.i18n.Get("xmasEvent.reward.booster", "name", Models.i18n.Get("booster_" + type + "_title").Bold().Color("#01ADEF"), "num", num);
				case "duration":
					return Models.i18n.Get("xmasEvent.reward.duration", "name", Models.i18n.Get("shop_items_duration_title_" + type).Bold().Color("#01ADEF"));
				case "avatar":
					return Models.i18n.Get("xmasEvent.reward.avatar", "name", Models.con.avatarItems[int.Parse(type)].name.Bold().Color("#01ADEF"), "hint", Models.i18n.Get("xmasEvent.reward.avatar.hint").Size(24).Italic());
				default:
					// Any other class throws, so Init stops before the panel is activated.
					throw new ArgumentException("xmasReward: class '" + clazz + "' not supported");
			}
		}

	}
}
