// Stand-in of the UnityEngine components and assets the game calls (Unity itself is not on this machine).
// Nothing is drawn and no physics is simulated: they hold the state the scripts read and write.
using System;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
	public class Material : Object
	{
		public Color color = Color.white;
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		public Material(string name) { this.name = name; }
		public Material(Material source)
		{
			name = source.name; color = source.color;
			foreach (var t in source.textures) textures[t.Key] = t.Value;
		}
		public Texture GetTexture(string property) => textures.TryGetValue(property, out Texture t) ? t : null;
		public void SetTexture(string property, Texture texture) => textures[property] = texture;
	}

	public class Texture : Object { }
	public class Texture2D : Texture { public Texture2D(int width, int height) { } }
	public class RenderTexture : Texture { public RenderTexture(int width, int height, int depth) { } }

	public class Renderer : Component
	{
		public Material[] sharedMaterials = new Material[0];
		[NonSerialized] Material[] instances;
		/// <summary>As in the engine, the first read gives this renderer its own copies of the shared materials.</summary>
		public Material[] materials
		{
			get { return instances ??= Array.ConvertAll(sharedMaterials, m => m == null ? null : new Material(m)); }
			set { sharedMaterials = value; instances = null; }
		}
		public Material material { get => materials.Length > 0 ? materials[0] : null; set => materials = new[] { value }; }
	}
	public class MeshRenderer : Renderer { }

	public enum RigidbodyConstraints { None = 0, FreezeRotation = 112, FreezeAll = 126 }

	public class Rigidbody : Component
	{
		bool kinematic;
		[NonSerialized] internal bool landing;
		public bool useGravity = true;
		public bool freezeRotation;
		public RigidbodyConstraints constraints;
		public Vector3 velocity, angularVelocity;
		/// <summary>A body let go of (kinematic turned off) lands on the next physics step (OnCollisionEnter).</summary>
		public bool isKinematic { get => kinematic; set { if (kinematic && !value) landing = true; kinematic = value; } }
		public void WakeUp() { }
		public void AddExplosionForce(float force, Vector3 position, float radius, float upwardsModifier) { }
	}

	public class Collision
	{
		public Rigidbody rigidbody { get; internal set; }
	}

	public class Collider : Component { public bool enabled = true; }
	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}

	public class AudioClip : Object
	{
		public float length { get; private set; }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
			new AudioClip { name = name, length = (float)lengthSamples / frequency };
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float pitch = 1;
		public float volume = 1;
		[NonSerialized] float startedAt = float.NaN;
		public void Play() { startedAt = Time.time; Engine.Played(this); }
		/// <summary>True while the clip's length (at this pitch) has not passed since Play.</summary>
		public bool isPlaying => clip != null && !float.IsNaN(startedAt) && Time.time < startedAt + clip.length / Math.Abs(pitch == 0 ? 1 : pitch);
	}

	public enum LightShadows { None, Hard, Soft }
	public class Light : Behaviour { public LightShadows shadows = LightShadows.Soft; }

	public struct Ray
	{
		public Vector3 origin, direction;
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
		public static Camera main
		{
			get
			{
				foreach (GameObject g in Engine.Live())
					if (g.tag == "MainCamera" && g.activeInHierarchy && g.GetComponent<Camera>() is Camera c && c.enabled) return c;
				return null;
			}
		}
		float Focal => Screen.height / 2f / (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
		/// <summary>Perspective projection: pixels from the bottom left, z the depth in front of the camera.</summary>
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			return new Vector3(Screen.width / 2f + l.x * Focal / l.z, Screen.height / 2f + l.y * Focal / l.z, l.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 s) =>
			transform.position + transform.rotation * new Vector3((s.x - Screen.width / 2f) * s.z / Focal, (s.y - Screen.height / 2f) * s.z / Focal, s.z);
		public Ray ScreenPointToRay(Vector3 s) => new Ray
		{
			origin = transform.position,
			direction = (transform.rotation * new Vector3((s.x - Screen.width / 2f) / Focal, (s.y - Screen.height / 2f) / Focal, 1)).normalized
		};
	}
}
