using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The game and the engine keep static state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test is a fresh launch of the player: every static of the game back to its start, the
/// engine reset, saved data in a file of the test's own, the menu open. The engine logs a script's
/// exception instead of throwing it, so a test fails when anything was written to stderr.
/// </summary>
public abstract class Play : IDisposable
{
	protected readonly string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");
	readonly StringWriter errors = new StringWriter();
	readonly TextWriter stderr = Console.Error;

	protected Play()
	{
		Console.SetError(errors);
		Launch();
	}

	/// <summary>
	/// Starts the program again on the same saved data, as after a new launch.
	/// </summary>
	protected string Launch()
	{
		if (initial == null)
			initial = typeof(Game).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters)
				.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				.Where(f => !f.IsLiteral && !f.IsInitOnly).ToDictionary(f => f, f => Copy(f.GetValue(null)));
		foreach (var pair in initial)
			pair.Key.SetValue(null, Copy(pair.Value));
		EngineHost.Reset();
		EngineHost.PrefsPath = prefs;
		return Host.Start();
	}

	static Dictionary<FieldInfo, object> initial;

	/// <summary>
	/// Arrays and lists are copied, so what a run writes in them never reaches the start values.
	/// </summary>
	static object Copy(object value)
	{
		if (value is Array array)
			return array.Clone();
		if (value is IList list && value.GetType().IsGenericType)
			return Activator.CreateInstance(value.GetType(), list);
		return value;
	}

	protected static string Run(params string[] commands)
	{
		string screen = null;
		foreach (string command in commands)
			screen = Host.Run(command);
		return screen;
	}

	/// <summary>
	/// The text of the active label whose path ends with the given one, or null.
	/// </summary>
	protected static string Label(string path)
	{
		string line = Host.Screen().Split('\n').FirstOrDefault(l => l.Split(": ")[0].EndsWith(path));
		return line == null ? null : line.Substring(line.IndexOf(": ") + 2);
	}

	protected static GameObject Find(string name)
	{
		return EngineHost.SceneObjects().FirstOrDefault(g => g.name == name);
	}

	/// <summary>
	/// From the menu into a run with the car shown first at the dealer.
	/// </summary>
	protected static void StartRun()
	{
		Run("tap MainPlayBtn", "tap Play", "wait 1");
	}

	public void Dispose()
	{
		Console.SetError(stderr);
		File.Delete(prefs);
		if (errors.ToString() != "")
			Assert.Fail(errors.ToString());
	}
}
