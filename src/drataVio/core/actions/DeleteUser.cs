/*
 * Sends deleteUser and quits the application once the request succeeds.
 */
using scene.ui;
using UnityEngine;

namespace drataVio.core.actions {
    public class DeleteUser : AbstractUpdate<DefaultResult> {

        public DeleteUser() : base("deleteUser") {
        }

        /// <summary>
        /// Quit runs only on success; an error leaves the application running.
        /// </summary>
        protected override void OnSuccess(DefaultResult result) {
            base.OnSuccess(result);
            Application.Quit();
        }
    }
}
