// Stand-in of the statistics server Analytiks reports to: it listens on this machine, answers each request and prints what it receives.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

public static class StatsServer {
	// Starts listening before it returns; the task ends when the token is cancelled.
	public static async Task Run(int port, TextWriter output, CancellationToken token) {
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add("http://localhost:" + port + "/");
		listener.Start();
		using (token.Register(listener.Stop)) {
			try {
				while (!token.IsCancellationRequested) {
					HttpListenerContext context = await listener.GetContextAsync();
					_ = Task.Run(() => Answer(context, output));
				}
			} catch (Exception) when (token.IsCancellationRequested) {
			} finally {
				listener.Close();
			}
		}
	}

	static void Answer(HttpListenerContext context, TextWriter output) {
		HttpListenerRequest request = context.Request;
		string body;
		using (StreamReader reader = new StreamReader(request.InputStream, request.ContentEncoding)) body = reader.ReadToEnd();
		bool form = request.ContentType != null && request.ContentType.StartsWith("application/x-www-form-urlencoded", StringComparison.OrdinalIgnoreCase);
		lock (output) {
			output.WriteLine(request.HttpMethod + " " + request.Url.AbsolutePath);
			if (form) {
				foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries)) {
					int eq = pair.IndexOf('=');
					output.WriteLine("  " + Unescape(eq < 0 ? pair : pair.Substring(0, eq)) + "=" + (eq < 0 ? "" : Unescape(pair.Substring(eq + 1))));
				}
			}
			output.Flush();
		}
		byte[] ok = Encoding.ASCII.GetBytes("OK");
		context.Response.StatusCode = 200;
		context.Response.ContentType = "text/plain";
		context.Response.ContentLength64 = ok.Length;
		context.Response.OutputStream.Write(ok, 0, ok.Length);
		context.Response.Close();
	}

	static string Unescape(string s) {
		return Uri.UnescapeDataString(s.Replace('+', ' '));
	}
}

static class Program {
	static void Main(string[] args) {
		string setting = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_STATS_PORT");
		int port = string.IsNullOrEmpty(setting) ? 8765 : int.Parse(setting);
		CancellationTokenSource stop = new CancellationTokenSource();
		Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Cancel(); };
		Console.Error.WriteLine("Stats server stand-in listening on http://localhost:" + port + "/ (Ctrl+C to stop)");
		StatsServer.Run(port, Console.Out, stop.Token).GetAwaiter().GetResult();
	}
}
