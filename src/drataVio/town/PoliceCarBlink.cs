using UnityEngine;

namespace drataVio.town {
    public class PoliceCarBlink : MonoBehaviour {

        public Light redLight;
        public Light blueLight;

        /// <summary>
        /// Lights start opposite and flip together every half second, so exactly one is on at a
        /// time.
        /// </summary>
        private void Start() {
            
            redLight.enabled = false;
            blueLight.enabled = true;
            InvokeRepeating("BlinkingRed", 0.0f, 0.5f);
            
        }

        private void BlinkingRed() {

            redLight.enabled = !redLight.enabled;
            blueLight.enabled = !blueLight.enabled;

        }
        
    }
}
