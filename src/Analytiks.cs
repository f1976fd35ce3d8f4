/*
 * Sets up a per-platform log folder, then sends usage data to a server through two coroutines.
 * Start picks and creates the folder, reads the run counter from PlayerPrefs and launches LogEvent
 * and reportDevice. Each coroutine waits on its web requests one after another and never reads the
 * replies. LogEvent gathers play time, per-mode gold, purchase and score tallies from PlayerPrefs,
 * ES2 tags and statics of Apps, Startup and IAPConfig into one form posted to data.php.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Analytiks : MonoBehaviour {
	[System.NonSerialized]
	public static int session = 1;
	[System.NonSerialized]
	public static int totalsessions;
	[System.NonSerialized]
	public static int runs;
	[System.NonSerialized]
	public static string gameName = "Solitaire";
	[System.NonSerialized]
	public static string logDate;
	[System.NonSerialized]
	public static string timeZone;
	[System.NonSerialized]
	public static bool uploadOk;
	[System.NonSerialized]
	public static string logspath;
	[System.NonSerialized]
	public static string separator;
	
	public void Start () {
		
		// Reset first so that only the Windows branch below changes it.
		separator = "/";
		if (Application.platform == RuntimePlatform.OSXEditor) {
			// A subfolder of the user's Documents named with gameName, so "Solitaire" ends in
			// ".../Solitaire/Logs".
			logspath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments)+"/Library/Application Support/quabeTix Games/"+gameName+"/Logs";
			if (!System.IO.Directory.Exists(logspath))
				System.IO.Directory.CreateDirectory(logspath);
		}
		
		if (Application.platform == RuntimePlatform.OSXPlayer) {
			logspath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments)+"/Library/Application Support/quabeTix Games/"+gameName+"/Logs";
			if (!System.IO.Directory.Exists(logspath))
				System.IO.Directory.CreateDirectory(logspath);
		}
		
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			// Path.Combine joins Documents and "Library/Caches"; gameName and "Logs" are then
			// appended with "/".
			logspath = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), "Library/Caches")+"/"+gameName+"/Logs";
			if (!System.IO.Directory.Exists(logspath))
				System.IO.Directory.CreateDirectory(logspath);
		}
		
		if (Application.platform == RuntimePlatform.Android) {
			logspath = Application.persistentDataPath+"/Logs";
			if (!System.IO.Directory.Exists(logspath))
				System.IO.Directory.CreateDirectory(logspath);
		}
		
		if (Application.platform == RuntimePlatform.WindowsPlayer) {
			// dataPath uses forward slashes, so they are turned into backslashes; "C:/Game/Data"
			// gives logspath "C:\Game\Data\Logs".
			string output = Application.dataPath;
			output = output.Replace("/","\\");
			logspath = output+"\\Logs";
			separator = "\\";
			// Directory.CreateDirectory leaves an existing folder as it is, so no Exists check is
			// needed here.
			System.IO.Directory.CreateDirectory(logspath);
			
		}
		
		if (Application.platform == RuntimePlatform.LinuxPlayer) {
			logspath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments)+"/Library/Application Support/quabeTix Games/"+gameName+"/Logs";
			if (!System.IO.Directory.Exists(logspath))
				System.IO.Directory.CreateDirectory(logspath);
		}
		
		// Stays 0 when the "Runs" key has never been saved.
		runs = PlayerPrefs.GetInt("Runs", 0);
		
		// Both coroutines run on this component and interleave, with no order between them; they
		// stop if it is destroyed or its GameObject deactivated.
		StartCoroutine(LogEvent("Start Game"));
		StartCoroutine(reportDevice());
	}
	
	/// <summary>
	/// Each yield on a WWW pauses until that request completes, so the counter, the form post and
	/// the second counter hit go out strictly in turn.
	/// </summary>
	public static IEnumerator reportDevice () {
		yield return new WWW("http://"+Apps.serverAddress+"/games/"+gameName+"/count.php");

		WWWForm form = new WWWForm();
		form.AddField("action", "device");
		form.AddField("x", Apps.deviceToken);
		form.AddField("time", Startup.dateTime);
		// Joins Apps.device, the hardware model and the OS string, for example "name:Model OS".
		form.AddField("device", Apps.device+":"+SystemInfo.deviceModel+" "+SystemInfo.operatingSystem);
		form.AddField("start", Apps.starts);
		form.AddField("os", Apps.mobileOs);
		WWW www = new WWW("http://"+Apps.serverAddress+"/"+Apps.appName+"/data.php", form);
		yield return www;
		yield return new WWW("http://"+Apps.serverAddress+"/games/"+gameName+"/count.php");

		// Only this last request checks reachability; the ones above are sent regardless.
		if (Application.internetReachability != NetworkReachability.NotReachable) yield return new WWW("http://"+Apps.serverAddress+"/"+Apps.appName+"/send.php");
	}
	
	public static IEnumerator LogEvent (string @event) {
		// freesince is read from PlayerPrefs once per run; the flag keeps later events from
		// reloading it.
		if (!IAPConfig.freestarted) {
			IAPConfig.freesince = PlayerPrefs.GetInt("freesince");
			IAPConfig.freestarted = true;
		}
		int playerGold = PlayerPrefs.GetInt("playerGold");
		// Whole seconds since Startup.dt; the cast truncates, so 12.9 s counts as 12.
		int diff = (int)System.DateTime.Now.Subtract(Startup.dt).TotalSeconds;
		// Saved minutes and seconds plus this session: 3 min, 10 s and diff 50 give 180 + 10 + 50
		// = 240 seconds.
		int totaltime = PlayerPrefs.GetInt("log_TotalMinutes") * 60 + PlayerPrefs.GetInt("log_TotalSeconds")+ diff;
		
		// playerGold and totaltime are taken before this wait; every other field is read after the
		// request returns.
		yield return new WWW("http://"+Apps.serverAddress+"/apps/"+Apps.appName+"/count.php");

		WWWForm form = new WWWForm();
		
		form.AddField("action", "event");
		form.AddField("x", Apps.deviceToken);
		form.AddField("time", Startup.dateTime);
		form.AddField("device", Apps.device+":"+SystemInfo.deviceModel+" "+SystemInfo.operatingSystem);
		form.AddField("rating", (Startup.rated ? "Yes" : "No"));
		// Needs an object named "KlondikeAction" carrying ControlCardKlondike in the loaded scene.
		form.AddField("winhistory", GameObject.Find("KlondikeAction").GetComponent<ControlCardKlondike>().winHistory);
		form.AddField("paypalemail", Payments.email);
		form.AddField("ext", PlayerPrefs.GetString("log_PayPal"));
		form.AddField("start", Apps.starts);
		form.AddField("unit", PlayerPrefs.GetInt("unitKlondike"));
		form.AddField("extra", PlayerPrefs.GetString("log_extra"));
		form.AddField("mstime", totaltime);
		form.AddField("sstime", PlayerPrefs.GetInt("log_Seconds"));
		form.AddField("playergold", playerGold);
		form.AddField("version", Apps.Version.ToString());
		form.AddField("freesince", IAPConfig.freesince);
		// l1gold to l9gold carry each mode's saved gold, 0 for a mode whose key was never written.
		form.AddField("l1gold", PlayerPrefs.GetInt("GoldKlondike"));
		form.AddField("l2gold", PlayerPrefs.GetInt("GoldFreecell"));
		form.AddField("l3gold", PlayerPrefs.GetInt("GoldSpiderone"));
		form.AddField("l4gold", PlayerPrefs.GetInt("GoldSpideroneD"));
		form.AddField("l5gold", PlayerPrefs.GetInt("GoldSpidertwoS"));
		form.AddField("l6gold", PlayerPrefs.GetInt("GoldSpiderthree"));
		form.AddField("l7gold", PlayerPrefs.GetInt("GoldCanfield"));
		form.AddField("l8gold", PlayerPrefs.GetInt("GoldCruel"));
		form.AddField("l9gold", PlayerPrefs.GetInt("GoldTripeaks"));
		
		// These counts are copied into static fields only; they are not added to the form.
		ActionRating.ratePress = PlayerPrefs.GetInt("log_ratePress");
		ActionHighScore.sharePress = PlayerPrefs.GetInt("log_sharePress");
		
		// Builds a JSON-like object by hand: each existing ES2 tag whose log_NewBestTime entry is
		// nonzero adds "tag":value and a comma. With tag "a" = 12 and "b" = 0 the result is
		// {"a":12}.
		string jsonText = "{";
		foreach (var playerPref in ES2.GetTags()) {
			if (playerPref != null) {
				if (ES2.Exists(playerPref)) {
					if (ES2.Load<int>(playerPref+"?tag=log_NewBestTime") != 0)
						jsonText = jsonText + "\"" + playerPref + "\":" + ES2.Load<int>(playerPref+"?tag=log_NewBestTime") + ",";
				}
			}
		}
		// Drops the trailing comma; with no entries the text is just "{", so the result becomes
		// "{}".
		if (jsonText[jsonText.Length - 1] == ',')
			jsonText = jsonText.Remove(jsonText.Length - 1);
		jsonText = jsonText + "}";
		
		form.AddField("appName", Apps.appName);
		form.AddField("newbesttimes", jsonText);
		
		// Same loop for log_NewHighScore, and below for log_PlayHighScore.
		jsonText = "{";
		foreach (var playerPref in ES2.GetTags()) {
			if (playerPref != null) {
				if (ES2.Exists(playerPref)) {
					if (ES2.Load<int>(playerPref+"?tag=log_NewHighScore") != 0)
						jsonText = jsonText + "\"" + playerPref + "\":" + ES2.Load<int>(playerPref+"?tag=log_NewHighScore") + ",";
				}
			}
		}
		if (jsonText[jsonText.Length - 1] == ',')
			jsonText = jsonText.Remove(jsonText.Length - 1);
		jsonText = jsonText + "}";
		
		form.AddField("newhighscore", jsonText);
		
		jsonText = "{";
		foreach (var playerPref in ES2.GetTags()) {
			if (playerPref != null) {
				if (ES2.Exists(playerPref)) {
					if (ES2.Load<int>(playerPref+"?tag=log_PlayHighScore") != 0)
						jsonText = jsonText + "\"" + playerPref + "\":" + ES2.Load<int>(playerPref+"?tag=log_PlayHighScore") + ",";
				}
			}
		}
		if (jsonText[jsonText.Length - 1] == ',')
			jsonText = jsonText.Remove(jsonText.Length - 1);
		jsonText = jsonText + "}";
		form.AddField("highscoreplays", jsonText);
		
		// gplayid comes from the social user for language 1 and from Startup for 2; other values
		// send no gplayid field.
		if (Languages.language == 1) form.AddField("gplayid", Social.localUser.id);
		if (Languages.language == 2) form.AddField("gplayid", Startup.gplayid);
		// Languages.language must be a valid index into language1.
		form.AddField("language", Languages.language1[Languages.language]);
		form.AddField("playCount", Startup.playCount);
		form.AddField("platform", Startup.platform);
		
		jsonText = "{";
		foreach (var playerPref in ES2.GetTags()) {
			if (playerPref != null) {
				if (ES2.Exists(playerPref)) {
					// These purchase loops also require the tag's own value, loaded as a string,
					// to be non-empty.
					if (ES2.Load<string>(playerPref) != "" && ES2.Load<int>(playerPref+"?tag=log_Collection") != 0)
						jsonText = jsonText + "\"" + playerPref + "\":" + ES2.Load<int>(playerPref+"?tag=log_Collection") + ",";
				}
			}
		}
		if (jsonText[jsonText.Length - 1] == ',')
			jsonText = jsonText.Remove(jsonText.Length - 1);
		jsonText = jsonText + "}";
		
		form.AddField("purchaseCollect", jsonText);
		
		
		jsonText = "{";
		foreach (var playerPref in ES2.GetTags()) {
			if (playerPref != null) {
				if (ES2.Exists(playerPref)) {
					if (ES2.Load<string>(playerPref) != "" && ES2.Load<int>(playerPref+"?tag=log_Unpurchased") != 0)
						jsonText = jsonText + "\"" + playerPref + "\":" + ES2.Load<int>(playerPref+"?tag=log_Unpurchased") + ",";
				}
			}
		}
		if (jsonText[jsonText.Length - 1] == ',')
			jsonText = jsonText.Remove(jsonText.Length - 1);
		jsonText = jsonText + "}";
		
		form.AddField("purchaseUnpurchased", jsonText);
		
		jsonText = "{";
		foreach (var playerPref in ES2.GetTags()) {
			if (playerPref != null) {
				if (ES2.Exists(playerPref)) {
					if (ES2.Load<string>(playerPref) != "" && ES2.Load<int>(playerPref+"?tag=log_UnpurchasedUsed") != 0)
						jsonText = jsonText + "\"" + playerPref + "\":" + ES2.Load<int>(playerPref+"?tag=log_UnpurchasedUsed") + ",";
				}
			}
		}
		if (jsonText[jsonText.Length - 1] == ',')
			jsonText = jsonText.Remove(jsonText.Length - 1);
		jsonText = jsonText + "}";
		form.AddField("purchaseUnpurchasedUsed", jsonText);
		
		// The full form goes to data.php, followed by one more count.php hit.
		WWW www = new WWW("http://"+Apps.serverAddress+"/"+Apps.appName+"/data.php", form);
		yield return www;
		yield return new WWW("http://"+Apps.serverAddress+"/apps/"+Apps.appName+"/count.php");
	}
}
