// Stand-in of the engine's immediate-mode GUI (Unity itself is not on this machine). Nothing is drawn:
// each control records its screen rectangle (through GUI.matrix), text and value, numbered in drawing order,
// and a click that the host routes to a number acts on that control in the next frame.
using StandIn;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter }
	public enum ScaleMode { StretchToFill }

	public class GUIStyle { public TextAnchor alignment; }
	public class GUISkin : Object { public GUIStyle label = new GUIStyle(); }

	public static class GUI
	{
		internal static readonly GUISkin defaultSkin = new GUISkin { name = "default" };
		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static GUISkin skin = defaultSkin;
		public static bool enabled = true;

		static Rect Screen(Rect r)
		{
			Vector3 a = matrix.MultiplyPoint3x4(new Vector3(r.x, r.y, 0)), b = matrix.MultiplyPoint3x4(new Vector3(r.x + r.width, r.y + r.height, 0));
			return new Rect(a.x, a.y, b.x - a.x, b.y - a.y);
		}
		static Engine.Control Record(string kind, Rect r, string text, string value) =>
			Engine.Draw(new Engine.Control { Kind = kind, Rect = Screen(r), Text = text, Value = value, Enabled = enabled });

		public static void DrawTexture(Rect r, Texture image, ScaleMode mode, bool alphaBlend, float imageAspect) =>
			Record("texture", r, image == null ? "" : image.name, null);
		public static void Label(Rect r, string text) => Record("label", r, text, null);
		public static bool Button(Rect r, string text) => Record("button", r, text, null).Clicked;
		public static bool Toggle(Rect r, bool value, string text) => Record("toggle", r, text, value ? "on" : "off").Clicked ? !value : value;
		public static float HorizontalSlider(Rect r, float value, float left, float right)
		{
			Engine.Control c = Record("slider", r, "", value.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture));
			return c.Clicked ? Mathf.Clamp(c.SetValue, left, right) : value;
		}
		/// <summary>Each cell is its own numbered control; with no click the given selection comes back unchanged.</summary>
		public static int SelectionGrid(Rect r, int selected, string[] texts, int xCount)
		{
			int rows = (texts.Length + xCount - 1) / xCount, result = selected;
			for (int i = 0; i < texts.Length; i++)
			{
				var cell = new Rect(r.x + i % xCount * r.width / xCount, r.y + i / xCount * r.height / rows, r.width / xCount, r.height / rows);
				if (Record("grid", cell, texts[i], i == selected ? "selected" : "").Clicked) result = i;
			}
			return result;
		}
	}
}
