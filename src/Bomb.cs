using UnityEngine;

/// <summary>
/// Part of a boss segment that its root Scene puts back as it was at Awake (active, local
/// position and rotation) whenever the segment is reused. BombTrigger and Lights only register in
/// their own list of the Scene.
/// </summary>
public class Bomb : MonoBehaviour
{
	private Vector3 originPos;
	private Quaternion originRot;

	private void Awake()
	{
		originPos = transform.localPosition;
		originRot = transform.localRotation;

		Scene scene = transform.root.GetComponent<Scene>();
		if (scene != null)
			register(scene);
	}

	protected virtual void register(Scene scene)
	{
		if (!scene.bombs.Contains(this))
			scene.bombs.Add(this);
	}

	public void Reset()
	{
		gameObject.SetActive(true);
		transform.localPosition = originPos;
		transform.localRotation = originRot;
	}
}
