using System;

// Licence state and the licence servers. The servers are settings (one environment variable each) and
// default to this machine.
public class GUIAbout {
	[System.NonSerialized]
	public static bool unibill;
	[System.NonSerialized]
	public static AppStore appStore;
	[System.NonSerialized]
	public static bool unlocked;
	[System.NonSerialized]
	public static bool coincharged;
	[System.NonSerialized]
	public static int koins;
	[System.NonSerialized]
	public static string expiration = string.Empty;
	[System.NonSerialized]
	public static string thesaddress = Setting("GAME_SUBSCRIPTION_SERVER", "http://localhost:8766/subscription.php");
	[System.NonSerialized]
	public static string thepaddress = Setting("GAME_COINS_SERVER", "http://localhost:8766/coins.php");
	[System.NonSerialized]
	public static string themaddress = Setting("GAME_REGISTRATION_SERVER", "http://localhost:8766/registration.php");
	[System.NonSerialized]
	public static string theppaddress = Setting("GAME_COIN_CHARGE_SERVER", "http://localhost:8766/charge.php");

	static string Setting(string name, string fallback) {
		string value = Environment.GetEnvironmentVariable(name);
		return string.IsNullOrEmpty(value) ? fallback : value;
	}

	// Stands in for the maker's key scheme, which is not part of this code: it matches no stored code.
	public static string generatePassword(string email, string product) {
		return null;
	}
}
