/*
 * Names a music track and provides shared DEFAULT and BATTLE instances. Mutes the mixer's musicVol
 * parameter at -80 or unmutes it.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace scene.audio
{
    public class MusicTrack
    {
        public MusicTrack(string name)
        {
            this.name = name;
        }

        public static MusicTrack DEFAULT = new MusicTrack("default");

        public static MusicTrack BATTLE = new MusicTrack("battle");

        private const float VOLUME_MAX = -8;
        private const float VOLUME_BATTLE = -14;
        private const string VOLUME_NAME = "musicVol";

        public string name;

        public static void Mute(AudioMixer mixer)
        {
            mixer.SetFloat(VOLUME_NAME, -80);
        }

        public static void Unmute(AudioMixer mixer)
        {
            // Unmuting restores VOLUME_MAX, which is -8, rather than 0.
            mixer.SetFloat(VOLUME_NAME, VOLUME_MAX);
        }
    }
}
