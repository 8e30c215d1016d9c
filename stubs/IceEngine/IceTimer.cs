// Stand-in for IceEngine's IceTimer: repeating callbacks driven by the frame loop through a runner object
// kept with DontDestroyOnLoad (the timers live on it).
// Start(interval, times, owner, callback, scaled): callback runs after each interval, `times` times.
//   owner  - the timer is dropped once this object is destroyed; null for no owner.
//   scaled - true counts Time.deltaTime (frozen while Time.timeScale is 0); false counts unscaled frame time.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class IceTimer
{
	class Timer
	{
		public float interval, elapsed;
		public int times;
		public UnityEngine.Object owner;
		public bool owned, scaled;
		public Action callback;
	}

	class Runner : MonoBehaviour
	{
		public readonly List<Timer> timers = new List<Timer>();

		// Goes over a copy, so a callback may start timers.
		void Update()
		{
			foreach (Timer t in timers.ToArray())
			{
				if (t.owned && t.owner == null) { timers.Remove(t); continue; }
				t.elapsed += t.scaled ? Time.deltaTime : Time.unscaledDeltaTime;
				while (t.times > 0 && t.elapsed >= t.interval)
				{
					t.elapsed -= t.interval;
					t.times--;
					t.callback();
				}
				if (t.times <= 0) timers.Remove(t);
			}
		}
	}

	static Runner runner;

	public static void Start(float interval, int times, UnityEngine.Object owner, Action callback, bool scaled)
	{
		if (runner == null)
		{
			GameObject go = new GameObject("IceTimer");
			UnityEngine.Object.DontDestroyOnLoad(go);
			runner = go.AddComponent<Runner>();
		}
		runner.timers.Add(new Timer { interval = interval, times = times, owner = owner, owned = (object)owner != null, callback = callback, scaled = scaled });
	}
}
