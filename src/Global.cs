using UnityEngine;

/// <summary>
/// Values shared by the run: reused vectors, the car's side limits and sideways step, and the
/// camera of the coin reward stage.
/// </summary>
public static class Global
{
	public enum SOUND
	{
		None,
	}

	public static readonly Vector3 VECTOR_ZERO = Vector3.zero;
	public static readonly Vector3 VECTOR_DOWN = Vector3.down;
	public static readonly Vector3 VECTOR_FORWARD = Vector3.forward;

	// The reward stage is at height 1000; the camera looks at it from behind and above.
	public static readonly Vector3 COIN_CAM_POS = new Vector3(0f, 1003f, -6f);
	// Normal view tilts down a little; y is replaced by the car's heading.
	public static readonly Vector3 NORMAL_CAM_ANGLE = new Vector3(10f, 0f, 0f);

	/// <summary>
	/// Left and right limits of the car: the outer lanes, 2.67 either side of the middle.
	/// </summary>
	public static readonly float[] SIDEDIS = { -2.67f, 2.67f };
	/// <summary>
	/// Sideways step; the car moves MOVEDIS[0] * 5 per second, about half a second per lane.
	/// </summary>
	public static readonly float[] MOVEDIS = { 1f };
}
