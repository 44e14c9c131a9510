/*
 * Shows a form for entering an email address as the player's credentials. It watches User.Changed
 * only while enabled, to set the button label and fill in a known address. The field turns red or
 * white as the text changes. On click, it runs the AddCredentials action, and the action's
 * callback shows a success dialog and closes the window.
 */
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using scene.ui;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
	public class AddCredentials : FullscreenWindow
	{
		public InputField emailInput;

		public Text buttonText;

		void Awake()
		{
			emailInput.keyboardType = TouchScreenKeyboardType.EmailAddress;
			emailInput.inputType = InputField.InputType.AutoCorrect;
			emailInput.shouldHideMobileInput = false;
		}

		void OnEnable()
		{
			User.Changed += OnUserChanged;
		}

		void OnDisable()
		{
			User.Changed -= OnUserChanged;
		}

		private void OnUserChanged(object sender, ChangedArgs<User> e)
		{
			// Only the new user from the event decides create versus edit, but the field is filled
			// from Models.user.
			if (string.IsNullOrEmpty(e.Now.email))
			{
				buttonText.text = Models.i18n.Get("create");
				return;
			}

			emailInput.text = Models.user.email;
			buttonText.text = Models.i18n.Get("edit");
		}

		public void OnEmailInputChanged()
		{
			// Accepts lengths 5 to 64, which turn the field white again; anything shorter or longer
			// turns it red.
			if (emailInput.text.Length > 4 && emailInput.text.Length <= 64)
			{
				emailInput.GetComponent<Image>().color = Color.white;
				return;
			}
			emailInput.GetComponent<Image>().color = Color.red;
		}

		public void OnAddCredentialsClicked()
		{
			// These are the same bounds as the colour check, so a red field is never sent. For
			// example, "a@bc" (4 characters) returns here silently.
			if (emailInput.text.Length <= 4 || emailInput.text.Length > 64)
			{
				return;
			}

			new drataVio.core.actions.AddCredentials(emailInput.text).Run(a =>
			{
				Dialog.Show(Models.i18n.Get("addCredentialsSuccessfulTitle"), Models.i18n.Get("addCredentialsSuccessfulText"), Models.i18n.Get("ok"));
				scene.ui.UiController.overlay.HideFullscreen();
			});
		}
	}
}
