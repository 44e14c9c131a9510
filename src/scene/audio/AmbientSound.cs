/*
 * Names an ambient sound setting and switches the mixer's exposed ambientVol parameter between -80
 * when muted and 0 when unmuted. DEFAULT is a shared instance named default.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace scene.audio
{
    public class AmbientSound
    {
        public AmbientSound(string name)
        {
            this.name = name;
        }

        public static AmbientSound DEFAULT = new AmbientSound("default");

        private const float VOLUME_MAX = 0.0f;
        private const string VOLUME_NAME = "ambientVol";

        public string name;

        public static void Mute(AudioMixer mixer)
        {
            mixer.SetFloat(VOLUME_NAME, -80);
        }

        public static void Unmute(AudioMixer mixer)
        {
            mixer.SetFloat(VOLUME_NAME, 0);
        }
    }
}
