// Stand-in for Unity's engine core: object registry, lifecycle (Awake, Start, FixedUpdate, Update,
// LateUpdate), coroutines, animation events, messages, Instantiate's copy and scene loading; plain C#,
// no Unity code.
// Scripts' methods are found by name through reflection (private too), cached per type. An exception in
// a script is written to standard error and the frame goes on, as Unity logs it and goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();   // scene, creation order
		static readonly List<GameObject> assets = new List<GameObject>();
		internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
		static readonly Dictionary<string, GameObject> built = new Dictionary<string, GameObject>();
		internal static readonly Dictionary<string, int> layers = new Dictionary<string, int>();
		static readonly List<MonoBehaviour> toStart = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();
		static int buildDepth, assetDepth;
		static bool inFrame;
		static string pendingLoad;
		static double fixedTime;
		internal static double time;

		static Engine() { Reset(); }

		internal static void Reset()
		{
			foreach (GameObject go in objects) Kill(go);
			foreach (GameObject go in assets) Kill(go);
			objects.Clear(); assets.Clear(); scenes.Clear(); prefabs.Clear(); built.Clear();
			toStart.Clear(); coroutines.Clear();
			layers.Clear();
			layers["Default"] = 0;
			layers["Ignore Raycast"] = layers["IgnoreRaycast"] = 2;
			buildDepth = assetDepth = 0;
			inFrame = false;
			pendingLoad = null;
			time = fixedTime = 0;
			Time.timeScale = 1; Time.frameCount = 0; Time.deltaTime = Time.unscaledDeltaTime = 0; Time.fixedDeltaTime = 0.02f;
			Application.targetFrameRate = 30;
			Application.loadedLevelName = "";
			Physics.Reset();
			Input.Reset();
			PlayerPrefs.Unload();
			// Random is seeded with 0 on every Reset, so the random sequence repeats from run to
			// run, unlike Unity, whose seed differs each run.
			Random.rng = new System.Random(0);
			EngineHost.QuitRequested = false;
		}

		// ---- objects ----

		internal static void Register(GameObject go)
		{
			if (assetDepth > 0) { go.asset = true; assets.Add(go); }
			else objects.Add(go);
		}

		internal static GameObject LoadPrefab(string path)
		{
			GameObject go;
			if (built.TryGetValue(path, out go)) return go;
			Func<GameObject> build;
			if (!prefabs.TryGetValue(path, out build)) return null;
			assetDepth++;
			try { go = build(); }
			finally { assetDepth--; }
			return built[path] = go;
		}

		internal static Type FindType(string name)
		{
			Type t = typeof(Object).Assembly.GetType("UnityEngine." + name);
			if (t != null) return t;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
				if ((t = a.GetType(name)) != null) return t;
			return null;
		}

		internal static Component AddComponent(GameObject go, Type type)
		{
			if (type == null || !typeof(Component).IsAssignableFrom(type)) return null;
			Component c = Attach(go, type);
			if (c is MonoBehaviour mb && Awakes(go) && go.activeInHierarchy) Awake(mb);
			return c;
		}

		static Component Attach(GameObject go, Type type)
		{
			Component c = (Component)New(type);
			if (c is MonoBehaviour) Fill(c, 0);
			c.gameObject = go;
			go.comps.Add(c);
			return c;
		}

		static object New(Type t)
		{
			const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			return t.GetConstructor(all, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
		}

		/// <summary>
		/// Destroy takes effect at once here: the object is marked destroyed and is skipped by the
		/// rest of the frame, whereas Unity delays destruction until after the current Update loop.
		/// </summary>
		internal static void Destroy(Object obj)
		{
			if (!obj) return;
			if (obj is GameObject go)
			{
				Transform p = go.transform.parentRef;
				if (p is not null) p.children.Remove(go.transform);
				Kill(go);
			}
			else if (obj is Transform) Console.Error.WriteLine("Can't destroy Transform component of " + obj.name);
			else if (obj is Component c) { c.gameObject.comps.Remove(c); c.destroyed = true; }
			else obj.destroyed = true;
		}

		static void Kill(GameObject go)
		{
			foreach (Transform ch in go.transform.children) Kill(ch.gameObject);
			foreach (Component c in go.comps) c.destroyed = true;
			go.destroyed = true;
		}

		internal static GameObject Find(string path)
		{
			bool rooted = path.StartsWith("/");
			path = path.TrimStart('/');
			int i = path.IndexOf('/');
			string first = i < 0 ? path : path.Substring(0, i);
			foreach (GameObject go in objects)
			{
				if (go.destroyed || go.name != first || rooted && go.transform.parentRef is not null) continue;
				Transform t = i < 0 ? go.transform : go.transform.Find(path.Substring(i + 1));
				if (t is not null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}

		// ---- lifecycle ----

		// Scene objects wake at once, except while a scene is being built (they wake when it is done).
		static bool Awakes(GameObject go) { return !go.asset && buildDepth == 0; }

		/// <summary>
		/// Awake here is not followed by OnEnable, which Unity calls right after Awake on an
		/// enabled behaviour.
		/// </summary>
		static void Awake(MonoBehaviour mb)
		{
			if (mb.awoken || mb.destroyed) return;
			mb.awoken = true;
			toStart.Add(mb);
			Call(mb, "Awake");
		}

		static void AwakeTree(GameObject go)
		{
			if (go.destroyed || !go.activeInHierarchy) return;
			foreach (Component c in go.comps.ToArray())
				if (c is MonoBehaviour mb && go.activeInHierarchy) Awake(mb);
			foreach (Transform ch in go.transform.children.ToArray()) AwakeTree(ch.gameObject);
		}

		// After SetActive or a new parent: wake what became active; stop coroutines of what became inactive.
		internal static void ActiveChanged(GameObject go, bool was)
		{
			bool now = go.activeInHierarchy;
			if (was == now || go.asset) return;
			if (now) { if (Awakes(go)) AwakeTree(go); }
			else
				foreach (Coroutine c in coroutines)
					if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) c.done = true;
		}

		static void RunStarts()
		{
			MonoBehaviour[] list = toStart.ToArray();
			toStart.Clear();
			foreach (MonoBehaviour mb in list)
			{
				if (mb.destroyed) continue;
				if (!mb.enabled || !mb.gameObject.activeInHierarchy) { toStart.Add(mb); continue; }
				mb.started = true;
				Call(mb, "Start");
			}
		}

		// The named no-argument method on every started, enabled behaviour of the active scene objects.
		static void Run(string name)
		{
			List<(MonoBehaviour, MethodInfo)> list = new List<(MonoBehaviour, MethodInfo)>();
			foreach (GameObject go in objects)
				if (!go.destroyed && go.activeInHierarchy)
					foreach (Component c in go.comps)
						if (c is MonoBehaviour mb && mb.started && mb.enabled)
						{
							MethodInfo m = Method(mb.GetType(), name);
							if (m != null && m.GetParameters().Length == 0) list.Add((mb, m));
						}
			foreach ((MonoBehaviour mb, MethodInfo m) in list)
				if (!mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy) Invoke(mb, m, null);
		}

		static MethodInfo Method(Type type, string name)
		{
			MethodInfo found;
			if (methods.TryGetValue((type, name), out found)) return found;
			const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(all))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) { found = m; break; }
			return methods[(type, name)] = found;
		}

		static void Call(MonoBehaviour mb, string name)
		{
			MethodInfo m = Method(mb.GetType(), name);
			if (m != null && m.GetParameters().Length == 0) Invoke(mb, m, null);
		}

		// A method returning IEnumerator (e.g. Start) runs as a coroutine.
		static void Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			try
			{
				IEnumerator routine = m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null) as IEnumerator;
				if (routine != null) StartCoroutine(mb, routine);
			}
			catch (Exception e) { Console.Error.WriteLine(e); }
		}

		// SendMessage: every behaviour of an active object with a method of that name, taking no argument
		// or one (given the value).
		internal static void Send(GameObject go, string name, object arg)
		{
			if (!go || !go.activeInHierarchy) return;
			foreach (Component c in go.comps.ToArray())
			{
				if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
				MethodInfo m = Method(mb.GetType(), name);
				if (m == null) continue;
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0) Invoke(mb, m, null);
				else if (arg == null || ps[0].ParameterType.IsInstanceOfType(arg)) Invoke(mb, m, new[] { arg });
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
		{
			if (routine == null) throw new ArgumentNullException(nameof(routine));
			Coroutine c = new Coroutine(mb, routine);
			// Starting a coroutine on a destroyed or inactive behaviour silently gives a finished
			// Coroutine, where Unity logs that the game object is inactive.
			if (mb.destroyed || !mb.gameObject.activeInHierarchy) { c.done = true; return c; }
			coroutines.Add(c);
			try { c.Advance(); }
			catch { c.done = true; throw; }
			return c;
		}

		static void RunCoroutines()
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done) continue;
				if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
				if (!c.Ready) continue;
				try { c.Advance(); }
				catch (Exception e) { c.done = true; Console.Error.WriteLine(e); }
			}
			coroutines.RemoveAll(c => c.done);
		}

		static void Animate()
		{
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed)
					foreach (Component c in go.comps.ToArray())
						if (c is Animation a && !a.destroyed) a.Animate();
		}

		// ---- frames and scenes ----

		internal static void Step(int frames)
		{
			LoadPending();
			for (int i = 0; i < frames; i++) Frame();
		}

		static void Frame()
		{
			inFrame = true;
			try
			{
				Input.BeginFrame();
				// Every frame lasts exactly 1/targetFrameRate seconds (1/30 when that rate is 0 or
				// less; 30 gives about 0.0333 s), so time is simulated and repeatable, whereas
				// Unity measures real frame time and treats -1 as the platform default.
				Time.unscaledDeltaTime = 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 30);
				float dt = Time.unscaledDeltaTime * Time.timeScale;
				Time.frameCount++;
				time += dt;
				Time.deltaTime = dt;
				RunStarts();
				fixedTime += dt;
				while (Time.fixedDeltaTime > 0 && fixedTime >= Time.fixedDeltaTime - 1e-6)
				{
					fixedTime -= Time.fixedDeltaTime;
					Time.deltaTime = Time.fixedDeltaTime;
					RunStarts();
					Run("FixedUpdate");
					Physics.Step();
				}
				Time.deltaTime = dt;
				RunStarts();
				Run("Update");
				RunCoroutines();
				Animate();
				Run("LateUpdate");
			}
			finally
			{
				inFrame = false;
				Input.EndFrame();
			}
			objects.RemoveAll(g => g.destroyed);
			LoadPending();
		}

		internal static void LoadLevel(string name)
		{
			// An unknown level throws here, while Unity logs that the level is not in the build
			// settings and loads nothing.
			if (!scenes.ContainsKey(name)) throw new ArgumentException("Level '" + name + "' is not registered (EngineHost.RegisterScene).");
			if (inFrame || buildDepth > 0) pendingLoad = name;
			else Load(name);
		}

		static void LoadPending()
		{
			string name = pendingLoad;
			pendingLoad = null;
			if (name != null) Load(name);
		}

		// Every root not kept by DontDestroyOnLoad goes; the scene is built, then its objects wake.
		static void Load(string name)
		{
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.transform.parentRef is null && !go.keep) Destroy(go);
			objects.RemoveAll(g => g.destroyed);
			Application.loadedLevelName = name;
			buildDepth++;
			try { scenes[name](); }
			finally { buildDepth--; }
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parentRef is null) AwakeTree(go);
		}

		// ---- Instantiate ----

		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src is null)
			{
				Object o = original.Clone();
				o.name = original.name + "(Clone)";
				return o;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<(Component, Component)> pairs = new List<(Component, Component)>();
			GameObject root = CopyTree(src, null, map, pairs);
			root.name = src.name + "(Clone)";
			root.transform.localPosition = position ?? src.transform.position;
			root.transform.localRotation = rotation ?? src.transform.rotation;
			foreach ((Component o, Component c) in pairs) c.CopyFrom(o, map);
			if (Awakes(root)) AwakeTree(root);
			return original is Component ? (Object)map[original] : root;
		}

		static GameObject CopyTree(GameObject g, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs)
		{
			GameObject c = new GameObject(g.name) { tag = g.tag, layer = g.layer, activeFlag = g.activeFlag };
			Transform t = c.transform, s = g.transform;
			if (parent is not null) t.Attach(parent);
			t.localPosition = s.localPosition; t.localRotation = s.localRotation; t.localScale = s.localScale;
			map[g] = c;
			map[s] = t;
			foreach (Component comp in g.comps)
				if (!(comp is Transform))
				{
					Component n = Attach(c, comp.GetType());
					map[comp] = n;
					pairs.Add((comp, n));
				}
			foreach (Transform ch in s.children) CopyTree(ch.gameObject, t, map, pairs);
			return c;
		}

		// ---- Unity's serializer: public or [SerializeField] fields of serializable types ----

		static FieldInfo[] Serialized(Type type)
		{
			FieldInfo[] found;
			if (fields.TryGetValue(type, out found)) return found;
			List<FieldInfo> list = new List<FieldInfo>();
			const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(all))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && Serializable(f.FieldType))
						list.Add(f);
			return fields[type] = list.ToArray();
		}

		static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

		static Type Element(Type t) { return t.IsArray ? t.GetElementType() : IsList(t) ? t.GetGenericArguments()[0] : null; }

		static bool PlainClass(Type t)
		{
			return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t)
				&& !typeof(Delegate).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System");
		}

		static bool Serializable(Type t)
		{
			Type e = Element(t);
			if (e != null) return (!t.IsArray || t.GetArrayRank() == 1) && Element(e) == null && Serializable(e);
			return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || PlainClass(t);
		}

		// Arrays, lists and [Serializable] class values are never null, as after Unity's deserialising.
		static void Fill(object target, int depth)
		{
			foreach (FieldInfo f in Serialized(target.GetType()))
			{
				Type t = f.FieldType, e = Element(t);
				object v = f.GetValue(target);
				if (v == null)
				{
					if (t.IsArray) v = Array.CreateInstance(e, 0);
					else if (e != null || PlainClass(t) && depth < 7) v = New(t);
					else continue;
					f.SetValue(target, v);
				}
				if (PlainClass(t) && depth < 7) Fill(v, depth + 1);
				else if (e != null && PlainClass(e) && depth < 7)
				{
					IList list = (IList)v;
					for (int i = 0; i < list.Count; i++)
					{
						if (list[i] == null) list[i] = New(e);
						Fill(list[i], depth + 1);
					}
				}
			}
		}

		internal static void CopySerialized(object from, object to, Dictionary<object, object> map, int depth)
		{
			foreach (FieldInfo f in Serialized(from.GetType()))
				f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, map, depth));
		}

		// Objects inside the copied hierarchy lead to their copies; collections and plain classes are copied.
		static object CopyValue(object v, Type t, Dictionary<object, object> map, int depth)
		{
			if (v == null) return null;
			if (v is Object o) { object c; return map.TryGetValue(o, out c) ? c : o; }
			Type e = Element(t);
			if (e != null)
			{
				IList src = (IList)v;
				IList dst = t.IsArray ? Array.CreateInstance(e, src.Count) : (IList)New(t);
				for (int i = 0; i < src.Count; i++)
				{
					object x = CopyValue(src[i], e, map, depth);
					if (t.IsArray) dst[i] = x; else dst.Add(x);
				}
				return dst;
			}
			if (!PlainClass(t)) return v;
			if (depth >= 7) return null;
			object n = New(v.GetType());
			CopySerialized(v, n, map, depth + 1);
			return n;
		}
	}
}
