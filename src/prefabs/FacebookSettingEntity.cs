/*
 * Settings row showing whether the user has Facebook linked, redrawn on each User change while it
 * is enabled. When not linked, a click fetches an access token and sends it with
 * AddCredentialsFacebook. In that action's callback, it shows a success dialog and redraws the
 * row.
 */
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
	public class FacebookSettingEntity : MonoBehaviour
	{	
		public Color buttonColorOn;
		public Color buttonColorOff;
		public Text labelText;
		public Text buttonText;
		public Image buttonImage;

		void OnEnable()
		{
			ChangeEventSource<User>.Changed += OnUserChanged; 
		}

		void OnDisable()
		{
			ChangeEventSource<User>.Changed -= OnUserChanged;
		}

		void OnUserChanged( object sender, ChangedArgs<User> e )
		{
			Refresh();
		}

		void Refresh()
		{		
			buttonImage.color = Models.user.hasFacebook ? buttonColorOn : buttonColorOff;
			buttonText.text = Models.user.hasFacebook ? Models.i18n.Get("connected") : Models.i18n.Get("connect");
			labelText.text = Models.i18n.Get("setting_facebook");
		}

		public void OnButtonClicked()
		{
			// When Facebook is already linked, a click does nothing.
			if ( !Models.user.hasFacebook )
			{
				FacebookHelper.GetAccessToken( delegate(string accessToken) {
					// A null or empty token stops the flow before any credentials request is made.
					if ( !string.IsNullOrEmpty( accessToken ) )
					{
						new AddCredentialsFacebook( accessToken ).Run( delegate( DefaultResult result ) {
							Dialog.Show( Models.i18n.Get( "addFacebookCredentialsSuccessfulTitle" ), Models.i18n.Get( "addFacebookCredentialsSuccessfulText" ), Models.i18n.Get( "ok" ) );
							Refresh();
						});
					}
				});
			}
		}
	}
}
