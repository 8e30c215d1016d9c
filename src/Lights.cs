using UnityEngine;

/// <summary>
/// Launcher lights of a boss segment; reset like a Bomb, kept in the Scene's lights.
/// </summary>
public class Lights : Bomb
{
	protected override void register(Scene scene)
	{
		if (!scene.lights.Contains(this))
			scene.lights.Add(this);
	}
}
