/*
 * Shows the Christmas container whenever the user model has an xmas event, and shows the reward
 * indicator once stars reach starsNeeded. It listens for user changes from Start until OnDestroy.
 */
using drataVio.models;
using UnityEngine;

namespace scene {
    public class SpecialEventsController : MonoBehaviour {

        public GameObject xmasContainer;
        public GameObject xmasRewardIndicator;
        
        private void Start() {
            
            ChangeEventSource<User>.Changed += OnUserChanged;
            
        }

        private void OnDestroy() {

            ChangeEventSource<User>.Changed -= OnUserChanged;

        }

        private void OnUserChanged(object sender, ChangedArgs<User> args) {
            
            SetXmas(args.Now.xmasEvent);
            
        }

        private void SetXmas(User.XmasEvent e) {

            xmasContainer.SetActive(e != null);

            // With no event, the indicator keeps whatever state it last had.
            if (e != null)
                xmasRewardIndicator.SetActive(e.stars >= e.starsNeeded);

        }

    }
}
