// Stand-in for Prime31 GoKitLite: tweens of a transform's localPosition, localScale and localEulerAngles.
// A tween starts from where the transform is when it is made, advances in Update by Time.deltaTime after its
// delay, through the easing given (linear when none), and ends exactly on the target; a tween whose
// transform was destroyed is dropped. The single instance is made on first use on a DontDestroyOnLoad
// object, so it is kept across scene loads.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31.GoKitLite
{
	public class GoKitLite : MonoBehaviour
	{
		public class Tween
		{
			internal Transform transform;
			internal float duration, delay, elapsed;
			internal Vector3 start, end;
			internal Func<float, float, float, float, float> ease;
			internal Action<Transform, Vector3> apply;
			internal Action<Transform> onComplete;

			public void setCompletionHandler(Action<Transform> handler)
			{
				onComplete = handler;
			}

			// True once the tween is over (finished or its transform destroyed).
			internal bool Tick(float dt)
			{
				if (transform == null) return true;
				elapsed += dt;
				float t = elapsed - delay;
				if (t < 0) return false;
				if (t >= duration)
				{
					apply(transform, end);
					if (onComplete != null) onComplete(transform);
					return true;
				}
				apply(transform, new Vector3(ease(t, start.x, end.x - start.x, duration),
					ease(t, start.y, end.y - start.y, duration), ease(t, start.z, end.z - start.z, duration)));
				return false;
			}
		}

		static GoKitLite _instance;
		readonly List<Tween> tweens = new List<Tween>();

		public static GoKitLite instance
		{
			get
			{
				if (_instance == null)
				{
					GameObject go = new GameObject("GoKitLite");
					DontDestroyOnLoad(go);
					_instance = go.AddComponent<GoKitLite>();
				}
				return _instance;
			}
		}

		// Goes over a copy, so a completion handler may start tweens.
		void Update()
		{
			foreach (Tween tw in tweens.ToArray())
				if (tw.Tick(Time.deltaTime)) tweens.Remove(tw);
		}

		Tween Add(Transform trans, float duration, Vector3 start, Vector3 target, float delay,
			Func<float, float, float, float, float> ease, bool isRelative, Action<Transform, Vector3> apply)
		{
			Tween tw = new Tween { transform = trans, duration = duration, delay = delay, start = start,
				end = isRelative ? start + target : target, ease = ease ?? GoKitLiteEasing.Linear.EaseNone, apply = apply };
			tweens.Add(tw);
			return tw;
		}

		public Tween localPositionTo(Transform trans, float duration, Vector3 targetPosition, float delay = 0,
			Func<float, float, float, float, float> easeFunction = null, bool isRelative = false)
		{
			return Add(trans, duration, trans.localPosition, targetPosition, delay, easeFunction, isRelative, (t, v) => t.localPosition = v);
		}

		public Tween scaleTo(Transform trans, float duration, Vector3 targetScale, float delay = 0,
			Func<float, float, float, float, float> easeFunction = null, bool isRelative = false)
		{
			return Add(trans, duration, trans.localScale, targetScale, delay, easeFunction, isRelative, (t, v) => t.localScale = v);
		}

		public Tween localRotationTo(Transform trans, float duration, Vector3 targetEulers, float delay = 0,
			Func<float, float, float, float, float> easeFunction = null, bool isRelative = false)
		{
			// The start is moved by whole turns to within 180 degrees of the target on each axis, so the
			// tween turns the short way (345 to 0 goes through 350, not 180).
			Vector3 s = trans.localEulerAngles;
			if (!isRelative)
				s = targetEulers - new Vector3(Turn(targetEulers.x - s.x), Turn(targetEulers.y - s.y), Turn(targetEulers.z - s.z));
			return Add(trans, duration, s, targetEulers, delay, easeFunction, isRelative, (t, v) => t.localEulerAngles = v);
		}

		static float Turn(float degrees)
		{
			return degrees - 360f * (float)Math.Round(degrees / 360f);
		}
	}
}
