/*
 * Drives a VehicleControl from the keyboard each frame: accel ramps toward 0.1, W/S nudge it, and
 * A/D steer while held.
 */
using UnityEngine;

public class ControllerCar : MonoBehaviour
{

	public VehicleControl vcl;
	/// <summary>
	/// Set on key press and cleared on key release, so steering keeps changing every frame the key
	/// is held.
	/// </summary>
	private bool turnLeft;
	private bool turnRight;
    private bool speedUp;
    private bool brake;

    public ControllerCar()
    {

    }

    void Awake() {
    }

    void Update ()
	{
		// Adds 0.01 per frame, so from 0 accel reaches 0.1 in about ten frames, then stays pinned
		// there.
		if (vcl.accel < 0.1)
		{
            vcl.accel += 0.01f;
        } else {
            vcl.accel = 0.1f;
        }
		KeyInput ();
	}

	void KeyInput ()
	{
		if (Input.GetKeyDown (KeyCode.W) && vcl.accel < 0.1) {
			vcl.accel += 0.01f;
        }
		if (Input.GetKeyDown (KeyCode.S) && vcl.accel > 0.0f)
		{
			vcl.accel -= 0.01f;
		}
		// The else means A wins if both keys go down in the same frame.
		if(Input.GetKeyDown(KeyCode.A) && turnLeft != true)
		{
			turnLeft = true;
		}
		else if (Input.GetKeyDown(KeyCode.D) && turnRight != true)
		{
			turnRight = true;
		}
		if(turnLeft == true && vcl.steer >= -1) {
			vcl.steer -= 0.1f;
        }
		if (turnRight == true && vcl.steer <= 1) {
			vcl.steer += 0.1f;
        }
		// Release clears the flag and recentres steer at once.
		if(Input.GetKeyUp(KeyCode.A))
		{
			turnLeft = false;
			vcl.steer = 0.0f;
		} else if (Input.GetKeyUp (KeyCode.D)) {
			turnRight = false;
			vcl.steer = 0.0f;
		}

	}

}
