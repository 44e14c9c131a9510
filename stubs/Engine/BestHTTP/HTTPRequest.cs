// Stand-in for the BestHTTP client: a small working HTTP client on System.Net.Http. Send() does the request on a
// background task and calls back on the frame loop (UnityEngine.EngineLoop.RunOnMainThread) with the response, or
// with a null response and State set (ConnectionTimedOut, TimedOut, Error) when no reply came.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BestHTTP.Forms;
using UnityEngine;

namespace BestHTTP {
	public enum HTTPMethods { Get, Head, Post, Put, Delete, Patch }

	public enum HTTPRequestStates { Initial, Queued, Processing, Finished, Error, Aborted, ConnectionTimedOut, TimedOut }

	public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

	public class HTTPRequest {
		readonly OnRequestFinishedDelegate _callback;
		HTTPFormBase _form;

		public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback) {
			Uri = uri;
			MethodType = methodType;
			_callback = callback;
		}

		public Uri Uri { get; private set; }
		public HTTPMethods MethodType { get; private set; }
		public TimeSpan ConnectTimeout { get; set; } = TimeSpan.FromSeconds(20);
		public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(60);
		public HTTPRequestStates State { get; private set; } = HTTPRequestStates.Initial;
		// Why the request failed, when State is Error.
		public Exception Exception { get; private set; }

		public void SetForm(HTTPFormBase form) {
			_form = form;
		}

		public HTTPRequest Send() {
			State = HTTPRequestStates.Processing;
			Task.Run(Run);
			return this;
		}

		async Task Run() {
			HTTPResponse response = null;
			HTTPRequestStates state;
			Exception exception = null;
			using (var timeout = new CancellationTokenSource(Timeout)) {
				try {
					using (var handler = new SocketsHttpHandler { ConnectTimeout = ConnectTimeout })
					using (var client = new HttpClient(handler) { Timeout = System.Threading.Timeout.InfiniteTimeSpan })
					using (var message = new HttpRequestMessage(new HttpMethod(MethodType.ToString().ToUpperInvariant()), Uri)) {
						if (_form != null) message.Content = _form.ToContent();
						using (HttpResponseMessage reply = await client.SendAsync(message, timeout.Token)) {
							byte[] data = await reply.Content.ReadAsByteArrayAsync(timeout.Token);
							response = new HTTPResponse((int) reply.StatusCode, reply.ReasonPhrase, data);
							foreach (var header in reply.Headers) response.AddHeader(header.Key, header.Value);
							foreach (var header in reply.Content.Headers) response.AddHeader(header.Key, header.Value);
							state = HTTPRequestStates.Finished;
						}
					}
				} catch (Exception e) {
					exception = e;
					if (timeout.IsCancellationRequested) state = HTTPRequestStates.TimedOut;
					else if (IsTimeout(e)) state = HTTPRequestStates.ConnectionTimedOut;
					else state = HTTPRequestStates.Error;
				}
			}
			EngineLoop.RunOnMainThread(() => {
				State = state;
				Exception = exception;
				if (_callback != null) _callback(this, response);
			});
		}

		static bool IsTimeout(Exception e) {
			for (; e != null; e = e.InnerException) {
				if (e is TimeoutException) return true;
			}
			return false;
		}
	}

	public class HTTPResponse {
		readonly Dictionary<string, List<string>> _headers = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);

		internal HTTPResponse(int statusCode, string message, byte[] data) {
			StatusCode = statusCode;
			Message = message;
			Data = data;
		}

		public int StatusCode { get; private set; }
		public string Message { get; private set; }
		public byte[] Data { get; private set; }

		public string DataAsText {
			get { return Data == null ? null : Encoding.UTF8.GetString(Data); }
		}

		public bool IsSuccess {
			get { return (StatusCode >= 200 && StatusCode < 300) || StatusCode == 304; }
		}

		internal void AddHeader(string name, IEnumerable<string> values) {
			List<string> list;
			if (!_headers.TryGetValue(name, out list)) _headers[name] = list = new List<string>();
			list.AddRange(values);
		}

		// Null when the header was not sent.
		public string GetFirstHeaderValue(string name) {
			List<string> values;
			return _headers.TryGetValue(name, out values) && values.Count > 0 ? values[0] : null;
		}
	}
}
