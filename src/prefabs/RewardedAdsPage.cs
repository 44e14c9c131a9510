/*
 * Page offering up to three rewarded videos, with one AdButton per slot, enabled for as many slots
 * as the user has video tokens. The buttons are rebuilt on each User change while the page is
 * enabled. A click plays the rewarded video when a token exists and an ad is ready. A finished
 * view redeems the next token with GetVideoCoins, and a skip shows an error.
 */
using System;
using System.Linq;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using scene.audio;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

namespace prefabs
{
	public class RewardedAdsPage : Page
	{
		const int _maxTokenNum = 3;

		public GameObject _content;
		public GameObject _adButtonPrefab;
		public Text _txtDescription;
		public Text _txtInfo;

		void OnEnable()
		{
			ChangeEventSource<User>.Changed += OnUserChanged;
		}

		void OnDisable()
		{
			ChangeEventSource<User>.Changed -= OnUserChanged;
		}

		void OnUserChanged( object sender, ChangedArgs<User> args )
		{
			RefreshDisplay();
		}

		void RefreshDisplay()
		{
			Clear();
			int numTokens = Models.user.videoTokens.Count;
			for ( int i = 1; i <= _maxTokenNum; i++ )
			{
				AdButton btn = _content.AddInstance<AdButton>( _adButtonPrefab );
				btn.onClick.AddListener( ShowAd );
				// Slot i is enabled only when the user has at least i tokens; for example, 2
				// tokens enable the first two of three buttons.
				btn.interactable = numTokens >= i;
			}

			_txtInfo.text = Models.i18n.Get( "rewardedAds.info", "num", numTokens );
			_txtDescription.text = Models.i18n.Get( "rewardedAds.description", "num", Models.con.game.videoCoins );
		}

		void Clear()
		{
			// ToList copies the children before the loop destroys them, and ShowAd is unhooked
			// from each button before it goes.
			foreach ( var button in _content.Children().ToList() )
			{
				button.GetComponent<Button>().onClick.RemoveListener( ShowAd );
				Destroy( button );
			}
		}

		public override string GetTitle()
		{
			return Models.i18n.Get( "rewardedAds" );
		}

		public void ShowAd()
		{
			SoundController.PlaySound( Sound.BUTTON );
			if ( Models.user.nextVideoToken != null && Advertisement.IsReady( "rewardedVideo" ) )
			{
				try
				{
					// Only Finished and Skipped are handled; any other result, such as Failed,
					// passes through the switch without action.
					Advertisement.Show( "rewardedVideo", new ShowOptions { resultCallback = result => {
						switch ( result )
						{
							case ShowResult.Finished:
								OnAdFinished();
								break;
							case ShowResult.Skipped:
								OnAdSkipped();
								break;
						}
					}} );
				}
				catch ( Exception e )
				{
					Debug.Log( e.Message );
				}
			}
			else
			{
				Dialog.Show( Models.i18n.Get( "error" ), Models.i18n.Get( "rewardedAds.noTokens" ) );
			}
		}

		void OnAdFinished()
		{
			string token = Models.user.nextVideoToken;
			// A null token at this point skips the coin request entirely.
			if ( token != null )
			{
				new GetVideoCoins( token ).Run();
			}
		}

		void OnAdSkipped()
		{
			Dialog.Show( Models.i18n.Get( "error" ), Models.i18n.Get( "rewardedAds.errorSkip" ) );
		}
	}
}
