// Stand-in for the weapon trail asset's WeaponTrail: keeps the times it is given; nothing is drawn.
using UnityEngine;

public class WeaponTrail : MonoBehaviour
{
	float tweenTo, fadeTime, trailTime, tweenTime;

	public void StartTrail(float timeToTweenTo, float fadeInTime)
	{
		tweenTo = timeToTweenTo;
		fadeTime = fadeInTime;
	}

	public void SetTime(float trailTime, float timeToTweenTo, float tweenTime)
	{
		this.trailTime = trailTime;
		tweenTo = timeToTweenTo;
		this.tweenTime = tweenTime;
	}
}
