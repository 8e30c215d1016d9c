// Stand-in for the weapon trail asset's AnimationController: keeps the trails added; nothing is animated.
using System.Collections.Generic;
using UnityEngine;

public class AnimationController : MonoBehaviour
{
	List<WeaponTrail> trails = new List<WeaponTrail>();

	public void AddTrail(WeaponTrail trail)
	{
		trails.Add(trail);
	}
}
