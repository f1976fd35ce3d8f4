// Stand-in of the UnityEngine object model (Unity itself is not on this machine): objects, game objects,
// components, transforms, behaviours, coroutines and scenes, with the runtime behaviour the game relies on.
// The frame loop that drives them is StandIn.Engine (Engine.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using StandIn;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal bool destroyed;
		public string name;

		static bool Dead(Object o) => (object)o == null || o.destroyed;
		public static implicit operator bool(Object o) => !Dead(o);
		public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => o is Object u ? this == u : o == null && destroyed;
		public override int GetHashCode() => base.GetHashCode();
		/// <summary>
		/// Gives just the name; Unity's Object.ToString adds the type in parentheses, as in "Cube
		/// (UnityEngine.GameObject)".
		/// </summary>
		public override string ToString() => name;

		public static void Destroy(Object o) => Engine.Destroy(o);
		public static void DontDestroyOnLoad(Object o) => Engine.KeepOnLoad(o);
		public static Object Instantiate(Object original) => Engine.Clone(original);
		public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original);
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelf = true;
		internal bool asset;
		internal string sceneName;
		public int layer;
		/// <summary>
		/// Any string is accepted here, while Unity throws when a tag that is not defined in the
		/// project is assigned.
		/// </summary>
		public string tag = "Untagged";
		public Transform transform { get; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			transform.go = this;
			components.Add(transform);
			Engine.Register(this);
		}

		public Scene scene => new Scene(transform.root.gameObject.sceneName);
		public bool activeInHierarchy => !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public bool active { get => activeInHierarchy; set => SetActive(value); }
		/// <summary>
		/// No OnEnable or OnDisable is sent here, and a behaviour whose object is first activated
		/// gets Awake only at the next Engine.Frame, where Unity calls it during SetActive(true).
		/// </summary>
		public void SetActive(bool value)
		{
			if (activeSelf == value) return;
			activeSelf = value;
			if (!value) Engine.StopCoroutinesUnder(this);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type);
			c.go = this;
			components.Add(c);
			Engine.Added(c);
			return c;
		}

		public T GetComponent<T>() where T : class
		{
			foreach (Component c in components) if (!c.destroyed && c is T t) return t;
			return null;
		}
		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public Component GetComponent(string type)
		{
			foreach (Component c in components) if (!c.destroyed && c.GetType().Name == type) return c;
			return null;
		}
		public Component[] GetComponentsInChildren(Type type) => transform.GetComponentsInChildren(type);
		public T[] GetComponentsInChildren<T>() where T : Component => transform.GetComponentsInChildren<T>();

		public void SendMessage(string method) => Engine.Send(this, method, null, false);
		public void SendMessage(string method, object value) => Engine.Send(this, method, value, true);

		public static GameObject Find(string name)
		{
			// Matches the whole name only; Unity also takes a path such as "Parent/Child" here.
			foreach (GameObject g in Engine.Live()) if (g.name == name && g.activeInHierarchy) return g;
			return null;
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject go;
		public GameObject gameObject => go;
		public Transform transform => go.transform;
		public new string name { get => go.name; set => go.name = value; }
		public T GetComponent<T>() where T : class => go.GetComponent<T>();
		public Component GetComponent(Type type) => go.GetComponent(type);
		public Component[] GetComponentsInChildren(Type type)
		{
			var found = new List<Component>();
			Collect(transform, type, found);
			return found.ToArray();
		}
		public T[] GetComponentsInChildren<T>() where T : Component => Array.ConvertAll(GetComponentsInChildren(typeof(T)), c => (T)c);
		static void Collect(Transform t, Type type, List<Component> found)
		{
			if (!t.gameObject.activeInHierarchy && !t.gameObject.asset) return;
			foreach (Component c in t.gameObject.components) if (!c.destroyed && type.IsInstanceOfType(c)) found.Add(c);
			foreach (Transform child in t.children.ToArray()) Collect(child, type, found);
		}
		public void SendMessage(string method, object value) => go.SendMessage(method, value);
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// A plain field in this stub: changing it sends no OnEnable or OnDisable, as the Unity
		/// property does.
		/// </summary>
		public bool enabled = true;
	}

	public class Coroutine
	{
		internal IEnumerator routine;
		internal MonoBehaviour owner;
		internal object waitFor;
		internal float waitUntil;
		internal int steppedFrame;
		internal bool done;
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken, started;
		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
		public void StopAllCoroutines() => Engine.StopCoroutines(this);
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Transform : Component
	{
		Vector3 localPos;
		Quaternion localRot = Quaternion.identity;
		Vector3 localScl = Vector3.one;
		Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get => localPos; set => localPos = value; }
		public Quaternion localRotation { get => localRot; set => localRot = Quaternion.Normalize(value); }
		public Vector3 localScale { get => localScl; set => localScl = value; }
		public Vector3 lossyScale => parentT == null ? localScl : Vector3.Scale(parentT.lossyScale, localScl);

		public Vector3 position
		{
			get => parentT == null ? localPos : parentT.TransformPoint(localPos);
			set => localPos = parentT == null ? value : parentT.InverseTransformPoint(value);
		}
		public Quaternion rotation
		{
			get => parentT == null ? localRot : parentT.rotation * localRot;
			set => localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
		}
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }

		/// <summary>
		/// Scales by the per-axis product of all scales and then rotates by the world rotation,
		/// which differs from Unity's matrix chain when a rotated child sits under a non-uniformly
		/// scaled parent.
		/// </summary>
		public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 s = lossyScale, l = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(l.x / s.x, l.y / s.y, l.z / s.z);
		}

		/// <summary>Setting the parent keeps the world pose, as in the engine.</summary>
		public Transform parent
		{
			get => parentT;
			set
			{
				if (ReferenceEquals(value, null) || value.destroyed) value = null;
				if (ReferenceEquals(parentT, value)) return;
				for (Transform t = value; t != null; t = t.parentT)
					if (t == this) { Debug.Log("Setting the parent of " + go.name + " to itself or its child: the parent is kept."); return; }
				Vector3 p = position, s = lossyScale; Quaternion r = rotation;
				parentT?.children.Remove(this);
				parentT = value;
				parentT?.children.Add(this);
				position = p; rotation = r;
				if (parentT != null) Engine.MoveToScene(go, parentT.root.gameObject.sceneName);
				Vector3 ps = parentT == null ? Vector3.one : parentT.lossyScale;
				localScl = new Vector3(s.x / ps.x, s.y / ps.y, s.z / ps.z);
			}
		}
		public Transform root => parentT == null ? this : parentT.root;
		public int childCount => children.Count;
		public Transform GetChild(int i) => children[i];
		public void DetachChildren() { foreach (Transform c in children.ToArray()) c.parent = null; }
		public void Rotate(Vector3 axis, float angle) => localRotation = localRot * Quaternion.AngleAxis(angle, axis);
		public void Rotate(float x, float y, float z) => localRotation = localRot * Quaternion.Euler(x, y, z);
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; }
		public Scene(string name) { this.name = name; }
		public GameObject[] GetRootGameObjects()
		{
			var roots = new List<GameObject>();
			foreach (GameObject g in Engine.Live()) if (g.transform.parent == null && g.sceneName == name) roots.Add(g);
			return roots.ToArray();
		}
	}
}
