// The current language.
public class Languages {
	// Index into language1 of the language loaded last.
	[System.NonSerialized]
	public static int language;
	// The language names, the same array as LanguageManager.langNames.
	public static string[] language1 { get { return LanguageManager.langNames; } }
}
