/*
 * Runs a local statistics server on port 8791 that records the requests it receives. It waits
 * until more than 61 seconds have passed since Startup.dt and points Apps.serverAddress at that
 * server for one launch. It then checks the recorded device, event and count requests.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

public class AnalytiksTests
{
	[Fact]
	public async Task TheGameReportsTheDeviceAndTheStartToTheStatisticsServer()
	{
		var received = new StringWriter();
		using var stop = new CancellationTokenSource();
		var server = StatsServer.Run(8791, received, stop.Token);
		// The event reports the whole of a session that has run over a minute.
		double played = (DateTime.Now - Startup.dt).TotalSeconds;
		if (played < 61) Thread.Sleep(TimeSpan.FromSeconds(61 - played));
		string configured = Apps.serverAddress;
		Apps.serverAddress = "localhost:8791";
		try
		{
			Harness.Launch();
			Harness.Do("wait 1");
		}
		finally
		{
			// Restored in finally, since the address is static and a failing launch would
			// otherwise leave it pointing at this server.
			Apps.serverAddress = configured;
			stop.Cancel();
		}
		await server;
		string log = received.ToString();
		Assert.Contains("POST /Solitaire/data.php\n  action=device", log.Replace("\r", ""));
		Assert.Contains("  action=event", log);
		Assert.Contains("  winhistory=", log);
		Assert.Contains("  version=4.2.2.0", log);
		Assert.Contains("GET /apps/Solitaire/count.php", log);
		Assert.True(int.Parse(Regex.Match(log, @"mstime=(\d+)").Groups[1].Value) >= 61);
	}
}
