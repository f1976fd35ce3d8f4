using System;
using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

// The engine stand-in is one world per process, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game through the start program's own scenes and frame loop, and types commands into it.</summary>
public static class Harness
{
	public static StringWriter Output = new StringWriter();

	/// <summary>A first start on a new machine: fresh PlayerPrefs, with the given ones written first.</summary>
	public static void Launch(int level = 0, string savedGame = null, int seed = 1, Action prefs = null)
	{
		Engine.DataFolder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Engine.Reset();
		PlayerPrefs.SetInt("Level", level);
		if (savedGame != null) PlayerPrefs.SetString("SavedGame", savedGame);
		prefs?.Invoke();
		PlayerPrefs.Save();
		Relaunch(seed);
	}

	/// <summary>The next start of the program on the same machine.</summary>
	public static void Relaunch(int seed = 1)
	{
		Engine.Reset();
		Output = new StringWriter();
		Engine.Out = Output;
		Program.Start(seed);
	}

	public static void Do(params string[] commands)
	{
		foreach (string c in commands) Program.Do(c);
	}

	/// <summary>What `screen` prints now.</summary>
	public static string Screen()
	{
		int from = Output.GetStringBuilder().Length;
		Program.Do("screen");
		return Output.ToString().Substring(from);
	}

	/// <summary>The id the start program gives an object, for click, dclick and drag.</summary>
	public static string Id(GameObject g) => Program.Id(g).ToString();
	public static string Id(Component c) => Id(c.gameObject);

	public static T[] Scripts<T>() where T : Component =>
		Program.Pieces().Select(g => g.GetComponent<T>()).Where(s => s != null).ToArray();
}
