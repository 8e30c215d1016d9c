// Stand-in for Unity's engine (UnityEngine.Transform); plain C#, no Unity code.
// World values are composed through the parents (translation, rotation, scale).
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Transform : Component
	{
		internal Transform parentRef;
		internal readonly List<Transform> children = new List<Transform>();

		internal Transform() { }

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		// Setting it keeps the world position, rotation and scale.
		public Transform parent
		{
			get { return parentRef; }
			set
			{
				if (ReferenceEquals(value, parentRef)) return;
				for (Transform t = value; t is not null; t = t.parentRef)
					if (t == this) return;
				Vector3 pos = position, scale = lossyScale;
				Quaternion rot = rotation;
				bool was = gameObject.activeInHierarchy;
				Attach(value);
				position = pos;
				rotation = rot;
				Vector3 ps = value is null ? Vector3.one : value.lossyScale;
				localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
				Engine.ActiveChanged(gameObject, was);
			}
		}

		internal void Attach(Transform p)
		{
			if (parentRef is not null) parentRef.children.Remove(this);
			parentRef = p;
			if (p is not null) p.children.Add(this);
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t.parentRef is not null) t = t.parentRef;
				return t;
			}
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index) { return children[index]; }

		// Child by name or "a/b" path; inactive children are found too.
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				if (part.Length == 0) continue;
				Transform next = null;
				foreach (Transform c in t.children)
					if (c.gameObject.name == part) { next = c; break; }
				if (next is null) return null;
				t = next;
			}
			return t;
		}

		public Transform FindChild(string name) { return Find(name); }

		public Vector3 position
		{
			get { return parentRef is null ? localPosition : parentRef.ToWorld(localPosition); }
			set { localPosition = parentRef is null ? value : parentRef.ToLocal(value); }
		}

		public Quaternion rotation
		{
			get { return parentRef is null ? localRotation : parentRef.rotation * localRotation; }
			set { localRotation = parentRef is null ? value : Quaternion.Inverse(parentRef.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

		public Vector3 localEulerAngles
		{
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		/// <summary>
		/// Multiplies the scales component by component and ignores the parents' rotations, whereas
		/// Unity's lossyScale takes rotated parents into account.
		/// </summary>
		internal Vector3 lossyScale
		{
			get { return parentRef is null ? localScale : Vector3.Scale(parentRef.lossyScale, localScale); }
		}

		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public void Rotate(Vector3 eulerAngles, Space relativeTo = Space.Self)
		{
			Quaternion q = Quaternion.Euler(eulerAngles);
			if (relativeTo == Space.Self) localRotation = localRotation * q;
			else rotation = q * rotation;
		}

		public void Translate(Vector3 translation, Space relativeTo = Space.Self)
		{
			position += relativeTo == Space.Self ? rotation * translation : translation;
		}

		Vector3 ToWorld(Vector3 p)
		{
			Vector3 v = localPosition + localRotation * Vector3.Scale(localScale, p);
			return parentRef is null ? v : parentRef.ToWorld(v);
		}

		Vector3 ToLocal(Vector3 p)
		{
			if (parentRef is not null) p = parentRef.ToLocal(p);
			Vector3 v = Quaternion.Inverse(localRotation) * (p - localPosition);
			return new Vector3(Div(v.x, localScale.x), Div(v.y, localScale.y), Div(v.z, localScale.z));
		}

		static float Div(float a, float b) { return b == 0 ? 0 : a / b; }
	}
}
