// Stand-in for the BestHTTP client: a small working HTTP client on System.Net.Http. Send() posts the form on a
// background task and calls back on the frame loop (UnityEngine.EngineLoop.RunOnMainThread) with the response, or
// with a null response and State set (ConnectionTimedOut, TimedOut, Error) when no reply came.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using BestHTTP.Forms;
using UnityEngine;

namespace BestHTTP {
	public enum HTTPMethods { Post }

	public enum HTTPRequestStates { Initial, Processing, Finished, Error, ConnectionTimedOut, TimedOut }

	public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

	public class HTTPRequest {
		readonly Uri _uri;
		readonly OnRequestFinishedDelegate _callback;
		HTTPFormBase _form;

		/// <summary>
		/// methodType is ignored and every request goes out as POST, unlike BestHTTP, which sends
		/// the given method.
		/// </summary>
		public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback) {
			_uri = uri;
			_callback = callback;
		}

		public TimeSpan ConnectTimeout { get; set; } = TimeSpan.FromSeconds(20);
		public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(60);
		public HTTPRequestStates State { get; private set; } = HTTPRequestStates.Initial;

		public void SetForm(HTTPFormBase form) {
			_form = form;
		}

		public void Send() {
			State = HTTPRequestStates.Processing;
			Task.Run(Run);
		}

		async Task Run() {
			HTTPResponse response = null;
			HTTPRequestStates state;
			// This timeout starts before connecting, so it counts connect time too, unlike
			// BestHTTP's Timeout, which starts once connected; if it fires during connect, State
			// is TimedOut.
			using (var timeout = new CancellationTokenSource(Timeout)) {
				try {
					using (var handler = new SocketsHttpHandler { ConnectTimeout = ConnectTimeout })
					using (var client = new HttpClient(handler) { Timeout = System.Threading.Timeout.InfiniteTimeSpan })
					using (var message = new HttpRequestMessage(HttpMethod.Post, _uri)) {
						if (_form != null) message.Content = _form.ToContent();
						using (HttpResponseMessage reply = await client.SendAsync(message, timeout.Token)) {
							response = new HTTPResponse((int) reply.StatusCode, await reply.Content.ReadAsStringAsync(timeout.Token));
							foreach (var header in reply.Headers) response.AddHeader(header.Key, header.Value);
							foreach (var header in reply.Content.Headers) response.AddHeader(header.Key, header.Value);
							state = HTTPRequestStates.Finished;
						}
					}
				} catch (Exception e) {
					if (timeout.IsCancellationRequested) state = HTTPRequestStates.TimedOut;
					else if (IsTimeout(e)) state = HTTPRequestStates.ConnectionTimedOut;
					else state = HTTPRequestStates.Error;
				}
			}
			EngineLoop.RunOnMainThread(() => {
				State = state;
				_callback(this, response);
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

		internal HTTPResponse(int statusCode, string dataAsText) {
			StatusCode = statusCode;
			DataAsText = dataAsText;
		}

		public int StatusCode { get; private set; }
		public string DataAsText { get; private set; }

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
