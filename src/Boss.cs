/*
 * Each public method here is called by name from an animation event and stores its phase in state.
 * Appear sets Hero.fightingBoss, the left, right and double attacks spawn bomb prefabs beside the
 * boss, and Skydive reports the goblin's death to Game.
 */
using UnityEngine;

/// <summary>
/// The goblin boss. Its animation events come through Group; each one sets the phase named after
/// it. Appear starts the fight, the attacks throw bombs from the hands, Skydive ends the fight.
/// </summary>
public class Boss : MonoBehaviour
{
	/// <summary>
	/// The members match the event handler names one to one, so each handler sets the value of its
	/// own name.
	/// </summary>
	public enum State
	{
		None,
		Appear,
		AttackPrepare,
		AttackLeft,
		AttackLeftOver,
		AttackRight,
		AttackRightOver,
		AttackDouble,
		AttackDoubleOver,
		AttackNear,
		AttackFly,
		AttackRetreat,
		FlyPose,
		Fly,
		Hurt,
		Skydive
	}

	/// <summary>
	/// Overwritten by each Boss that wakes, so it points at the latest one.
	/// </summary>
	public static Boss instance = null;
	public State state = State.None;

	void Awake()
	{
		instance = this;
	}

	public void Appear()
	{
		state = State.Appear;
		Hero.fightingBoss = true;
	}

	public void AttackPrepare()
	{
		state = State.AttackPrepare;
	}

	public void AttackLeft()
	{
		state = State.AttackLeft;
		throwBomb(GameConfig.BOMB_RED, GameConfig.BOMB_INIT_LEFT_POSITION_TO_BOSS);
	}

	public void AttackLeftOver()
	{
		state = State.AttackLeftOver;
	}

	public void AttackRight()
	{
		state = State.AttackRight;
		throwBomb(GameConfig.BOMB_GREEN, GameConfig.BOMB_INIT_RIGHT_POSITION_TO_BOSS);
	}

	public void AttackRightOver()
	{
		state = State.AttackRightOver;
	}

	public void AttackDouble()
	{
		state = State.AttackDouble;
		throwBomb(GameConfig.BOMB_RED, GameConfig.BOMB_INIT_LEFT_POSITION_TO_BOSS);
		throwBomb(GameConfig.BOMB_GREEN, GameConfig.BOMB_INIT_RIGHT_POSITION_TO_BOSS);
	}

	public void AttackDoubleOver()
	{
		state = State.AttackDoubleOver;
	}

	public void AttackNear()
	{
		state = State.AttackNear;
	}

	public void AttackFly()
	{
		state = State.AttackFly;
	}

	public void AttackRetreat()
	{
		state = State.AttackRetreat;
	}

	public void FlyPose()
	{
		state = State.FlyPose;
	}

	public void Fly()
	{
		state = State.Fly;
	}

	public void Hurt()
	{
		state = State.Hurt;
	}

	public void Skydive()
	{
		state = State.Skydive;
		Game.instance.goblinDead();
	}

	void throwBomb(string path, Vector3 offset)
	{
		// The bomb is spawned at a world position, unrotated and without a parent, so it does not
		// move with the boss after being thrown.
		Instantiate(Resources.Load(path), transform.position + offset, Quaternion.identity);
	}
}
