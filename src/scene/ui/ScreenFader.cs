/*
 * Fades a full-screen image, either clear to black to clear or black to clear. It calls an
 * optional callback at the moment the screen is fully black, then deactivates its own GameObject.
 * Being active doubles as the running flag.
 */
using System.Collections;
using drataVio.core;
using UnityEngine;
using UnityEngine.UI;

namespace scene.ui
{
	public class ScreenFader : MonoBehaviour
	{
		public delegate void BlackFinishedDelegate();

		/// <summary>
		/// Fraction of a fade phase per second, so each phase takes about 1/1.8, roughly 0.56
		/// seconds.
		/// </summary>
		public const float FADE_SPEED = 1.8f;

		public Image background;

		private IEnumerator AnimateClearBlackClear(BlackFinishedDelegate blackFinishedDelegate)
		{
			background.color = Color.clear;
			bool fadeToBlackFinished = false;
			float progress = 0;

			// Color.Lerp clamps its factor at 1, so once progress passes 1 the colour is exactly
			// clear and the loop ends.
			while (!fadeToBlackFinished || background.color != Color.clear)
			{
				progress += FADE_SPEED *Time.deltaTime;

				if (!fadeToBlackFinished)
				{
					background.color = Color.Lerp(Color.clear, Color.black, progress);

					if (progress >= 1)
					{
						fadeToBlackFinished = true;
						progress = 0;

						// The callback runs while the screen is fully opaque, so changes it makes
						// are hidden.
						if (blackFinishedDelegate != null)
							blackFinishedDelegate();

						// Holds the black screen for 0.1 seconds before fading back.
						yield return new WaitForSeconds(0.1f); 
					}
				}
				else
				{
					background.color = Color.Lerp(Color.black, Color.clear, progress);
				}

				yield return null;
			}

			gameObject.SetActive(false);
			yield break;
		}

		private IEnumerator AnimateBlackClear(BlackFinishedDelegate blackFinishedDelegate)
		{
			background.color = Color.black;
			float progress = 0;

			// The screen starts black, so the callback runs before any fading.
			if (blackFinishedDelegate != null)
				blackFinishedDelegate();

			while (background.color != Color.clear)
			{
				progress += FADE_SPEED* Time.deltaTime;

				background.color = Color.Lerp(Color.black, Color.clear, progress);

				yield return null;
			}

			gameObject.SetActive(false);
			yield break;
		}

		public void StartAnimation(BlackFinishedDelegate blackFinishedDelegate = null, bool skipBlackFade = false)
		{
			// While a fade runs the object is active, so further calls are ignored and their
			// callbacks never run.
			if(gameObject.activeSelf) return;
			
			gameObject.SetActive(true);
			
			if (skipBlackFade)
				StartCoroutine(AnimateBlackClear(blackFinishedDelegate));
			else
				StartCoroutine(AnimateClearBlackClear(blackFinishedDelegate));
		}

	}
}
