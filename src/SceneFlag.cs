/*
 * Registers itself with its parent Scene. The first time UpCollider enters it, it asks Game for
 * the next scene and schedules releaseScenes through IceTimer.
 */
using UnityEngine;

public class SceneFlag : MonoBehaviour
{
	public bool hittedHero;
	private bool cycled;

	private Scene scene;

	private void Awake()
	{
		scene = transform.parent.GetComponent<Scene>();
		if (scene != null && !scene.sceneFlags.Contains(this))
			scene.sceneFlags.Add(this);
		enabled = false;
	}
	
	void OnTriggerEnter(Collider col)
	{
		if (col.name.Equals("UpCollider"))
		{
			// cycled blocks repeats until Scene.reset calls reset.
			if (!cycled)
			{
				cycled = true;
				Game.instance.createNextScene(scene);
				IceTimer.Start(0.5f, 1, null, delegate{
					Game.instance.releaseScenes(false);
				}, true);
			}
		}
	}

	public void reset()
	{
		hittedHero = false;
		cycled = false;
	}
}
