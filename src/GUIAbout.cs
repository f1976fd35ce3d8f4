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

	// A one-way key derived from the e-mail and the product: SHA-256 of email|product, first 16 hex digits.
	public static string generatePassword(string email, string product) {
		byte[] hash = System.Security.Cryptography.SHA256.HashData(System.Text.Encoding.UTF8.GetBytes(email + "|" + product));
		return System.Convert.ToHexString(hash).Substring(0, 16).ToUpperInvariant();
	}
}
