/*
 * Sends "logoutUser" and quits the application once the server confirms.
 */
using drataVio.models;
using UnityEngine;

namespace drataVio.core.actions {
	public class LogoutUser : AbstractUpdate<DefaultResult> {
        public LogoutUser() : 
			base("logoutUser") { 
        }

        protected override void OnSuccess(DefaultResult result) {
            Application.Quit();
        }
    }
}
