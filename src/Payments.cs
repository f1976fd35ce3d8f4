// The player's payment e-mail (none is known).
public class Payments {
	[System.NonSerialized]
	public static string email = string.Empty;
}
