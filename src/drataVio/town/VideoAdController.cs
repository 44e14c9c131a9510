/*
 * Shows this object only while the user model holds a next video token. The subscription spans
 * Start to OnDestroy, so the object keeps listening while hidden.
 */
using drataVio.models;
using UnityEngine;

namespace drataVio.town {
    public class VideoAdController : MonoBehaviour {
        void Start () {

            ChangeEventSource<User>.Changed += OnUserChanged;
            
        }

        void OnDestroy () {

            ChangeEventSource<User>.Changed -= OnUserChanged;

        }

        private void OnUserChanged(object sender, ChangedArgs<User> args) {

            gameObject.SetActive(args.Now.nextVideoToken != null);

        }
    }
}
