// Stand-in of the ES2 (Easy Save 2) library: a small file-backed tag store, read only, with the members the game calls.
// The store is Application.persistentDataPath/es2.txt, one entry a line: tag<TAB>name<TAB>value.
// "name?tag=T" addresses the entry (name, T); a plain "name" the entry with an empty tag.
using System.Collections.Generic;
using System.Globalization;
using System.IO;

public class ES2 {
	static List<string[]> Entries() {
		List<string[]> entries = new List<string[]>();
		string path = Path.Combine(UnityEngine.Application.persistentDataPath, "es2.txt");
		if (!File.Exists(path)) return entries;
		foreach (string line in File.ReadAllLines(path)) {
			string[] parts = line.Split('\t', 3);
			if (parts.Length == 3) entries.Add(parts);
		}
		return entries;
	}

	// The names stored in the file, each once, in file order (Analytiks passes each back to Exists and Load).
	public static string[] GetTags() {
		List<string> names = new List<string>();
		foreach (string[] e in Entries()) if (!names.Contains(e[1])) names.Add(e[1]);
		return names.ToArray();
	}

	public static bool Exists(string name) {
		foreach (string[] e in Entries()) if (e[1] == name) return true;
		return false;
	}

	// The value of "name" or "name?tag=T"; a missing or unreadable entry gives 0 for numbers and "" for a string.
	public static T Load<T>(string identifier) {
		string name = identifier, tag = string.Empty;
		int q = identifier.IndexOf("?tag=");
		if (q >= 0) { name = identifier.Substring(0, q); tag = identifier.Substring(q + 5); }
		foreach (string[] e in Entries()) {
			if (e[0] != tag || e[1] != name) continue;
			try { return (T)System.Convert.ChangeType(e[2], typeof(T), CultureInfo.InvariantCulture); } catch (System.Exception ex) when (ex is System.FormatException || ex is System.InvalidCastException || ex is System.OverflowException) { break; }
		}
		return typeof(T) == typeof(string) ? (T)(object)string.Empty : default(T);
	}
}
