/*
 * Spins the icon 81 degrees per second about z and opens the rewarded-ads window on click.
 */
using UnityEngine;
using UnityEngine.UI;

namespace drataVio.town {
	public class VideoAdIcon : MonoBehaviour {
		
		void Update () {
			
			transform.Rotate(0, 0, Time.deltaTime * 81);

		}

		public void OnClick() {
			
			prefabs.Window.Show("rewardedAds");

		}

	}
}
