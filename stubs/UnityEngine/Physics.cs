// Stand-in for Unity's physics (UnityEngine.Rigidbody, Collider, BoxCollider, Collision, ContactPoint,
// Physics, Ray, RaycastHit, LayerMask, ForceMode); plain C#, no Unity code. Nothing moves by itself:
// colliders are world boxes (rotation ignored) used for enter messages and raycasts.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	// Holds values only. A force changes velocity as one step of Unity's would (mass 1); no motion follows.
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool useGravity = true;
		public Vector3 centerOfMass;
		public bool isKinematic;

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			if (isKinematic) return;
			bool instant = mode == ForceMode.VelocityChange || mode == ForceMode.Impulse;
			velocity += instant ? force : force * Time.fixedDeltaTime;
		}

		public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) { AddForce(new Vector3(x, y, z), mode); }

		/// <summary>
		/// The body is empty, so velocity is left unchanged; in Unity this adds a force pushing
		/// away from explosionPosition that falls off across explosionRadius.
		/// </summary>
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius,
			float upwardsModifier = 0f, ForceMode mode = ForceMode.Force) { }

		internal override void CopyFrom(Component o, Dictionary<object, object> map)
		{
			Rigidbody r = (Rigidbody)o;
			velocity = r.velocity; useGravity = r.useGravity; centerOfMass = r.centerOfMass; isKinematic = r.isKinematic;
		}
	}

	public abstract class Collider : Component
	{
		static int ids;
		internal readonly int id = ++ids;
		public bool isTrigger;
		public bool enabled = true;

		// The Rigidbody on this object or the nearest parent.
		internal Rigidbody attached
		{
			get
			{
				for (Transform t = transform; t is not null; t = t.parentRef)
				{
					Rigidbody r = t.GetComponent<Rigidbody>();
					if (r is not null) return r;
				}
				return null;
			}
		}

		internal abstract void Box(out Vector3 lo, out Vector3 hi);

		internal override void CopyFrom(Component o, Dictionary<object, object> map)
		{
			isTrigger = ((Collider)o).isTrigger; enabled = ((Collider)o).enabled;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		// World box: transform position plus scaled center, size times the lossy scale.
		internal override void Box(out Vector3 lo, out Vector3 hi)
		{
			Vector3 s = transform.lossyScale, c = transform.position + Vector3.Scale(center, s), h = Vector3.Scale(size, s) * 0.5f;
			h = new Vector3(Mathf.Abs(h.x), Mathf.Abs(h.y), Mathf.Abs(h.z));
			lo = c - h;
			hi = c + h;
		}

		internal override void CopyFrom(Component o, Dictionary<object, object> map)
		{
			base.CopyFrom(o, map);
			center = ((BoxCollider)o).center; size = ((BoxCollider)o).size;
		}
	}

	public struct ContactPoint
	{
		public Vector3 point { get; }
		public Collider thisCollider { get; }
		public Collider otherCollider { get; }

		internal ContactPoint(Vector3 point, Collider thisCollider, Collider otherCollider)
		{
			this.point = point; this.thisCollider = thisCollider; this.otherCollider = otherCollider;
		}
	}

	public class Collision
	{
		public Collider collider { get; }
		public GameObject gameObject { get { return collider.gameObject; } }
		public ContactPoint[] contacts { get; }

		/// <summary>
		/// Holds exactly one contact, placed at the centre of the overlap of the two boxes, whereas
		/// Unity reports the actual contact points with normals.
		/// </summary>
		internal Collision(ContactPoint contact) { collider = contact.otherCollider; contacts = new[] { contact }; }
	}

	public struct Ray
	{
		Vector3 dir;

		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; dir = direction.normalized; }

		public Vector3 origin { get; set; }
		public Vector3 direction { get { return dir; } set { dir = value.normalized; } }
	}

	// Settable so the host can make one (e.g. for UICamera.lastHit).
	public struct RaycastHit
	{
		public Collider collider { get; set; }
		public Vector3 point { get; set; }
		public float distance { get; set; }
	}

	public struct LayerMask
	{
		int mask;

		public int value { get { return mask; } set { mask = value; } }

		public static implicit operator int(LayerMask m) { return m.mask; }
		public static implicit operator LayerMask(int i) { return new LayerMask { mask = i }; }

		// -1 for a name not registered (EngineHost.RegisterLayer).
		public static int NameToLayer(string layerName)
		{
			int layer;
			return Engine.layers.TryGetValue(layerName, out layer) ? layer : -1;
		}

		public static int GetMask(params string[] layerNames)
		{
			int m = 0;
			foreach (string n in layerNames)
			{
				int l = NameToLayer(n);
				if (l >= 0) m |= 1 << l;
			}
			return m;
		}
	}

	public static class Physics
	{
		internal const int DefaultRaycastLayers = ~(1 << 2);
		static readonly HashSet<int> ignored = new HashSet<int>();
		static HashSet<long> touching = new HashSet<long>();

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
		{
			int key = System.Math.Min(layer1, layer2) * 64 + System.Math.Max(layer1, layer2);
			if (ignore) ignored.Add(key); else ignored.Remove(key);
		}

		public static bool Raycast(Ray ray, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit hit;
			return Cast(ray.origin, ray.direction, distance, layerMask, out hit);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(ray.origin, ray.direction, distance, layerMask, out hitInfo);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity,
			int layerMask = DefaultRaycastLayers)
		{
			return Cast(origin, direction, distance, layerMask, out hitInfo);
		}

		internal static void Reset()
		{
			ignored.Clear();
			touching.Clear();
		}

		static bool Ignored(int a, int b) { return ignored.Count > 0 && ignored.Contains(System.Math.Min(a, b) * 64 + System.Math.Max(a, b)); }

		// Enabled colliders on active scene objects.
		static List<Collider> Colliders()
		{
			List<Collider> list = new List<Collider>();
			foreach (GameObject go in Engine.objects)
				if (!go.destroyed && go.activeInHierarchy)
					foreach (Component c in go.comps)
						if (c is Collider col && col.enabled) list.Add(col);
			return list;
		}

		// Nearest box the ray enters (a ray starting inside a box does not hit it).
		static bool Cast(Vector3 o, Vector3 d, float dist, int mask, out RaycastHit hit)
		{
			hit = default(RaycastHit);
			d = d.normalized;
			bool found = false;
			foreach (Collider c in Colliders())
			{
				if ((mask & (1 << c.gameObject.layer)) == 0) continue;
				Vector3 lo, hi;
				c.Box(out lo, out hi);
				float tn = float.NegativeInfinity, tf = float.PositiveInfinity;
				if (!Slab(o.x, d.x, lo.x, hi.x, ref tn, ref tf) || !Slab(o.y, d.y, lo.y, hi.y, ref tn, ref tf)
					|| !Slab(o.z, d.z, lo.z, hi.z, ref tn, ref tf) || tn > tf || tn < 0 || tn > dist)
					continue;
				dist = tn;
				hit = new RaycastHit { collider = c, point = o + d * tn, distance = tn };
				found = true;
			}
			return found;
		}

		static bool Slab(float o, float d, float lo, float hi, ref float tn, ref float tf)
		{
			if (System.Math.Abs(d) < 1e-9f) return o >= lo && o <= hi;
			float t1 = (lo - o) / d, t2 = (hi - o) / d;
			tn = System.Math.Max(tn, System.Math.Min(t1, t2));
			tf = System.Math.Min(tf, System.Math.Max(t1, t2));
			return true;
		}

		// After a fixed step: enter messages for pairs whose boxes have begun to overlap.
		internal static void Step()
		{
			List<Collider> cols = Colliders();
			int n = cols.Count;
			Vector3[] lo = new Vector3[n], hi = new Vector3[n];
			Rigidbody[] rb = new Rigidbody[n];
			for (int i = 0; i < n; i++)
			{
				cols[i].Box(out lo[i], out hi[i]);
				rb[i] = cols[i].attached;
			}
			HashSet<long> now = new HashSet<long>();
			List<(Collider, Collider, Vector3)> begun = new List<(Collider, Collider, Vector3)>();
			for (int i = 0; i < n; i++)
				for (int j = i + 1; j < n; j++)
				{
					if (rb[i] is null && rb[j] is null || ReferenceEquals(rb[i], rb[j])) continue;
					if (!(lo[i].x < hi[j].x && lo[j].x < hi[i].x && lo[i].y < hi[j].y && lo[j].y < hi[i].y
						&& lo[i].z < hi[j].z && lo[j].z < hi[i].z)) continue;
					if (Ignored(cols[i].gameObject.layer, cols[j].gameObject.layer)) continue;
					int a = cols[i].id, b = cols[j].id;
					long key = (long)System.Math.Min(a, b) << 32 | (uint)System.Math.Max(a, b);
					now.Add(key);
					if (!touching.Contains(key))
					{
						Vector3 l = new Vector3(System.Math.Max(lo[i].x, lo[j].x), System.Math.Max(lo[i].y, lo[j].y), System.Math.Max(lo[i].z, lo[j].z));
						Vector3 h = new Vector3(System.Math.Min(hi[i].x, hi[j].x), System.Math.Min(hi[i].y, hi[j].y), System.Math.Min(hi[i].z, hi[j].z));
						begun.Add((cols[i], cols[j], (l + h) * 0.5f));
					}
				}
			touching = now;
			foreach ((Collider a, Collider b, Vector3 p) in begun)
			{
				if (!Live(a) || !Live(b)) continue;
				bool trigger = a.isTrigger || b.isTrigger;
				Side(a, b, trigger, p);
				if (Live(a) && Live(b)) Side(b, a, trigger, p);
			}
		}

		static bool Live(Collider c) { return !c.destroyed && c.enabled && c.gameObject.activeInHierarchy; }

		// To the collider's object and, where different, to its rigidbody's object.
		static void Side(Collider me, Collider other, bool trigger, Vector3 p)
		{
			string msg = trigger ? "OnTriggerEnter" : "OnCollisionEnter";
			object arg = trigger ? (object)other : new Collision(new ContactPoint(p, me, other));
			Rigidbody r = me.attached;
			Engine.Send(me.gameObject, msg, arg);
			if (r is not null && !ReferenceEquals(r.gameObject, me.gameObject)) Engine.Send(r.gameObject, msg, arg);
		}
	}
}
