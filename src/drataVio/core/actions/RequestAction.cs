using System;
using System.Runtime.Serialization;
using BestHTTP;
using BestHTTP.Forms;

namespace drataVio.core.actions {
	/// <summary>
	/// What App needs of a request: its form, the binder for the reply's types and the reply's
	/// outcomes.
	/// </summary>
	public interface RequestAction<T> where T : Result {

		SerializationBinder GetBinder ();

		HTTPFormBase GetForm ();

		void OnHttpError (HTTPRequest request, HTTPResponse response);

		void OnJsonError (Exception exception);

		void OnError (Response<T> response);

		void OnSuccess (Response<T> response);
	}
}
