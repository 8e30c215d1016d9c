// Stand-in for Unity's engine holders (UnityEngine.Camera, Renderer, Material, Animation, AnimationState,
// AnimationClip, AnimationEvent, Animator, ParticleEmitter, AudioSource, AudioClip, GUISkin, the attributes
// and enums); plain C#, no Unity code. They hold values; nothing is drawn, animated or heard. An Animation
// plays only its clip's events.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum Space { World = 0, Self = 1 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }

	public class Camera : Behaviour
	{
		public float farClipPlane = 1000f;

		// The enabled camera on an active scene object tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.objects)
				{
					if (go.destroyed || go.tag != "MainCamera" || !go.activeInHierarchy) continue;
					Camera c = go.GetComponent<Camera>();
					if (c is not null && c.enabled) return c;
				}
				return null;
			}
		}

		internal override void CopyFrom(Component o, Dictionary<object, object> map)
		{
			base.CopyFrom(o, map);
			farClipPlane = ((Camera)o).farClipPlane;
		}
	}

	public class Renderer : Component
	{
		public bool castShadows = true;
		public bool receiveShadows = true;
		Material mat;

		// This renderer's own material, made on first use.
		public Material material { get { return mat ?? (mat = new Material()); } }

		internal override void CopyFrom(Component o, Dictionary<object, object> map)
		{
			Renderer r = (Renderer)o;
			castShadows = r.castShadows; receiveShadows = r.receiveShadows;
			mat = r.mat?.Copy();
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

		internal Material() { }

		public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }

		public Vector2 GetTextureOffset(string propertyName)
		{
			Vector2 v;
			return offsets.TryGetValue(propertyName, out v) ? v : default(Vector2);
		}

		internal Material Copy()
		{
			Material m = new Material { name = name };
			foreach (KeyValuePair<string, Vector2> kv in offsets) m.offsets[kv.Key] = kv.Value;
			return m;
		}
	}

	public class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		internal string playing;
		public AnimationClip clip;
		public bool playAutomatically = true;
		float clipTime = -1;   // below 0: not playing, starts again once active and enabled
		int sent;

		public bool Play(string animation, PlayMode mode = PlayMode.StopSameLayer)
		{
			playing = animation;
			return true;
		}

		public void Stop() { playing = null; }

		// A state for any name, made on first use.
		public AnimationState this[string name]
		{
			get
			{
				AnimationState s;
				if (!states.TryGetValue(name, out s)) states[name] = s = new AnimationState { name = name };
				return s;
			}
		}

		// Each frame: the clip from the start when it has just become active, then every event whose time
		// has passed, once, by SendMessage to this object.
		internal void Animate()
		{
			if (!enabled || !gameObject.activeInHierarchy) { clipTime = -1; return; }
			if (clip is null || clipTime < 0 && !playAutomatically) return;
			if (clipTime < 0) { clipTime = 0; sent = 0; }
			else clipTime += Time.deltaTime;
			while (sent < clip.events.Count && clip.events[sent].time <= clipTime)
				gameObject.SendMessage(clip.events[sent++].functionName);
		}

		internal override void CopyFrom(Component o, Dictionary<object, object> map)
		{
			base.CopyFrom(o, map);
			Animation a = (Animation)o;
			clip = a.clip; playAutomatically = a.playAutomatically;
		}
	}

	public class AnimationState
	{
		public string name;
		public float speed = 1f;
	}

	public class AnimationClip : Object
	{
		internal readonly List<AnimationEvent> events = new List<AnimationEvent>();

		// Kept in time order.
		public void AddEvent(AnimationEvent evt)
		{
			int i = events.Count;
			while (i > 0 && events[i - 1].time > evt.time) i--;
			events.Insert(i, evt);
		}
	}

	public class AnimationEvent
	{
		public float time;
		public string functionName;
	}

	public class Animator : Behaviour { }

	public class ParticleEmitter : Component
	{
		public bool emit = true;

		internal override void CopyFrom(Component o, Dictionary<object, object> map) { emit = ((ParticleEmitter)o).emit; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1f;

		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = clip is not null; }

		public void Stop() { isPlaying = false; }

		public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }

		internal override void CopyFrom(Component o, Dictionary<object, object> map)
		{
			base.CopyFrom(o, map);
			AudioSource a = (AudioSource)o;
			clip = a.clip; loop = a.loop; volume = a.volume;
		}
	}

	// `new AudioClip()` is allowed so the host can make blank clips.
	public class AudioClip : Object { }

	public class GUISkin : Object { }
}
