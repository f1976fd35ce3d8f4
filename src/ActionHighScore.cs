// How often the share button was pressed (Analytiks reads it from PlayerPrefs).
public class ActionHighScore {
	[System.NonSerialized]
	public static int sharePress;
}
