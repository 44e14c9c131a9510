/*
 * Sends "resetUser", runs the base success handling, then quits the application.
 */
using drataVio.models;
using UnityEngine;

namespace drataVio.core.actions {
	public class ResetUser : AbstractUpdate<DefaultResult> {
		public ResetUser() : 
			base("resetUser") { 
		}
		protected override void OnSuccess(DefaultResult result) {
			base.OnSuccess(result);
			Application.Quit();
		}
	}
}
