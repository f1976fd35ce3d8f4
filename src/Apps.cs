using System;

// What Analytiks reports about the app and the device.
public class Apps {
	// The statistics server, host:port (a setting; Analytiks puts "http://" in front).
	[System.NonSerialized]
	public static string serverAddress = Setting("GAME_STATS_SERVER", "localhost:8765");
	// No device class is known beyond the model and system that Analytiks adds after it.
	[System.NonSerialized]
	public static string device = string.Empty;

	public static string deviceToken { get { return UnityEngine.SystemInfo.deviceUniqueIdentifier; } }
	public static int starts { get { return Analytiks.runs; } }
	public static string mobileOs { get { return PlayIntroSound.mobile ? UnityEngine.Application.platform.ToString() : string.Empty; } }
	public static string appName { get { return Analytiks.gameName; } }
	public static string Version { get { return PlayIntroSound.gameversion; } }

	static string Setting(string name, string fallback) {
		string value = Environment.GetEnvironmentVariable(name);
		return string.IsNullOrEmpty(value) ? fallback : value;
	}
}
