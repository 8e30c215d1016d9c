using UnityEngine;

/// <summary>
/// Trigger part of a boss segment; reset like a Bomb, kept in the Scene's bombTriggers.
/// </summary>
public class BombTrigger : Bomb
{
	protected override void register(Scene scene)
	{
		if (!scene.bombTriggers.Contains(this))
			scene.bombTriggers.Add(this);
	}
}
