// Stand-in for Unity's engine (UnityEngine.Component, Behaviour, MonoBehaviour, Coroutine,
// WaitForSeconds); plain C#, no Unity code.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		/// <summary>
		/// When no behaviour has a method of that name, this stub just does nothing, while Unity's
		/// SendMessage by default logs a no-receiver error.
		/// </summary>
		public void SendMessage(string methodName, object value = null) { gameObject.SendMessage(methodName, value); }

		public void SendMessageUpwards(string methodName, object value = null) { gameObject.SendMessageUpwards(methodName, value); }

		// Instantiate: takes the original's state; map leads from originals to their copies.
		internal virtual void CopyFrom(Component o, Dictionary<object, object> map) { }
	}

	public class Behaviour : Component
	{
		public bool enabled { get; set; } = true;

		internal override void CopyFrom(Component o, Dictionary<object, object> map) { enabled = ((Behaviour)o).enabled; }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		// Runs the routine up to its first yield now; the rest is resumed by the frame loop.
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }

		internal override void CopyFrom(Component o, Dictionary<object, object> map)
		{
			base.CopyFrom(o, map);
			Engine.CopySerialized(o, this, map, 0);
		}
	}

	public sealed class Coroutine
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal bool done;
		int waitFrame;
		double resumeAt;
		Coroutine waitFor;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }

		internal bool Ready
		{
			get { return Time.frameCount > waitFrame && Engine.time + 1e-6 >= resumeAt && (waitFor == null || waitFor.done); }
		}

		internal void Advance()
		{
			if (!routine.MoveNext()) { done = true; return; }
			object y = routine.Current;
			waitFrame = Time.frameCount;
			WaitForSeconds w = y as WaitForSeconds;
			resumeAt = w != null ? Engine.time + w.seconds : 0;
			// Advance knows only WaitForSeconds and Coroutine, so any other yielded value, such as
			// Unity's WaitForEndOfFrame, just waits one frame here, as null does.
			waitFor = y as Coroutine;
		}
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
}
