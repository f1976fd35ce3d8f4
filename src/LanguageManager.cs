using System.Collections;
using System.Collections.Generic;
using System.IO;

// The interface texts. Each language is a file Data/Languages/<Name>.txt shipped with the game, one key=text a line.
public class LanguageManager {
	// In the order of UnityEngine.SystemLanguage's names, which PlayIntroSound compares with.
	[System.NonSerialized]
	public static string[] langNames = new string[] {
		"Arabic", "Chinese", "English", "French", "German", "Hindi",
		"Italian", "Japanese", "Korean", "Portuguese", "Russian", "Spanish"};
	[System.NonSerialized]
	public static bool allDone;
	static Dictionary<string, string> texts = new Dictionary<string, string>();

	// Loads language n over a frame, then makes it the current one.
	public static IEnumerator LoadLanguage(int n) {
		yield return null;
		Dictionary<string, string> loaded = new Dictionary<string, string>();
		string path = Path.Combine(UnityEngine.Application.dataPath, "Languages", langNames[n] + ".txt");
		if (File.Exists(path)) {
			foreach (string line in File.ReadAllLines(path, System.Text.Encoding.UTF8)) {
				int eq = line.IndexOf('=');
				if (eq > 0) loaded[line.Substring(0, eq)] = line.Substring(eq + 1);
			}
		}
		texts = loaded;
		Languages.language = n;
		allDone = true;
	}

	// The loaded text for the key, or the key itself when there is none.
	public static string GetText(string key) {
		string text;
		return texts.TryGetValue(key, out text) ? text : key;
	}
}
