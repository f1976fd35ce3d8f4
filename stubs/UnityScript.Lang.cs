// Stand-in of the UnityScript.Lang runtime library (Array, Extensions, UnityBuiltins): only the members the game calls.
using System.Collections.Generic;
using System.Globalization;

namespace UnityScript.Lang {
	// UnityScript's untyped list, used by the game as a stack (Push/Pop) and a queue (this[0]/RemoveAt(0)).
	public class Array {
		readonly List<object> items = new List<object>();

		public int length { get { return items.Count; } }

		public object this[int index] { get { return items[index]; } }

		// Appends; boxed values and null are kept as given.
		public void Push(object value) { items.Add(value); }

		// Removes and returns the last element; an empty array gives null (PopAllPiles pops without checking).
		public object Pop() {
			if (items.Count == 0) return null;
			object last = items[items.Count - 1];
			items.RemoveAt(items.Count - 1);
			return last;
		}

		public void RemoveAt(int index) { items.RemoveAt(index); }

		public void Clear() { items.Clear(); }
	}

	// The compiled form of UnityScript's `.length` on a built-in array.
	public static class Extensions {
		public static int get_length(System.Array a) { return a.Length; }
	}

	public class UnityBuiltins {
		// Parses a whole number like int.Parse; bad input throws, as in UnityScript.
		public static int parseInt(string value) { return int.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture); }
	}
}
