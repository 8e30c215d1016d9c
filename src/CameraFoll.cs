/*
 * Each physics step keeps the camera at a fixed height and distance behind the hero and drives the
 * nitro boost. While nitro runs, distance eases toward -5.5 and forward speed is set to 40.
 * Afterwards, distance eases back toward -3.6 and speed returns to tempSpeed, until distance
 * passes -3.7 and nitroOver is cleared. moveDis accumulates forward travel.
 */
using UnityEngine;

public class CameraFoll : MonoBehaviour
{
	
	public Transform target;
	
	public float smooth = 0.3f;
	public float distance = -3.8f;
	public float height = 1.1f;

	//视线碰到检查
	public LayerMask lineOfSightMask	= 0;
	
	public Transform[] cameraSwitchView;
	public GUISkin GUISkin;
	
	void Start ()
	{
	
	}
	float yVelocity = 0.0f;
	float xVelocity = 0.0f;
	int Switch  = 0;
	public static float tempSpeed = 0;
	public static float moveDis;
	void FixedUpdate ()
	{
		if (target == null)
			target = Game.instance.hero.trans;

		moveDis += Hero._moveSpeed.z * Time.deltaTime;
		if (Game.instance.hero.nitroStarted)
		{
			// Lerp clamps t to 1, so with t = 5 this is exactly 40, not a gradual ramp.
			float speed = Mathf.Lerp(tempSpeed, 40, 5);
			distance = Mathf.Lerp(distance, -5.5f, 5 * Time.deltaTime);
			Hero._moveSpeed = new Vector3(0, 0, speed);
		}
		else
		{
			if (Game.instance.hero.nitroOver)
			{
				distance = Mathf.Lerp(distance, -3.6f,  3 * Time.deltaTime);
				float speed = Mathf.Lerp(40, tempSpeed, 5);
				Hero._moveSpeed = new Vector3(0, 0, speed);
				// Nitro is over once the camera is back behind the car.
				if (distance > -3.7f)
				{
					Game.instance.hero.nitroOver = false;
				}
			}
		}
		camera.transform.position = target.transform.position + new Vector3(0, height, distance);
	}

	private float AdjustLineOfSight(Vector3 target, Vector3 direction)
	{
		
		RaycastHit hit;

		if (Physics.Raycast(target, direction, out hit, distance, lineOfSightMask.value))
			return hit.distance;
		else
			return distance;
	}	
}
