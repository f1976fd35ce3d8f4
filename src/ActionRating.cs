// How often the rating button was pressed (Analytiks reads it from PlayerPrefs).
public class ActionRating {
	[System.NonSerialized]
	public static int ratePress;
}
