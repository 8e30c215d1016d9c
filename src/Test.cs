/*
 * At start, registers the assigned WeaponTrail with this object's AnimationController, then starts
 * the trail and sets its timing.
 */
using UnityEngine;

public class Test : MonoBehaviour {

	public WeaponTrail a;

	protected AnimationController animationController;

	// Use this for initialization
	void Start () {
		
		animationController = GetComponent<AnimationController>();

		animationController.AddTrail(a);

		a.StartTrail(0.5f, 0.4f);
		a.SetTime(0.5f, 0.2f, 0.2f);
	}

}
