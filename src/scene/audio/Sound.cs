/*
 * Names a sound effect and mutes or unmutes the mixer's soundVol parameter by writing -80 or
 * VOLUME_MAX.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace scene.audio
{
    public class Sound
    {
        public Sound(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// Each predefined effect carries only a name string. Because these shared instances are
        /// readonly, they cannot be reassigned; GameController's ToggleMap plays WINDOW_OPEN.
        /// </summary>
        public static readonly Sound BUTTON = new Sound("buttonClick");
        public static readonly Sound WINDOW_OPEN = new Sound("windowOpen");
        public static readonly Sound WINDOW_CLOSE = new Sound("windowClose");
        public static readonly Sound TRANSFER_WARES = new Sound("transferWares");
        public static readonly Sound COINS_SPENT = new Sound("coinsSpent");
        public static readonly Sound NEW_MESSAGE = new Sound("newMessage");
        public static readonly Sound FEEDBACK = new Sound("feedback");
        public static readonly Sound VICTORY = new Sound("victory");
        public static readonly Sound DEFEAT = new Sound("defeat");

        private const float VOLUME_MAX = -0.0f;
        private const string VOLUME_NAME = "soundVol";

        public string name;

        public static void Mute(AudioMixer mixer)
        {
            mixer.SetFloat(VOLUME_NAME, -80);
        }

        public static void Unmute(AudioMixer mixer)
        {
            // VOLUME_MAX is -0.0f, which compares equal to 0, so unmuting sets the parameter to
            // zero.
            mixer.SetFloat(VOLUME_NAME, VOLUME_MAX);
        }
    }
}
