// Stand-in for the vehicle physics asset's VehicleControl: holds the accel and steer inputs; no physics.
using UnityEngine;

public class VehicleControl : MonoBehaviour
{
	public float accel;
	public float steer;
}
