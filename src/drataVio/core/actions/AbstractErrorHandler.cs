/*
 * Base for request actions that leaves HTTP, JSON and server-error handling, success handling, the
 * form and the binder to subclasses, and makes OnComplete do nothing.
 */
using System;
using System.Runtime.Serialization;
using BestHTTP;
using BestHTTP.Forms;
using Newtonsoft.Json;
using scene;
using UnityEngine;

namespace drataVio.core.actions {
	public abstract class AbstractErrorHandler<T> : RequestAction<T> where T : Result {
		
		public abstract void OnHttpError (HTTPRequest request, HTTPResponse response);
		
		public abstract void OnJsonError (Exception exception);
		
		public abstract void OnError (Response<T> response);

		public abstract SerializationBinder GetBinder ();

		public abstract HTTPFormBase GetForm ();

		public abstract void OnSuccess (Response<T> response);

		public void OnComplete () {
			// nothing to be done
		}
	}
}
