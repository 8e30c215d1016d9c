// The host's side of the stand-in engine. This class has NO counterpart in Unity: the player and the
// tests use it to register scenes, prefabs and layer names, hold keys and step frames. Plain C#.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class EngineHost
	{
		// The PlayerPrefs file.
		public static string PrefsPath = "PlayerPrefs.txt";

		// Set by Application.Quit.
		public static bool QuitRequested { get; internal set; }

		// Forgets scenes, prefabs, layers, every object, time, keys, the quit flag and pending loads;
		// PlayerPrefs are read again from PrefsPath on next use; Random is seeded with 0.
		public static void Reset() { Engine.Reset(); }

		// Application.LoadLevel(name) runs build; objects it makes wake when it is done.
		public static void RegisterScene(string name, Action build) { Engine.scenes[name] = build; }

		// Built (as an asset: never in the scene) on the first Resources.Load(path), then cached.
		public static void RegisterPrefab(string path, Func<GameObject> build) { Engine.prefabs[path] = build; }

		public static void RegisterLayer(string name, int layer) { Engine.layers[name] = layer; }

		// GetKeyDown / GetKeyUp are true during the next frame only.
		public static void SetKey(KeyCode key, bool held) { Input.Set(key, held); }

		// Runs frames, doing any pending LoadLevel first.
		public static void Step(int frames = 1) { Engine.Step(frames); }

		public static void SetSeed(int seed) { Random.rng = new System.Random(seed); }

		// Every live scene object (roots and children, active or not), in creation order.
		public static IEnumerable<GameObject> SceneObjects() { return Engine.objects.Where(g => !g.destroyed).ToList(); }
	}
}
