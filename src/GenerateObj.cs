using UnityEngine;

/// <summary>
/// Coin line of a segment. On its first update after a reset it takes count coins from the item
/// pool and lays them space apart ahead of itself; the segment then updates and recycles them.
/// </summary>
public class GenerateObj : MonoBehaviour
{
	public string prefabName = "Coin";
	public int count = 5;
	public float space = 3;

	private Scene scene;
	private bool generated = false;

	private void Awake()
	{
		scene = transform.root.GetComponent<Scene>();
		if (scene != null && !scene.objGenerater.Contains(this))
			scene.objGenerater.Add(this);
	}

	public void reset()
	{
		generated = false;
	}

	public void updateState()
	{
		if (generated)
			return;

		generated = true;
		Transform trans = transform;
		for (int i = 0; i < count; ++i)
		{
			Item coin = Game.instance.getItem(prefabName);
			coin.changeScene(scene, false);
			// Parented to the segment so it moves with it when the segment is reused.
			coin.transform.parent = scene.transform;
			coin.transform.position = trans.position + trans.forward * (space * i);
			scene.addCoin(coin);
		}
	}
}
