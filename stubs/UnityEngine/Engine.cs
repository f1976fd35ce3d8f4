// Stand-in of the engine's player loop (Unity itself is not on this machine). The start program and the
// tests drive it: they build scenes in code (SceneBuilder), run frames, and feed keys, the mouse and GUI clicks.
// Destroying an object (a scene unload, quitting) calls its OnDestroy.
// Per frame: Awake/Start of new behaviours, the physics step (a body let go of settles on what it lies on and
// gets OnCollisionEnter),
// mouse messages, Update, coroutines, LateUpdate, OnGUI, then destruction and a requested scene load.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
	public static class Engine
	{
		/// <summary>
		/// Each Frame advances Now by exactly this amount, so 60 frames are one second of game time
		/// whatever the wall clock does; Unity's time follows the real length of each frame.
		/// </summary>
		public const float Step = 1f / 60f;
		const string Kept = "DontDestroyOnLoad";
		public static TextWriter Out = Console.Out;
		public static float Now { get; private set; }
		public static int FrameCount { get; private set; }
		public static int ScreenWidth = 1280, ScreenHeight = 720;
		/// <summary>Where PlayerPrefs and other saved data live: GAME_DATA_DIR, else a folder under the user's data.</summary>
		public static string DataFolder = Environment.GetEnvironmentVariable("GAME_DATA_DIR")
			?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "card-game");
		public static string LevelName { get; private set; } = "";
		/// <summary>Builds a scene's objects by name, as the scene file would.</summary>
		public static Action<string> SceneBuilder;
		public static readonly HashSet<string> KeysHeld = new HashSet<string>(), KeysDown = new HashSet<string>(), KeysUp = new HashSet<string>();
		public static bool MouseHeld;
		public static Vector3 MousePosition;
		public static AudioSource LastSound { get; private set; }

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Object> doomed = new List<Object>();
		static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
		static string pendingLevel;
		static bool loading;
		static bool mouseWasHeld;
		static GameObject mouseTarget;

		internal static void Register(GameObject g) { g.sceneName = LevelName; objects.Add(g); }
		internal static void Added(Component c)
		{
			if (c is MonoBehaviour mb)
			{
				behaviours.Add(mb);
				if (!loading && c.gameObject.activeInHierarchy && !c.gameObject.asset) Awake(mb);
			}
		}
		public static IEnumerable<GameObject> Live()
		{
			foreach (GameObject g in objects.ToArray()) if (!g.destroyed && !g.asset) yield return g;
		}
		internal static void Played(AudioSource a) => LastSound = a;

		/// <summary>Takes a built object out of the world: a template (prefab) that scripts instantiate.</summary>
		public static void MakeAsset(GameObject g)
		{
			g.asset = true;
			foreach (Transform c in g.transform.children) MakeAsset(c.gameObject);
		}

		internal static void MoveToScene(GameObject g, string scene)
		{
			g.sceneName = scene;
			foreach (Transform c in g.transform.children) MoveToScene(c.gameObject, scene);
		}
		internal static void KeepOnLoad(Object o) =>
			MoveToScene((o as GameObject ?? ((Component)o).gameObject).transform.root.gameObject, Kept);

		// ---- messages ----
		static MethodInfo Method(Type t, string name, bool withArg)
		{
			if (methods.TryGetValue((t, name, withArg), out MethodInfo m)) return m;
			MethodInfo best = null;
			for (Type k = t; k != null && best == null; k = k.BaseType)
				foreach (MethodInfo mi in k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					int n = mi.GetParameters().Length;
					if (mi.Name != name || n > 1) continue;
					if (best == null || n == (withArg ? 1 : 0)) best = mi;
				}
			return methods[(t, name, withArg)] = best;
		}

		static bool Call(MonoBehaviour mb, string name, object arg = null, bool withArg = false)
		{
			MethodInfo m = Method(mb.GetType(), name, withArg);
			if (m == null) return false;
			try
			{
				object r = m.Invoke(mb, m.GetParameters().Length == 1 ? new[] { arg } : null);
				if (r is IEnumerator e) StartCoroutine(mb, e);
			}
			catch (TargetInvocationException e) { Report(e.InnerException, mb, name); }
			catch (ArgumentException e) { Report(e, mb, name); }
			return true;
		}

		static void Report(Exception e, MonoBehaviour mb, string where)
		{
			string at = e.StackTrace?.Split('\n')[0].Trim() ?? "";
			Out.WriteLine("[exception] " + e.GetType().Name + ": " + e.Message + " in " + mb.GetType().Name + "." + where + " " + at);
		}

		internal static void Send(GameObject g, string name, object arg, bool withArg)
		{
			if (!g.activeInHierarchy) return;
			bool any = false;
			foreach (Component c in g.components.ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed) any |= Call(mb, name, arg, withArg);
			if (!any) Out.WriteLine("[error] SendMessage " + name + " has no receiver! (" + g.name + ")");
		}

		static void CallAll(GameObject g, string name, object arg = null)
		{
			foreach (Component c in g.components.ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed && mb.enabled && g.activeInHierarchy) Call(mb, name, arg, arg != null);
		}

		static void Awake(MonoBehaviour mb) { mb.awoken = true; Call(mb, "Awake"); }

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
		{
			if (routine == null) return null;
			if (!mb.gameObject.activeInHierarchy)
			{
				Out.WriteLine("[error] Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { routine = routine, owner = mb };
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		static void Advance(Coroutine co)
		{
			co.steppedFrame = FrameCount;
			try
			{
				if (!co.routine.MoveNext()) { co.done = true; return; }
				object cur = co.routine.Current;
				if (cur is IEnumerator nested) cur = StartCoroutine(co.owner, nested);
				co.waitFor = cur;
				if (cur is WaitForSeconds w) co.waitUntil = Now + w.seconds;
			}
			catch (Exception e) { co.done = true; Report(e, co.owner, "coroutine"); }
		}

		static bool Ready(Coroutine co)
		{
			if (co.steppedFrame == FrameCount) return false;
			switch (co.waitFor)
			{
				case WaitForSeconds _: return Now >= co.waitUntil;
				// The frame stops here for up to 15 seconds, and the coroutine then resumes
				// whether or not the download finished; Unity never blocks and resumes it in a
				// later frame once the request is done.
				case WWW w: w.task.Wait(TimeSpan.FromSeconds(15)); return true;
				case Coroutine c: return c.done;
				default: return true;
			}
		}

		internal static void StopCoroutinesUnder(GameObject g)
		{
			foreach (Coroutine co in coroutines)
				for (Transform t = co.owner.transform; t != null; t = t.parent)
					if (ReferenceEquals(t.gameObject, g)) { co.done = true; break; }
		}

		// ---- objects ----
		internal static void Destroy(Object o) { if (o) doomed.Add(o); }

		static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject g)
			{
				foreach (Component c in g.components.ToArray()) if (c is MonoBehaviour mb && mb.awoken) Call(mb, "OnDestroy");
				StopCoroutinesUnder(g);
				foreach (Transform c in g.transform.children.ToArray()) DestroyNow(c.gameObject);
				g.transform.parent = null;
				foreach (Component c in g.components) c.destroyed = true;
				objects.Remove(g);
			}
			else if (o is Component c)
			{
				c.gameObject.components.Remove(c);
				if (c is MonoBehaviour mb)
				{
					if (mb.awoken) Call(mb, "OnDestroy");
					StopCoroutines(mb);
				}
			}
			o.destroyed = true;
		}

		internal static void StopCoroutines(MonoBehaviour mb) { foreach (Coroutine co in coroutines) if (co.owner == mb) co.done = true; }

		internal static Object Clone(Object original)
		{
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			bool wasLoading = loading;
			loading = true;
			GameObject copy = CloneTree(src, null, map);
			loading = wasLoading;
			foreach (var pair in map)
				if (pair.Key is Component sc && !(sc is Transform)) CopyFields(sc, (Component)pair.Value, map);
			copy.name = src.name + "(Clone)";
			if (!loading)
				foreach (MonoBehaviour mb in copy.GetComponentsInChildren<MonoBehaviour>()) if (!mb.awoken) Awake(mb);
			return map[original];
		}

		static GameObject CloneTree(GameObject s, Transform parent, Dictionary<Object, Object> map)
		{
			var g = new GameObject(s.name) { layer = s.layer, tag = s.tag };
			g.activeSelf = s.activeSelf;
			map[s] = g; map[s.transform] = g.transform;
			g.transform.parent = parent;
			g.transform.localPosition = s.transform.localPosition;
			g.transform.localRotation = s.transform.localRotation;
			g.transform.localScale = s.transform.localScale;
			foreach (Component c in s.components)
				if (!(c is Transform)) map[c] = g.AddComponent(c.GetType());
			foreach (Transform child in s.transform.children) CloneTree(child.gameObject, g.transform, map);
			return g;
		}

		/// <summary>Copies what the engine would serialise: public fields not marked NonSerialized (all of an engine component's).</summary>
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Private fields of game scripts are skipped even when marked SerializeField,
					// which Unity would copy. Other values, lists and serializable classes
					// included, are shared by reference rather than deep-copied as Unity's
					// serialisation does. A Material array goes over as the same array object.
					if (f.IsDefined(typeof(NonSerializedAttribute)) || (!f.IsPublic && t.Assembly != typeof(Engine).Assembly)) continue;
					object v = f.GetValue(from);
					if (v is Object o && map.TryGetValue(o, out Object mapped)) v = mapped;
					else if (v is Object[] arr && arr.GetType().GetElementType() != typeof(Material))
					{
						var copy = (Object[])arr.Clone();
						for (int i = 0; i < copy.Length; i++) if (copy[i] != null && map.TryGetValue(copy[i], out Object m)) copy[i] = m;
						v = copy;
					}
					f.SetValue(to, v);
				}
		}

		// ---- scenes ----
		internal static void RequestLevel(string name) => pendingLevel = name;

		/// <summary>Unloads the scene (all but the kept objects) and builds the named one; Start comes in the next frame.</summary>
		public static void LoadLevel(string name)
		{
			foreach (GameObject g in Live()) if (g.transform.parent == null && g.sceneName != Kept) DestroyNow(g);
			LevelName = name;
			loading = true;
			try { SceneBuilder?.Invoke(name); }
			finally { loading = false; }
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (!mb.destroyed && !mb.awoken && mb.gameObject.activeInHierarchy && !mb.gameObject.asset) Awake(mb);
		}

		// ---- the frame ----
		static bool Runs(MonoBehaviour mb) => !mb.destroyed && mb.enabled && mb.started && !mb.gameObject.asset && mb.gameObject.activeInHierarchy;

		static void Each(string message)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray()) if (Runs(mb)) Call(mb, message);
		}

		public static void Frame()
		{
			FrameCount++;
			Now += Step;
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (mb.destroyed || mb.gameObject.asset || !mb.gameObject.activeInHierarchy) continue;
				if (!mb.awoken) Awake(mb);
				if (mb.enabled && !mb.started) { mb.started = true; Call(mb, "Start"); }
			}
			// No FixedUpdate is ever sent, and Physics moves nothing but a body that was just let
			// go of.
			Physics();
			Mouse();
			Each("Update");
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done) continue;
				if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) co.done = true;
				else if (Ready(co)) Advance(co);
			}
			coroutines.RemoveAll(c => c.done);
			Each("LateUpdate");
			drawing = new List<Control>();
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (Runs(mb) && Method(mb.GetType(), "OnGUI", false) != null)
				{
					GUI.matrix = Matrix4x4.identity; GUI.skin = GUI.defaultSkin; GUI.enabled = true;
					// Unity sends OnGUI several times a frame, for layout and for each input and
					// repaint event; here it runs once per frame.
					Call(mb, "OnGUI");
				}
			Controls = drawing;
			clickIndex = -1;
			// Objects destroyed during Update are removed only here, after OnGUI, so such a
			// behaviour still gets this frame's OnGUI; Unity finishes the destruction before
			// rendering.
			foreach (Object o in doomed.ToArray()) DestroyNow(o);
			doomed.Clear();
			behaviours.RemoveAll(b => b.destroyed);
			if (pendingLevel != null) { string l = pendingLevel; pendingLevel = null; LoadLevel(l); }
			KeysDown.Clear();
			KeysUp.Clear();
		}

		static void Physics()
		{
			foreach (GameObject g in Live())
			{
				Rigidbody rb = g.GetComponent<Rigidbody>();
				if (rb == null || !rb.landing || !g.activeInHierarchy) continue;
				rb.landing = false;
				if (rb.isKinematic) continue;
				// Gravity, roughly: a body let go of above the object it lies on settles just above it.
				Transform under = g.transform.parent;
				// Unlike Unity's simulation, a released body with gravity only drops to 0.05 above
				// its parent's origin, and only when that parent has a BoxCollider;
				// OnCollisionEnter is sent even with no parent, and then carries a null rigidbody.
				if (rb.useGravity && under != null && under.GetComponent<BoxCollider>() != null && g.transform.position.y > under.position.y + 0.05f)
					g.transform.position = new Vector3(g.transform.position.x, under.position.y + 0.05f, g.transform.position.z);
				var hit = new Collision { rigidbody = under?.GetComponent<Rigidbody>() };
				CallAll(g, "OnCollisionEnter", hit);
			}
		}

		static void Mouse()
		{
			// Only BoxColliders on the main camera's ray are hit, and only OnMouseDown,
			// OnMouseDrag and OnMouseUp are sent; Unity also uses other colliders and sends
			// OnMouseEnter, OnMouseOver, OnMouseExit and OnMouseUpAsButton.
			if (MouseHeld && !mouseWasHeld)
			{
				mouseTarget = Raycast(MousePosition);
				if (mouseTarget != null) CallAll(mouseTarget, "OnMouseDown");
			}
			else if (MouseHeld && mouseTarget) CallAll(mouseTarget, "OnMouseDrag");
			else if (!MouseHeld && mouseWasHeld && mouseTarget) { CallAll(mouseTarget, "OnMouseUp"); mouseTarget = null; }
			mouseWasHeld = MouseHeld;
		}

		/// <summary>The nearest box collider under a screen point, seen from the main camera.</summary>
		public static GameObject Raycast(Vector3 screen)
		{
			Camera cam = Camera.main;
			if (cam == null) return null;
			Ray ray = cam.ScreenPointToRay(screen);
			GameObject best = null;
			float bestT = float.MaxValue;
			foreach (GameObject g in Live())
			{
				BoxCollider box = g.GetComponent<BoxCollider>();
				if (box == null || !box.enabled || !g.activeInHierarchy || g.layer == 2) continue;
				Vector3 o = g.transform.InverseTransformPoint(ray.origin), d = g.transform.InverseTransformPoint(ray.origin + ray.direction) - o;
				Vector3 lo = box.center - box.size / 2, hi = box.center + box.size / 2;
				float t0 = 0, t1 = float.MaxValue;
				bool miss = false;
				for (int a = 0; a < 3 && !miss; a++)
				{
					float oa = a == 0 ? o.x : a == 1 ? o.y : o.z, da = a == 0 ? d.x : a == 1 ? d.y : d.z;
					float la = a == 0 ? lo.x : a == 1 ? lo.y : lo.z, ha = a == 0 ? hi.x : a == 1 ? hi.y : hi.z;
					if (Math.Abs(da) < 1e-9) { miss = oa < la || oa > ha; continue; }
					float ta = (la - oa) / da, tb = (ha - oa) / da;
					t0 = Math.Max(t0, Math.Min(ta, tb)); t1 = Math.Min(t1, Math.Max(ta, tb));
					miss = t0 > t1;
				}
				if (!miss && t0 < bestT) { bestT = t0; best = g; }
			}
			return best;
		}

		/// <summary>A screen point where the pointer rests on this object (not on something in front of it), or null.</summary>
		public static Vector3? PointerOn(GameObject g)
		{
			BoxCollider box = g.GetComponent<BoxCollider>();
			Camera cam = Camera.main;
			if (box == null || cam == null) return null;
			float[] us = { 0, 0.3f, -0.3f }, vs = { 0, 0.4f, -0.4f, 0.2f, -0.2f, 0.45f, -0.45f };
			foreach (float v in vs)
				foreach (float u in us)
				{
					Vector3 s = cam.WorldToScreenPoint(g.transform.TransformPoint(box.center + new Vector3(u * box.size.x, v * box.size.y, 0)));
					if (s.z > 0 && Raycast(s) == g) return s;
				}
			return null;
		}

		// ---- GUI ----
		public class Control
		{
			public int Index;
			public string Kind, Text, Value;
			public Rect Rect;
			public bool Enabled, Clicked;
			public float SetValue;
		}
		static List<Control> drawing = new List<Control>();
		static int clickIndex = -1;
		static float clickValue;
		public static IReadOnlyList<Control> Controls { get; private set; } = new List<Control>();

		internal static Control Draw(Control c)
		{
			c.Index = drawing.Count;
			drawing.Add(c);
			if (c.Index == clickIndex && c.Enabled) { c.Clicked = true; c.SetValue = clickValue; clickIndex = -1; }
			return c;
		}

		/// <summary>Routes a click (or a slider value) to control number n of the next frame.</summary>
		public static void ClickControl(int n, float value = 0) { clickIndex = n; clickValue = value; }

		// ---- the host's other calls ----
		public static void Quit()
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (!mb.destroyed && !mb.gameObject.asset) Call(mb, "OnApplicationQuit");
			foreach (GameObject g in Live()) if (g.transform.parent == null) DestroyNow(g);
			PlayerPrefs.Save();
		}

		/// <summary>Forgets every object, coroutine and input, and rereads PlayerPrefs: a new start of the program.</summary>
		public static void Reset()
		{
			foreach (GameObject g in objects.ToArray()) if (g.transform.parent == null && !g.asset) DestroyNow(g);
			behaviours.RemoveAll(b => b.destroyed); coroutines.Clear(); doomed.Clear();
			Now = 0; FrameCount = 0; LevelName = ""; pendingLevel = null;
			KeysHeld.Clear(); KeysDown.Clear(); KeysUp.Clear();
			MouseHeld = mouseWasHeld = false; mouseTarget = null; LastSound = null;
			Controls = new List<Control>(); clickIndex = -1;
			PlayerPrefs.Reload();
		}
	}
}
