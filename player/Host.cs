// The host's part that Unity would do: it loads the first scene, runs the frames and turns typed
// commands into the taps, presses and keys that the phone or keyboard would give. No game logic.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Host
{
	public static bool Done { get; private set; }

	// Registers the scenes and prefabs, opens the menu and runs its first frame; returns the screen.
	// (Tests: EngineHost.Reset() and set EngineHost.PrefsPath first.)
	public static string Start()
	{
		Done = false;
		Scenes.Register();
		Application.LoadLevel("Main");
		EngineHost.Step();
		return Screen();
	}

	// One command: tap/press/release NAME, down/up KEY, wait N, quit. Each is followed by one frame
	// (so "wait N" runs N + 1).
	// Returns any message and then the text of every active label.
	public static string Run(string command)
	{
		string[] words = command.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		string verb = words.Length > 0 ? words[0].ToLowerInvariant() : "";
		string arg = words.Length > 1 ? words[1].Trim() : "";
		string message = null;
		int frames = 1, n;
		KeyCode key;
		switch (verb)
		{
			case "tap":
			case "press":
			case "release":
				GameObject button = FindButton(arg);
				if (button == null)
					message = "no active button " + arg;
				else if (verb == "tap")
				{
					UICamera.lastHit = new RaycastHit { collider = button.GetComponent<Collider>() };
					button.SendMessageUpwards("OnClick", button);
				}
				else
					button.SendMessageUpwards(verb == "press" ? "OnPressed" : "OnReleased", button);
				break;
			case "down":
			case "up":
				if (Enum.TryParse(arg, true, out key) && !int.TryParse(arg, out n))
					EngineHost.SetKey(key, verb == "down");
				else
					message = "unknown key " + arg;
				break;
			case "wait":
				if (int.TryParse(arg, out n) && n >= 0)
					frames += n;
				else
					message = "wait needs a number of frames";
				break;
			case "quit":
				Done = true;
				return "";
			case "":
				break;
			default:
				message = "unknown command " + verb + " (tap, press, release NAME; down, up KEY; wait N; quit)";
				break;
		}
		EngineHost.Step(frames);
		if (EngineHost.QuitRequested)
			Done = true;
		return (message != null ? message + "\n" : "") + Screen();
	}

	// The active object of that name that has a collider (a button).
	static GameObject FindButton(string name)
	{
		foreach (GameObject go in EngineHost.SceneObjects())
			if (go.name == name && go.activeInHierarchy && go.GetComponent<Collider>() != null)
				return go;
		return null;
	}

	// "Path/Below/Root: text" for every label on an active object.
	public static string Screen()
	{
		StringBuilder sb = new StringBuilder();
		foreach (GameObject go in EngineHost.SceneObjects())
		{
			UILabel label = go.activeInHierarchy ? go.GetComponent<UILabel>() : null;
			if (label == null)
				continue;
			List<string> path = new List<string>();
			for (Transform t = go.transform; t.parent != null; t = t.parent)
				path.Insert(0, t.name);
			sb.Append(string.Join("/", path)).Append(": ").Append(label.text).Append('\n');
		}
		return sb.Append("--\n").ToString();
	}
}
