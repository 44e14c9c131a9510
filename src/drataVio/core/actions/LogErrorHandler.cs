/*
 * Handles a request's failures. It always logs to the Unity console. A JSON failure also shows the
 * app's internal JSON error. A server-reported error also shows a localized error dialog when
 * localization is loaded.
 */
using System;
using System.Runtime.Serialization;
using BestHTTP;
using BestHTTP.Forms;
using UnityEngine;

namespace drataVio.core.actions {
    public sealed class LogErrorHandler<T> : AbstractErrorHandler<T> where T : Result {
        public LogErrorHandler() {
        }

        public override void OnHttpError(HTTPRequest request, HTTPResponse response) {
            // A null response is logged as "timeout"; otherwise the HTTP status code is logged
            // along with the request state.
            Debug.LogError("http error - " + "status = " + (response == null ? "timeout" : response.StatusCode.ToString()) + " state = " + request.State);
        }

        public override void OnJsonError(Exception exception) {
            Debug.LogError("json error - " + exception.Message);
            App.instance.ShowInternalJsonError();
        }

        public override void OnError(Response<T> response) {
			Debug.LogError ("error - " + response.result.msg);
			// Without the localization model no dialog title can be built, so the error is only
			// logged.
			if (models.Models.i18n == null) return;
            // The server's own message is shown as-is when present; otherwise a generic localized
            // server error is shown.
            if (!string.IsNullOrEmpty(response.result.msg)) {
                Dialog.Show(models.Models.i18n.Get("error"), response.result.msg); 
            }
            else {
                Dialog.Show(models.Models.i18n.Get("error"), models.Models.i18n.Get("errServerGeneral"));
            }
        }

        // An error handler has no form, binder or success of its own.
        public override SerializationBinder GetBinder() {
            return null;
        }

        public override HTTPFormBase GetForm() {
            return null;
        }

        public override void OnSuccess(Response<T> response) {
        }
    }
}
