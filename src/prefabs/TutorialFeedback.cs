/*
 * Shows a tutorial step's text next to either the male or the female speaker image, and plays a
 * sound unless the step sets noSound.
 */
using UnityEngine;
using drataVio.tutorial;
using UnityEngine.UI;
using scene.audio;
using drataVio.core;

namespace prefabs
{
	public class TutorialFeedback : MonoBehaviour
	{
		public Text text;
		public Image guy;
		public Image girl;

		private ATutorialStep _step;

		void OnEnable()
		{
			if (!_step.noSound)
			{
				SoundController.PlaySound(Sound.FEEDBACK);
			}
		}

		public void SetData(ATutorialStep step)
		{
			_step = step;

			text.text = _step.text;

			// The step is continued when the panel is queued, not when it is displayed.
			_step.Continue();

			// _step is already set here, so OnEnable can read noSound.
			gameObject.SetActive(true);

			guy.SetActive(!step.useFemaleSpeaker);
			girl.SetActive(step.useFemaleSpeaker);
		}

	}
}
