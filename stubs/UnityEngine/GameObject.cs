// Stand-in for Unity's engine (UnityEngine.GameObject); plain C#, no Unity code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		internal bool asset, keep, activeFlag = true;

		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; private set; }

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			comps.Add(transform);
			Engine.Register(this);
		}

		public bool activeSelf { get { return activeFlag; } }

		public bool activeInHierarchy
		{
			get { return activeFlag && (transform.parentRef is null || transform.parentRef.gameObject.activeInHierarchy); }
		}

		// Unity 4's old flag: reads activeInHierarchy, writes through SetActive.
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActive(bool value)
		{
			if (activeFlag == value) return;
			bool was = activeInHierarchy;
			activeFlag = value;
			Engine.ActiveChanged(this, was);
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		internal Component GetComponent(Type type)
		{
			foreach (Component c in comps)
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T AddComponent<T>() where T : Component { return (T)Engine.AddComponent(this, typeof(T)); }

		// Unity 4's AddComponent by class name (engine classes first, then the game's).
		public Component AddComponent(string className) { return Engine.AddComponent(this, Engine.FindType(className)); }

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

		public void SendMessage(string methodName, object value = null) { Engine.Send(this, methodName, value); }

		public void SendMessageUpwards(string methodName, object value = null)
		{
			for (Transform t = transform; t is not null; t = t.parentRef)
				Engine.Send(t.gameObject, methodName, value);
		}

		// An active scene object by "/Root/Child" path, "a/b" path or plain name.
		public static GameObject Find(string name) { return Engine.Find(name); }
	}
}
