/*
 * Relays each parameterless call it receives to the method of the same name on Boss.instance. The
 * methods are private, so they are reached by name through Unity messaging rather than by direct
 * calls, and each one throws if no boss instance exists.
 */
using UnityEngine;

public class Group : MonoBehaviour {

	void AttackRight()
	{
		Boss.instance.AttackRight();
	}

	void AttackRightOver()
	{
		Boss.instance.AttackRightOver();
	}

	void AttackLeft()
	{
		Boss.instance.AttackLeft();
	}

	void AttackLeftOver()
	{
		Boss.instance.AttackLeftOver();
	}

	void AttackDouble()
	{
		Boss.instance.AttackDouble();
	}

	void AttackDoubleOver()
	{
		Boss.instance.AttackDoubleOver();
	}

	void FlyPose()
	{
		Boss.instance.FlyPose();
	}

	void Fly()
	{
		Boss.instance.Fly();
	}

	void Hurt()
	{
		Boss.instance.Hurt();
	}

	void Appear()
	{
		Boss.instance.Appear();
	}

	void AttackPrepare()
	{
		Boss.instance.AttackPrepare();
	}

	void AttackRetreat()
	{
		Boss.instance.AttackRetreat();
	}

	void AttackFly()
	{
		Boss.instance.AttackFly();
	}

	void AttackNear()
	{
		Boss.instance.AttackNear();
	}

	void Skydive()
	{
		Boss.instance.Skydive();
	}
}
