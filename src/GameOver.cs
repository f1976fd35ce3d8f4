// Set when a game is won.
public class GameOver {
	[System.NonSerialized]
	public static bool showGameOver;
}
