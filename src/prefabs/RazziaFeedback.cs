/*
 * Loss notice for transport patrols and raids that plays a sound when enabled.
 */
using drataVio.models;
using UnityEngine;
using UnityEngine.UI;
using scene.audio;

namespace prefabs
{
	public class RazziaFeedback : MonoBehaviour
	{
		public Text text;

		void OnEnable()
		{
			SoundController.PlaySound(Sound.FEEDBACK);
		}

		public void SetData(string type, string wareType, int amount)
		{
			// type picks the message key, either "patrol" or "razzia". The lost wares and amount
			// are inserted in bold red.
			text.text = Models.i18n.Get("feedback.message." + type, "loss", Models.i18n.Get("outpost.tradeWare." + wareType, "num", amount).Bold().Color("#C35F5F"));

			gameObject.SetActive(true);
		}

	}
}
