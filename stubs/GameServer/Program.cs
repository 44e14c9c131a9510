// Stand-in for the game's HTTP server, run as a console program: listens at GAME_SERVER_URL (a loopback address)
// or on a free loopback port, prints its URL and each request until stopped (Ctrl+C or end of input).
// Usage: dotnet run --project stubs/GameServer [data file]
using System;
using System.Threading;

namespace GameServerStandIn {
	public static class Program {
		public static int Main(string[] args) {
			var server = new Server(args.Length > 0 ? args[0] : null);
			string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
			url = string.IsNullOrEmpty(url) ? server.Start() : server.Start(url);
			Console.WriteLine("Game server stand-in listening at " + url + " (requests to " + url + Server.PATH + ")");

			var stop = new ManualResetEventSlim();
			Console.CancelKeyPress += (sender, e) => {
				e.Cancel = true;
				stop.Set();
			};
			if (Console.IsInputRedirected) {
				// Ends with its input, so a caller can stop it by closing the pipe.
				new Thread(() => {
					while (Console.In.ReadLine() != null) { }
					stop.Set();
				}) { IsBackground = true }.Start();
			}
			stop.Wait();
			server.Stop();
			return 0;
		}
	}
}
