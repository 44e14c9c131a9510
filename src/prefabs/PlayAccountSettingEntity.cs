/*
 * Settings row for linking a play-platform account, redrawn on each User change while it is
 * enabled. The button colour and text reflect whether an account is already linked.
 */
using drataVio.core;
using drataVio.models;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
	public class PlayAccountSettingEntity : MonoBehaviour
	{
		public Color buttonColorOn;
		public Color buttonColorOff;
		public Image icon;
		public Sprite googlePlayIcon;
		public Sprite gameCenterIcon;
		public Text labelText;
		public Text buttonText;
		public Image buttonImage;
		public GameObject headline;
		public GameObject button;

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
			headline.SetActive( true );
			button.SetActive( true );
			buttonImage.color = Models.user.hasPlayAccount ? buttonColorOn : buttonColorOff;
			buttonText.text = Models.user.hasPlayAccount ? Models.i18n.Get("connected") : Models.i18n.Get("connect");
			icon.sprite = googlePlayIcon;
			labelText.text = Models.i18n.Get("setting_playAccountGooglePlay");
		}

		public void OnButtonClicked()
		{
			// An already-linked user causes no action, and a null platform from GetPlayPlatform
			// also ends the click.
			if ( Models.user.hasPlayAccount ) return;
			PlayPlatformHelper.PlayPlatform playPlatform = PlayPlatformHelper.GetPlayPlatform();
			
			if ( playPlatform == null ) return;
			// Linking needs the platform to be connected already; otherwise a dialog tells the
			// user Google Play is not connected.
			if ( playPlatform.IsConnected() )
			{
				playPlatform.LinkAccount();
			}
			else
			{
				Dialog.Show(Models.i18n.Get("googlePlayNotConnectedTitle"), Models.i18n.Get("googlePlayNotConnectedText"));
			}
		}
	}
}
