/*
 * Singleton audio player. It plays a requested entry by finding child AudioSources, under the
 * sound, music or ambient parent, whose GameObject name equals the entry's name. Static methods
 * use _instance from Awake and do nothing until _initialized is set and the matching setting is
 * on. Music and ambience remember the child they started so the next request stops it first; sound
 * effects do not. Once the UI reports initialization, the component plays cues for coin and
 * message changes, and reacts to setting toggles by starting default audio or stopping channels,
 * then reapplying mixer mutes.
 */
using UnityEngine;
using UnityEngine.Audio;

using drataVio.models;
using drataVio.models.types;
using scene.ui;

namespace scene.audio
{
	public class SoundController : MonoBehaviour
	{
		/// <summary>
		/// -80 dB is the lowest attenuation a Unity AudioMixer group goes to, so this value means
		/// silence.
		/// </summary>
		public const float VOLUME_OFF = -80;

		/// <summary>
		/// Static, so it stays true for the rest of the session once any Awake has run.
		/// </summary>
		private static bool _initialized = false;

		private static SoundController _instance = null;
		
		public AudioSource soundSource;

		public AudioSource musicSource;
		/// <summary>
		/// Child source last started by PlayMusic, kept so the next PlayMusic or StopMusic can stop
		/// it.
		/// </summary>
		private AudioSource _currentMusic;
		
		public AudioSource ambientSource;
		private AudioSource _currentAmbient;

		public AudioMixer master;
		
		
		
		// Use this for initialization
		void Awake ()
		{
			_instance = this;
			// Subscriptions and the first mixer setup wait for UI initialization, or run
			// immediately if it has already happened.
			UiController.InitializedEvent += delegate()
			{
				//create listeners when events happen 
				ChangeEventSource<Group>.Changed += OnGroupChanged;
				ChangeEventSource<User>.Changed += OnUserChanged;
				Settings.SOUND.Changed += OnSoundSettingChanged;
				Settings.MUSIC.Changed += OnMusicSettingChanged;

				SetChannelVolumes();
			};
			// Set before the default ambient and music calls below, which would otherwise return
			// early.
			_initialized = true;
			
			PlayAmbient(AmbientSound.DEFAULT);
			PlayMusic(MusicTrack.DEFAULT);
		}

		void OnDestroy()
		{
			ChangeEventSource<Group>.Changed -= OnGroupChanged;
			ChangeEventSource<User>.Changed -= OnUserChanged;
			Settings.SOUND.Changed -= OnSoundSettingChanged;
			Settings.MUSIC.Changed -= OnMusicSettingChanged;
		}

		private void SetChannelVolumes()
		{
			// Sound effects and ambience share the SOUND setting; only music follows the MUSIC
			// setting.
			if (!Settings.SOUND.IsEnabled())
			{
				Sound.Mute(master);
				AmbientSound.Mute(master);
			}
			else
			{
				Sound.Unmute(master);
				AmbientSound.Unmute(master);
			}

			if (!Settings.MUSIC.IsEnabled())
			{
				MusicTrack.Mute(master);
			}
			else
			{
				MusicTrack.Unmute(master);
			}
		}
		
		public void Stop(AudioClass toBeStopped)
		{
			//I did not use if/else-if to allow to stop different channels with one call, e.g. Stop(SOUND | AMBIENCE);
			if ((toBeStopped & AudioClass.SOUND) != 0)
			{
				StopSounds();
			}
			
			if ((toBeStopped & AudioClass.AMBIENCE) != 0)
			{
				StopAmbients();
			}

			if ((toBeStopped & AudioClass.MUSIC) != 0)
			{
				StopMusic();
			}
		}


		public static void PlaySound(Sound sound)
		{
			if (!_initialized || !Settings.SOUND.IsEnabled())
			{
				return;
			}
			// Every child with a matching name plays, so duplicates sound together and an unknown
			// name plays nothing.
			foreach (Transform child in _instance.soundSource.transform)
			{
				if (child.name == sound.name)
				{
					child.GetComponent<AudioSource>().Play();
				}
			}
		}

		public static void StopSounds()
		{
			// Stops soundSource and the child sources that PlaySound started.
			_instance.soundSource.Stop();
			foreach (Transform child in _instance.soundSource.transform)
			{
				child.GetComponent<AudioSource>().Stop();
			}
		}

		public void PlayButtonClickSound()
		{
			PlaySound(Sound.BUTTON);
		}

		public static void PlayMusic(MusicTrack track)
		{
			if (!_initialized || !Settings.MUSIC.IsEnabled())
			{
				return;
			}
			//Stop currently playing music
			if (_instance._currentMusic != null && _instance._currentMusic.isPlaying)
			{
				_instance._currentMusic.Stop();
			}

			// If several children match, each plays and only the last one is remembered as
			// _currentMusic.
			foreach (Transform child in _instance.musicSource.transform)
			{
				if (child.name == track.name)
				{
					AudioSource childAudioSource = child.GetComponent<AudioSource>();
					//save for later (e.g. stop the wrong song!)
					_instance._currentMusic = childAudioSource;
					childAudioSource.Play();
				}
			}
		}

		public static void PlayDefaultMusic()
		{
			PlayMusic(MusicTrack.DEFAULT);
		}

		public static void PlayBattleMusic()
		{
			PlayMusic(MusicTrack.BATTLE);
		}

		public static void StopMusic()
		{
			// The parent source is stopped too, in case it plays a clip of its own.
			_instance.musicSource.Stop();
			if (_instance._currentMusic != null) _instance._currentMusic.Stop();
		}

		public static void PlayAmbient(AmbientSound ambient)
		{
			if (!_initialized || !Settings.SOUND.IsEnabled())
			{
				return;
			}
			//Stop currently playing ambience
			if (_instance._currentAmbient != null && _instance._currentAmbient.isPlaying)
			{
				_instance._currentAmbient.Stop();
			}

			foreach (Transform child in _instance.ambientSource.transform)
			{
				if (child.name == ambient.name)
				{
					AudioSource childAudioSource = child.GetComponent<AudioSource>();
					//save for later (e.g. stop the wrong ambience!)
					_instance._currentAmbient = childAudioSource;
					childAudioSource.Play();
				}
			}
		}

		public void PlayDefaultAmbient()
		{
			PlayAmbient(AmbientSound.DEFAULT);
		}

		public static void StopAmbients()
		{
			_instance.ambientSource.Stop();
			if (_instance._currentAmbient != null) _instance._currentAmbient.Stop();
		}

		/* listeners */
		public void OnUserChanged(object sender, ChangedArgs<User> args)
		{
			// Old is null on the first change, so the initial load of the user makes no sound.
			if (args.Old == null) return;
			// Any coin change, gain or loss, plays COINS_SPENT.
			if (args.Now.coin != args.Old.coin)
			{
				PlaySound(Sound.COINS_SPENT);
			}
			// Only a rise in unread messages plays a cue; reading messages lowers the count and
			// stays silent.
			if (args.Now.numUnreadMessages > args.Old.numUnreadMessages)
			{
				PlaySound(Sound.NEW_MESSAGE);
			}
		}

		public void OnGroupChanged(object sender, ChangedArgs<Group> args)
		{
			if (args.Old == null) return;
				if (args.Now.numUnreadMessages > args.Old.numUnreadMessages)
				{
					PlaySound(Sound.NEW_MESSAGE);
				}
		}


		public void OnSoundSettingChanged(object sender, Settings.SettingChangedEvent e)
		{
			// Enabling sound restarts the default ambience; disabling stops ambience and effects
			// in one call through the combined flags; mixer mutes are reapplied in both cases.
			if (e.setting.IsEnabled())
			{
				PlayDefaultAmbient();
			} 
			else
			{
				Stop(AudioClass.AMBIENCE | AudioClass.SOUND);
			}
			SetChannelVolumes();
		}

		public void OnMusicSettingChanged(object sender, Settings.SettingChangedEvent e)
		{
			if (e.setting.IsEnabled())
			{
				PlayDefaultMusic();
			}
			else
			{
				Stop(AudioClass.MUSIC);
			}
			SetChannelVolumes();
		}
	}
}
