using UnityEngine;

/// <summary>
/// A can the boss truck drops on a lane. A burning one is tagged "Boom", which the car does not
/// survive. Once the car has passed it, it hides so the truck can drop it again.
/// </summary>
public class Can : MonoBehaviour
{
	public bool visiable = false;
	/// <summary>
	/// How far behind the car the can hides.
	/// </summary>
	public float hideDis = 5;

	public void init(Vector3 startpos, int road, bool onFire)
	{
		transform.position = new Vector3(road * GameConfig.BOMB_X_OFFSET, startpos.y, startpos.z);
		visiable = true;
		gameObject.SetActive(true);
		transform.FindChild("Fire").gameObject.SetActive(onFire);
		gameObject.tag = onFire ? "Boom" : "Untagged";
	}

	void Update()
	{
		if (transform.position.z < Game.instance.hero.trans.position.z - hideDis)
		{
			visiable = false;
			gameObject.SetActive(false);
		}
	}

	public void destroy()
	{
		Destroy(gameObject);
	}
}
