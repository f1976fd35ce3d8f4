// The start program: it plays the engine's part. It builds the scenes (Scenes.cs), runs the frame loop,
// takes one typed command a line from standard input and prints what the screen holds.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using StandIn;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// Gives each object a number from 1 upward in the order it is first seen. A number is never
	/// reused until Start clears the map.
	/// </summary>
	static readonly Dictionary<GameObject, int> ids = new Dictionary<GameObject, int>();
	/// <summary>
	/// Starts empty, so the first frame after a load prints the new scene's name.
	/// </summary>
	static string shownLevel = "";

	public static void Main()
	{
		// If the variable is set but not an integer, int.Parse throws here, outside the command
		// handler. If it is unset, the random generator is not seeded.
		string seed = Environment.GetEnvironmentVariable("GAME_SEED");
		Start(seed == null ? (int?)null : int.Parse(seed));
		string line;
		while ((line = Console.ReadLine()) != null)
			if (!Do(line)) return;
		// Reached at the end of input, so the engine is always told to quit.
		Do("quit");
	}

	/// <summary>Starts the game as a launch would: the Intro scene, played until the table of Game is dealt.</summary>
	public static void Start(int? seed = null)
	{
		if (seed != null) UnityEngine.Random.InitState(seed.Value);
		ids.Clear();
		// Must be set before LoadLevel so the Intro scene can be built.
		Engine.SceneBuilder = Scenes.Build;
		Engine.LoadLevel("Intro");
		Run(1);
		// Runs at most 1200 frames (20 s at 60 a second) while Intro is still the level. It stops
		// early once the level changes.
		for (int i = 0; i < 60 * 20 && Engine.LevelName == "Intro"; i++) Frame();
		Settle();
	}

	static void Frame()
	{
		Engine.Frame();
		if (Engine.LevelName != shownLevel) Engine.Out.WriteLine("[scene] " + (shownLevel = Engine.LevelName));
	}

	/// <summary>
	/// Runs seconds × 60 frames, e.g. 1.2 s gives 72 frames.
	/// </summary>
	static void Run(float seconds) { for (int i = 0; i < seconds * 60; i++) Frame(); }

	/// <summary>Lets the moves play out: a second, then until no card has animated for half a second (20 s at most).</summary>
	static void Settle()
	{
		Run(1.2f);
		// quiet counts frames in a row with no animation and drops to 0 whenever
		// GameController.animating is set. The loop ends after 30 quiet frames or 1200 frames.
		for (int i = 0, quiet = 0; i < 1200 && quiet < 30; i++, quiet = GameController.animating ? 0 : quiet + 1) Frame();
	}

	/// <summary>Runs one typed command; false after quit.</summary>
	public static bool Do(string line)
	{
		// Blank or space-only lines do nothing.
		string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return true;
		try
		{
			switch (w[0])
			{
				case "screen": Screen(); break;
				case "click": Click(Find(w[1]), 1); Settle(); break;
				case "dclick": Click(Find(w[1]), 2); Settle(); break;
				case "drag": Drag(Find(w[1]), Find(w[2])); Settle(); break;
				// The optional value is parsed with the invariant culture, so "0.5" works in any
				// locale.
				case "gui": Engine.ClickControl(int.Parse(w[1]), w.Length > 2 ? float.Parse(w[2], CultureInfo.InvariantCulture) : 0); Frame(); Settle(); break;
				// Underscores stand for spaces and '+' joins keys pressed together: "left_ctrl+z"
				// gives "left ctrl" and "z".
				case "key": Keys(w[1].Replace('_', ' ').Split('+'), 0); Settle(); break;
				case "hold": Keys(new[] { w[1].Replace('_', ' ') }, float.Parse(w[2], CultureInfo.InvariantCulture)); Settle(); break;
				case "wait": Run(float.Parse(w[1], CultureInfo.InvariantCulture)); break;
				case "frames": for (int i = int.Parse(w[1]); i > 0; i--) Frame(); break;
				case "scene": Application.LoadLevel(w[1]); Frame(); Settle(); break;
				case "quit": Engine.Quit(); return false;
				default: Engine.Out.WriteLine("unknown command: " + w[0]); break;
			}
		}
		catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is KeyNotFoundException)
		{
			Engine.Out.WriteLine("cannot do that: " + e.Message);
		}
		return true;
	}

	/// <summary>Unity's key names; a two-word name may be typed with spaces as in "left ctrl+z".</summary>
	static void Keys(string[] keys, float seconds)
	{
		// All keys go down on the same frame. They are released in reverse order, one per frame.
		foreach (string k in keys) { Engine.KeysHeld.Add(k); Engine.KeysDown.Add(k); }
		Frame();
		Run(seconds);
		for (int i = keys.Length - 1; i >= 0; i--) { Engine.KeysHeld.Remove(keys[i]); Engine.KeysUp.Add(keys[i]); Frame(); }
	}

	static Vector3 Pointer(GameObject g) =>
		Engine.PointerOn(g) ?? throw new KeyNotFoundException(g.name + " is not under the pointer");

	static void Click(GameObject g, int times)
	{
		Engine.MousePosition = Pointer(g);
		for (int i = 0; i < times; i++)
		{
			// Each click is a press frame and then a release frame, so dclick takes four frames.
			Engine.MouseHeld = true; Frame();
			Engine.MouseHeld = false; Frame();
		}
	}

	static void Drag(GameObject g, GameObject target)
	{
		// If the target is not under the pointer, its world position is projected through
		// Camera.main instead.
		Vector3 from = Pointer(g), to = Engine.PointerOn(target) ?? Camera.main.WorldToScreenPoint(target.transform.position);
		Engine.MousePosition = from;
		Engine.MouseHeld = true; Frame();
		// Ten steps move the pointer from 10% to 100% of the way.
		for (int i = 1; i <= 10; i++) { Engine.MousePosition = Vector3.Lerp(from, to, i / 10f); Frame(); }
		Engine.MouseHeld = false; Frame();
	}

	/// <summary>The cards and bases: every object with an enabled ControlCard script.</summary>
	public static List<GameObject> Pieces() => Engine.Live().Where(g => Script(g) != null && g.activeInHierarchy).ToList();

	/// <summary>
	/// Only the object's first MonoBehaviour is checked. It must be enabled and its type name must
	/// start with "ControlCard".
	/// </summary>
	static MonoBehaviour Script(GameObject g) =>
		g.GetComponent<MonoBehaviour>() is MonoBehaviour mb && mb.enabled && mb.GetType().Name.StartsWith("ControlCard") ? mb : null;

	public static int Id(GameObject g)
	{
		// A new object gets Count + 1, so the first object seen is 1 and the second is 2.
		if (!ids.TryGetValue(g, out int id)) ids[g] = id = ids.Count + 1;
		return id;
	}

	public static GameObject Find(string id)
	{
		// Registers the current pieces first, so an id can be found before "screen" has listed it.
		Pieces().ForEach(g => Id(g));
		return ids.FirstOrDefault(p => p.Value == int.Parse(id) && p.Key).Key ?? throw new KeyNotFoundException("no object #" + id);
	}

	static int Field(MonoBehaviour s, string name) => (int)s.GetType().GetField(name).GetValue(s);

	static void Screen()
	{
		var o = Engine.Out;
		o.WriteLine("scene " + Engine.LevelName + (GameOver.showGameOver ? ", game over" : ""));
		Camera cam = Camera.main;
		if (Engine.LastSound != null) o.WriteLine("last sound " + Engine.LastSound.clip?.name + " volume " + Engine.LastSound.volume.ToString("0.00", CultureInfo.InvariantCulture));
		// Skips the cards and bases, and also the object whose script is a ControlCardKlondike.
		foreach (GameObject g in Engine.Live().Where(g => g.activeInHierarchy && Script(g) == null && g.GetComponent<MonoBehaviour>() is not ControlCardKlondike))
			o.WriteLine("object " + g.name + " at " + g.transform.position + " angles " + g.transform.eulerAngles
				+ (g.GetComponent<Light>() is Light l ? " shadows " + l.shadows : ""));
		foreach (Engine.Control c in Engine.Controls)
			o.WriteLine("gui " + c.Index + " " + c.Kind + " \"" + c.Text + "\"" + (c.Value != null ? " = " + c.Value : "") + (c.Enabled ? "" : " (disabled)") + " " + c.Rect);
		List<GameObject> pieces = Pieces();
		pieces.ForEach(g => Id(g));
		foreach (GameObject g in pieces.OrderBy(Id))
		{
			MonoBehaviour s = Script(g);
			// Face up means the object's forward axis points upward. Angles (270,180,0) give y = 1
			// (up); (90,0,0) gives y = -1 (down).
			bool up = (g.transform.rotation * Vector3.forward).y > 0;
			string screen = cam == null ? "" : " screen " + cam.WorldToScreenPoint(g.transform.position);
			Transform p = g.transform.parent;
			// A parent that is a piece is shown by its #id; any other parent by its name.
			string parent = p == null ? "none" : Script(p.gameObject) != null ? "#" + Id(p.gameObject) : p.name;
			o.WriteLine("#" + Id(g) + " " + g.name + " " + Field(s, "mynumber") + " of " + Field(s, "mysuite") + (up ? " up" : " down")
				+ " at " + g.transform.position + screen + " on " + parent);
		}
	}
}
