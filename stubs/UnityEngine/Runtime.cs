// Stand-in of the UnityEngine runtime services the game calls (Unity itself is not on this machine):
// application and scene switching, time, screen, input, device info, log, PlayerPrefs (a file), WWW (real HTTP).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using StandIn;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, OSXDashboardPlayer, IPhonePlayer, Android, LinuxPlayer }
	public enum SystemLanguage { Arabic, Chinese, English, French, German, Hindi, Italian, Japanese, Korean, Portuguese, Russian, Spanish, Unknown }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		/// <summary>
		/// Always LinuxPlayer whatever the machine, where Unity reports the platform actually
		/// running.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
		public static string loadedLevelName => Engine.LevelName;
		public static void LoadLevel(string name) => Engine.RequestLevel(name);
		public static string persistentDataPath => Engine.DataFolder;
		public static string dataPath => Path.Combine(AppContext.BaseDirectory, "Data");
		/// <summary>
		/// A fixed value with no network check, unlike Unity, which reports NotReachable when
		/// offline.
		/// </summary>
		public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
		/// <summary>
		/// Only writes a line to Engine.Out; Unity opens the address in the system's browser.
		/// </summary>
		public static void OpenURL(string url) => Engine.Out.WriteLine("[open] " + url);
		/// <summary>From the LANG setting, e.g. fr_FR.UTF-8 gives French.</summary>
		public static SystemLanguage systemLanguage
		{
			get
			{
				string lang = Environment.GetEnvironmentVariable("LANG") ?? "";
				string[] codes = { "ar", "zh", "en", "fr", "de", "hi", "it", "ja", "ko", "pt", "ru", "es" };
				int i = lang.Length >= 2 ? Array.IndexOf(codes, lang.Substring(0, 2)) : -1;
				// An unset or unlisted LANG gives English here, where Unity returns
				// SystemLanguage.Unknown for a language it cannot tell.
				return i < 0 ? SystemLanguage.English : (SystemLanguage)i;
			}
		}
	}

	public static class Time
	{
		public static float time => Engine.Now;
		public static float deltaTime => Engine.Step;
		/// <summary>
		/// Only a field here: neither time nor deltaTime reads it, whereas Unity scales deltaTime
		/// by it.
		/// </summary>
		public static float timeScale = 1;
	}

	public static class Screen
	{
		public static int width => Engine.ScreenWidth;
		public static int height => Engine.ScreenHeight;
	}

	public enum KeyCode { RightCommand = 309, RightApple = 309, LeftCommand = 310, RightControl = 305, LeftControl = 306 }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 deltaPosition, position;
		public int tapCount;
	}

	public static class Input
	{
		static string Name(KeyCode k) => k switch
		{
			KeyCode.LeftControl => "left ctrl", KeyCode.RightControl => "right ctrl",
			KeyCode.LeftCommand => "left cmd", _ => "right cmd"
		};
		public static bool GetKey(string name) => Engine.KeysHeld.Contains(name);
		public static bool GetKey(KeyCode key) => GetKey(Name(key));
		public static bool GetKeyDown(string name) => Engine.KeysDown.Contains(name);
		public static bool GetKeyUp(string name) => Engine.KeysUp.Contains(name);
		public static bool anyKeyDown => Engine.KeysDown.Count > 0;
		public static bool GetMouseButton(int button) => button == 0 && Engine.MouseHeld;
		public static Vector3 mousePosition => Engine.MousePosition;
		/// <summary>
		/// Axes always read 0 and no touches exist, unlike Unity, which reads configured axes and
		/// the device's touches.
		/// </summary>
		public static float GetAxis(string axis) => 0;
		public static int touchCount => 0;
		public static Touch GetTouch(int index) => throw new ArgumentOutOfRangeException(nameof(index));
	}

	public static class SystemInfo
	{
		public static string deviceModel => Environment.MachineName;
		public static string operatingSystem => System.Runtime.InteropServices.RuntimeInformation.OSDescription;
		public static string deviceUniqueIdentifier =>
			File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
	}

	public static class Debug
	{
		public static void Log(object message) => Engine.Out.WriteLine("[log] " + message);
	}

	public interface ILocalUser { string id { get; } }
	public static class Social
	{
		class LocalUser : ILocalUser { public string id => string.Empty; }
		public static ILocalUser localUser { get; } = new LocalUser();
	}

	/// <summary>Kept in PlayerPrefs.txt under Application.persistentDataPath; Save writes it.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> prefs;
		static string File_ => Path.Combine(Engine.DataFolder, "PlayerPrefs.txt");
		static Dictionary<string, object> Prefs
		{
			get
			{
				if (prefs != null) return prefs;
				prefs = new Dictionary<string, object>();
				if (File.Exists(File_))
					foreach (string line in File.ReadAllLines(File_))
					{
						string[] f = line.Split('\t');
						if (f.Length < 3) continue;
						string v = Uri.UnescapeDataString(f[2]);
						prefs[Uri.UnescapeDataString(f[1])] = f[0] == "i" ? int.Parse(v) : f[0] == "f" ? float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : (object)v;
					}
				return prefs;
			}
		}
		/// <summary>Forgets what was read, so the next read comes from the file (a new start).</summary>
		internal static void Reload() => prefs = null;
		public static int GetInt(string key) => GetInt(key, 0);
		public static int GetInt(string key, int def) => Prefs.TryGetValue(key, out object v) && v is int i ? i : def;
		public static float GetFloat(string key, float def) => Prefs.TryGetValue(key, out object v) && v is float f ? f : def;
		public static string GetString(string key) => GetString(key, string.Empty);
		public static string GetString(string key, string def) => Prefs.TryGetValue(key, out object v) && v is string s ? s : def;
		public static void SetInt(string key, int value) => Prefs[key] = value;
		public static void SetFloat(string key, float value) => Prefs[key] = value;
		public static void SetString(string key, string value) => Prefs[key] = value;
		/// <summary>
		/// Only this call writes the file; Unity also writes prefs to disk when the application
		/// quits.
		/// </summary>
		public static void Save()
		{
			Directory.CreateDirectory(Engine.DataFolder);
			var lines = new List<string>();
			foreach (var p in Prefs)
			{
				string kind = p.Value is int ? "i" : p.Value is float ? "f" : "s";
				string v = p.Value is float f ? f.ToString("R", System.Globalization.CultureInfo.InvariantCulture) : p.Value.ToString();
				lines.Add(kind + "\t" + Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(v));
			}
			File.WriteAllLines(File_, lines);
		}
	}

	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string name, string value) => fields.Add(new KeyValuePair<string, string>(name, value ?? string.Empty));
		public void AddField(string name, int value) => AddField(name, value.ToString());
	}

	/// <summary>A real HTTP request, GET or (with a form) POST; a coroutine that yields it resumes when it is done.</summary>
	public class WWW
	{
		static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(10) };
		internal readonly Task task;
		public string text { get; private set; }
		public string error { get; private set; }
		public bool isDone => task.IsCompleted;

		public WWW(string url) : this(url, null) { }
		public WWW(string url, WWWForm form)
		{
			task = Task.Run(async () =>
			{
				try
				{
					HttpResponseMessage r = form == null ? await client.GetAsync(url) : await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
					text = await r.Content.ReadAsStringAsync();
					if (!r.IsSuccessStatusCode) error = (int)r.StatusCode + " " + r.ReasonPhrase;
				}
				catch (Exception e) { error = e.Message; text = string.Empty; }
			});
		}
	}
}
