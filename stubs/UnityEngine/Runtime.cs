// Stand-in for Unity's runtime services (UnityEngine.Application, Time, Screen, Debug, Input, KeyCode,
// PlayerPrefs, Resources); plain C#, no Unity code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public static class Application
	{
		/// <summary>
		/// Starts at 30 in this stub, unlike Unity, where it starts at -1 and the platform's
		/// default rate is used.
		/// </summary>
		public static int targetFrameRate { get; set; } = 30;
		public static bool runInBackground { get; set; }
		public static string loadedLevelName { get; internal set; } = "";

		// Inside a frame the load is done at the end of that frame; outside one, at once.
		public static void LoadLevel(string name) { Engine.LoadLevel(name); }

		public static void Quit()
		{
			EngineHost.QuitRequested = true;
			PlayerPrefs.Save();
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; internal set; }
		public static float time { get { return (float)Engine.time; } }
	}

	public static class Screen
	{
		/// <summary>
		/// The size is always 720 by 1280 in this stub, unlike Unity, which reports the real
		/// screen's size.
		/// </summary>
		public static int width { get { return 720; } }
		public static int height { get { return 1280; } }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }

		public static void DrawLine(Vector3 start, Vector3 end) { }
	}

	public enum KeyCode
	{
		None = 0, Return = 13, Escape = 27, Space = 32, A = 97, D = 100, S = 115, W = 119,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Home = 278
	}

	// Keys are held and let go by EngineHost.SetKey; GetKeyDown/GetKeyUp are true during the next frame.
	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> nextDown = new HashSet<KeyCode>(), nextUp = new HashSet<KeyCode>();

		/// <summary>
		/// Always zero in this stub, unlike Unity, which reads the device's accelerometer.
		/// </summary>
		public static Vector3 acceleration { get { return Vector3.zero; } }

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		public static bool GetKey(string name) { return GetKey(Key(name)); }
		public static bool GetKeyDown(string name) { return GetKeyDown(Key(name)); }
		public static bool GetKeyUp(string name) { return GetKeyUp(Key(name)); }

		// Unity's lower-case key names.
		static KeyCode Key(string name)
		{
			switch (name)
			{
				case "space": return KeyCode.Space;
				case "return": return KeyCode.Return;
				case "escape": return KeyCode.Escape;
				case "home": return KeyCode.Home;
				case "up": return KeyCode.UpArrow;
				case "down": return KeyCode.DownArrow;
				case "left": return KeyCode.LeftArrow;
				case "right": return KeyCode.RightArrow;
			}
			if (name.Length == 1 && name[0] >= 'a' && name[0] <= 'z') return (KeyCode)name[0];
			throw new ArgumentException("Input Key named: " + name + " is unknown");
		}

		internal static void Set(KeyCode key, bool hold)
		{
			if (hold && held.Add(key)) nextDown.Add(key);
			else if (!hold && held.Remove(key)) nextUp.Add(key);
		}

		internal static void BeginFrame()
		{
			down.UnionWith(nextDown); nextDown.Clear();
			up.UnionWith(nextUp); nextUp.Clear();
		}

		internal static void EndFrame() { down.Clear(); up.Clear(); }

		internal static void Reset() { held.Clear(); nextDown.Clear(); nextUp.Clear(); EndFrame(); }
	}

	// Kept in a text file at EngineHost.PrefsPath ("key<TAB>i|f<TAB>value" lines, invariant culture),
	// read on first use, written by Save and by Application.Quit.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> data;

		static Dictionary<string, object> Data
		{
			get
			{
				if (data == null) Load();
				return data;
			}
		}

		public static int GetInt(string key, int defaultValue = 0) { object v; return Data.TryGetValue(key, out v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { object v; return Data.TryGetValue(key, out v) && v is float f ? f : defaultValue; }
		public static void SetInt(string key, int value) { Data[key] = value; }
		public static void SetFloat(string key, float value) { Data[key] = value; }
		public static bool HasKey(string key) { return Data.ContainsKey(key); }
		public static void DeleteAll() { Data.Clear(); }

		public static void Save()
		{
			if (data == null) return;
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in data.OrderBy(kv => kv.Key, StringComparer.Ordinal))
			{
				string value = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
				sb.Append(kv.Key).Append('\t').Append(kv.Value is int ? "i" : "f").Append('\t').Append(value).Append('\n');
			}
			File.WriteAllText(EngineHost.PrefsPath, sb.ToString());
		}

		// Forgets the values; they are read again from the file on next use.
		internal static void Unload() { data = null; }

		static void Load()
		{
			data = new Dictionary<string, object>();
			if (!File.Exists(EngineHost.PrefsPath)) return;
			foreach (string line in File.ReadAllLines(EngineHost.PrefsPath))
			{
				string[] p = line.Split('\t');
				if (p.Length != 3) continue;
				data[p[0]] = p[1] == "i" ? int.Parse(p[2], CultureInfo.InvariantCulture) : (object)float.Parse(p[2], CultureInfo.InvariantCulture);
			}
		}
	}

	// Prefabs are registered by EngineHost.RegisterPrefab and built on first load.
	public static class Resources
	{
		public static Object Load(string path) { return Engine.LoadPrefab(path); }

		// The prefab's component T (or the GameObject); null when there is none.
		public static T Load<T>(string path) where T : Object
		{
			GameObject go = Engine.LoadPrefab(path);
			if (go is null) return null;
			if (go is T t) return t;
			return typeof(Component).IsAssignableFrom(typeof(T)) ? go.GetComponent(typeof(T)) as T : null;
		}

		/// <summary>
		/// Does nothing in this stub, unlike Unity, which unloads assets that nothing refers to any
		/// more and returns an AsyncOperation.
		/// </summary>
		public static void UnloadUnusedAssets() { }
	}
}
