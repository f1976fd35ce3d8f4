// When this run started, and what Analytiks reports about it.
public class Startup {
	// The start time: when the class is first used.
	public static readonly System.DateTime dt = System.DateTime.Now;
	public static readonly string dateTime = dt.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
	[System.NonSerialized]
	public static bool rated;
	[System.NonSerialized]
	public static string gplayid = string.Empty;

	public static int playCount { get { return Analytiks.runs; } }
	public static string platform { get { return UnityEngine.Application.platform.ToString(); } }
}
