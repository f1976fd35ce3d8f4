// When the free play started (read once from PlayerPrefs by Analytiks).
public class IAPConfig {
	[System.NonSerialized]
	public static bool freestarted;
	[System.NonSerialized]
	public static int freesince;
}
