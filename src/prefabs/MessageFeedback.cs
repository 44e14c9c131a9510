/*
 * Shows a text message and runs an optional callback each time the panel is enabled.
 * FeedbackController uses this to play sounds for plain messages.
 */
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
	public class MessageFeedback : MonoBehaviour
	{
		public Text text;

		private FeedbackController.Callback _callback;

		void OnEnable()
		{
			if (_callback != null)
			{
				_callback();
			}
		}

		public void SetData(string message, FeedbackController.Callback callback)
		{
			text.text = message;
			_callback = callback;
		}
	}
}
