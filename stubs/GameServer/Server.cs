// Stand-in for the game's HTTP server (request/unity.rq.php): no game rules. It answers each request from the
// models and per-action entries of its data file (data.json beside it) and records what it received.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn {

	/// <summary>
	/// One request as the server received it: the action and every form field (binary parts as UTF-8 text).
	/// </summary>
	public sealed class ReceivedRequest {
		public string Action;
		public Dictionary<string, string> Fields;

		public override string ToString() {
			var sb = new StringBuilder("action=").Append(Action);
			foreach (var f in Fields) {
				if (f.Key == "action") continue;
				sb.Append(' ').Append(f.Key).Append('=').Append(IsToken(f.Key) ? "***" : f.Value);
			}
			return sb.ToString();
		}

		internal static bool IsToken(string field) {
			return field == "token" || field == "oldToken";
		}
	}

	/// <summary>
	/// Data file (JSON):
	///   "models": { "i18n", "con", "all", "user", "town", "map", "group", "wares" } - each with its "version"
	///     (the client needs a group: "groupID" 0 means none). A model is sent when the request's i/c/a/u/t/m/g
	///     field differs from its version (-1 = none cached); wares are sent unless "w" names their version.
	///   "actions": { "name": entry } - an action not listed is answered status "error". An entry may hold:
	///     "result": fields added to the result;
	///     "key": a request field, "results": { value of that field (or "*"): fields added to the result };
	///     "search": { "term": request field, "in": [item fields], "list": result field, "items": [...] } - the
	///       items whose "in" fields contain the term (ignoring case) go to the result's "list";
	///     "models": { name: the model after this action } - it replaces the model, with a higher version, so it is sent;
	///     "events": [ { "$type": ..., ... } ] - sent with the reply;
	///     "raw": a body sent as it is instead of JSON;
	///     "drop": true - no reply: the connection is closed (as when it is lost).
	/// A string "@form.name" in an entry's "result", "results" or "models" is taken as the request's field "name".
	/// A string "@now", "@now+600" or "@now-60" anywhere in a reply is sent as that UTC time (seconds from now).
	/// </summary>
	public sealed class Server {
		public const string PATH = "request/unity.rq.php";

		private static readonly DateTime EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		private static readonly string[][] VERSIONED = {
			new[] { "i18n", "i" }, new[] { "con", "c" }, new[] { "all", "a" }, new[] { "user", "u" },
			new[] { "town", "t" }, new[] { "map", "m" }, new[] { "group", "g" }
		};
		private static readonly Regex NOW = new Regex(@"^@now([+-]\d+)?$");

		private readonly object _lock = new object();
		private readonly List<ReceivedRequest> _requests = new List<ReceivedRequest>();
		private HttpListener _listener;
		private Thread _thread;

		/// <summary>
		/// The data the server answers from (a copy of the file; actions' "models" change it). Tests may change it
		/// between requests.
		/// </summary>
		public JObject Data { get; private set; }

		/// <summary>
		/// dataFile defaults to data.json beside this assembly.
		/// </summary>
		public Server(string dataFile = null) {
			if (dataFile == null) {
				dataFile = Path.Combine(Path.GetDirectoryName(typeof(Server).Assembly.Location), "data.json");
			}
			using (var reader = new JsonTextReader(File.OpenText(dataFile)) { DateParseHandling = DateParseHandling.None }) {
				Data = JObject.Load(reader);
			}
		}

		/// <summary>
		/// The requests received so far, oldest first.
		/// </summary>
		public List<ReceivedRequest> Requests {
			get { lock (_lock) { return new List<ReceivedRequest>(_requests); } }
		}

		/// <summary>
		/// Listens on a free loopback port and returns the base URL (the request path is below it).
		/// </summary>
		public string Start() {
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return Start("http://127.0.0.1:" + port + "/");
		}

		/// <summary>
		/// Listens at the given base URL, which must name a loopback host.
		/// </summary>
		public string Start(string baseUrl) {
			if (!baseUrl.EndsWith("/")) baseUrl += "/";
			var uri = new Uri(baseUrl);
			IPAddress address;
			if (!(uri.IsLoopback || (IPAddress.TryParse(uri.Host, out address) && IPAddress.IsLoopback(address)))) {
				throw new ArgumentException("not a loopback address: " + baseUrl);
			}
			_listener = new HttpListener();
			_listener.Prefixes.Add(baseUrl);
			_listener.Start();
			_thread = new Thread(Listen) { IsBackground = true, Name = "GameServerStandIn" };
			_thread.Start();
			return baseUrl;
		}

		public void Stop() {
			if (_listener == null) return;
			_listener.Close();
			_thread.Join();
			_listener = null;
		}

		private void Listen() {
			while (true) {
				HttpListenerContext context;
				try {
					context = _listener.GetContext();
				} catch (Exception) {
					return; // stopped
				}
				try {
					Handle(context);
				} catch (Exception e) {
					Console.WriteLine("[game server] " + e);
					try { context.Response.Abort(); } catch (Exception) { }
				}
			}
		}

		private void Handle(HttpListenerContext context) {
			double serverIn = EpochNow();
			var response = context.Response;
			if (!context.Request.Url.AbsolutePath.EndsWith("/" + PATH)) {
				response.StatusCode = 404;
				response.Close();
				return;
			}
			byte[] body;
			using (var ms = new MemoryStream()) {
				context.Request.InputStream.CopyTo(ms);
				body = ms.ToArray();
			}
			var request = new ReceivedRequest { Fields = ParseForm(context.Request.ContentType, body) };
			string action;
			request.Fields.TryGetValue("action", out action);
			request.Action = action;

			string reply;
			lock (_lock) {
				_requests.Add(request);
				Console.WriteLine("[game server] request: " + request);
				reply = Answer(request, serverIn);
			}
			if (reply == null) {
				// A promised body that never comes: the client sees the connection end without a reply.
				response.ContentLength64 = 1;
				response.Abort();
				return;
			}

			response.StatusCode = 200;
			response.ContentType = "application/json; charset=utf-8";
			response.Headers["X-Token"] = NewToken();
			byte[] bytes = Encoding.UTF8.GetBytes(reply);
			response.ContentLength64 = bytes.Length;
			response.OutputStream.Write(bytes, 0, bytes.Length);
			response.Close();
		}

		private string Answer(ReceivedRequest request, double serverIn) {
			var actions = Data["actions"] as JObject;
			var entry = (request.Action == null || actions == null) ? null : actions[request.Action] as JObject;
			if (entry == null) {
				return Error("unknown action: " + request.Action, serverIn);
			}
			if (entry["drop"] != null) {
				Console.WriteLine("[game server] reply: none (dropped)");
				return null;
			}
			if (entry["raw"] != null) {
				Console.WriteLine("[game server] reply: raw body");
				return (string)entry["raw"];
			}

			var result = new JObject { ["status"] = "ok" };
			Merge(result, Fill(entry["result"], request.Fields));
			if (entry["key"] != null) {
				string key = (string)entry["key"];
				string value;
				request.Fields.TryGetValue(key, out value);
				var results = entry["results"] as JObject;
				var found = results == null ? null : (results[value ?? ""] ?? results["*"]);
				if (found == null) {
					return Error("not found: " + key + "=" + value, serverIn);
				}
				Merge(result, Fill(found, request.Fields));
			}
			var search = entry["search"] as JObject;
			if (search != null) {
				string term;
				request.Fields.TryGetValue((string)search["term"], out term);
				term = term ?? "";
				var fields = search["in"].Values<string>().ToList();
				result[(string)search["list"]] = new JArray(search["items"].Where(item => fields.Any(f =>
					((string)item[f] ?? "").IndexOf(term, StringComparison.OrdinalIgnoreCase) >= 0)));
			}

			var models = (JObject)Data["models"];
			var changes = entry["models"] as JObject;
			if (changes != null) {
				foreach (var change in changes.Properties()) {
					var model = models[change.Name] as JObject;
					var now = Fill(change.Value, request.Fields) as JObject;
					if (now != null) now["version"] = (model == null ? 0 : (int)model["version"]) + 1;
					models[change.Name] = now;
				}
			}

			var reply = new JObject();
			var sent = new List<string>();
			foreach (var v in VERSIONED) {
				var model = models[v[0]] as JObject;
				string cached;
				if (model == null) continue;
				if (!request.Fields.TryGetValue(v[1], out cached) || cached != (string)model["version"]) {
					reply[v[0]] = model;
					sent.Add(v[0]);
				}
			}
			var wares = models["wares"] as JObject;
			string w;
			if (wares != null && (!request.Fields.TryGetValue("w", out w) || w == "-1" || w != (string)wares["version"])) {
				reply["wares"] = wares;
				sent.Add("wares");
			}
			if (entry["events"] is JArray) {
				reply["events"] = entry["events"];
			}
			result["serverIn"] = serverIn;
			result["serverOut"] = EpochNow();
			reply["result"] = result;
			var text = Times(reply).ToString(Formatting.None);
			Console.WriteLine("[game server] reply: ok, models: " + string.Join(",", sent)
				+ (entry["events"] is JArray ? ", events: " + entry["events"].Count() : ""));
			return text;
		}

		private static string Error(string msg, double serverIn) {
			Console.WriteLine("[game server] reply: error, " + msg);
			var result = new JObject {
				["status"] = "error", ["msg"] = msg, ["serverIn"] = serverIn, ["serverOut"] = EpochNow()
			};
			return new JObject { ["result"] = result }.ToString(Formatting.None);
		}

		private static void Merge(JObject target, JToken fields) {
			var obj = fields as JObject;
			if (obj == null) return;
			target.Merge(obj.DeepClone(), new JsonMergeSettings {
				MergeArrayHandling = MergeArrayHandling.Replace, MergeNullValueHandling = MergeNullValueHandling.Merge
			});
		}

		/// <summary>
		/// A copy with each "@form.name" string replaced by the request's field.
		/// </summary>
		private static JToken Fill(JToken token, Dictionary<string, string> fields) {
			if (token == null) return null;
			var copy = token.DeepClone();
			foreach (var value in Strings(copy)) {
				var text = (string)value.Value;
				string field;
				if (text.StartsWith("@form.") && fields.TryGetValue(text.Substring(6), out field)) value.Value = field;
			}
			return copy;
		}

		private static List<JValue> Strings(JToken token) {
			var container = token as JContainer;
			var values = container == null ? new List<JValue> { (JValue)token } : container.DescendantsAndSelf().OfType<JValue>().ToList();
			return values.Where(v => v.Type == JTokenType.String).ToList();
		}

		/// <summary>
		/// A copy of the reply with each "@now[+-seconds]" string replaced by that UTC time.
		/// </summary>
		private static JToken Times(JToken reply) {
			var copy = reply.DeepClone();
			foreach (var value in Strings(copy)) {
				var m = NOW.Match((string)value.Value);
				if (!m.Success) continue;
				var time = DateTime.UtcNow.AddSeconds(m.Groups[1].Success ? int.Parse(m.Groups[1].Value) : 0);
				value.Value = time.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'");
			}
			return copy;
		}

		private static Dictionary<string, string> ParseForm(string contentType, byte[] body) {
			var fields = new Dictionary<string, string>();
			contentType = contentType ?? "";
			if (contentType.StartsWith("multipart/form-data")) {
				string boundary = contentType.Split(';').Select(p => p.Trim())
					.First(p => p.StartsWith("boundary=")).Substring(9).Trim('"');
				// Latin-1 keeps one char per byte, so the parts can be cut out and decoded as UTF-8.
				string text = Encoding.Latin1.GetString(body);
				foreach (string part in text.Split("--" + boundary)) {
					int split = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
					if (split < 0) continue;
					var name = Regex.Match(part.Substring(0, split), "\\bname=\"?([^\";\r\n]*)"); // quoted or not
					if (!name.Success) continue;
					string value = part.Substring(split + 4);
					if (value.EndsWith("\r\n")) value = value.Substring(0, value.Length - 2);
					fields[name.Groups[1].Value] = Encoding.UTF8.GetString(Encoding.Latin1.GetBytes(value));
				}
			} else {
				var query = HttpUtility.ParseQueryString(Encoding.UTF8.GetString(body));
				foreach (string key in query.AllKeys) {
					if (key != null) fields[key] = query[key];
				}
			}
			return fields;
		}

		private static double EpochNow() {
			return (DateTime.UtcNow - EPOCH).TotalSeconds;
		}

		private static string NewToken() {
			return Convert.ToHexString(RandomNumberGenerator.GetBytes(32)).ToLowerInvariant();
		}
	}
}
