// Stand-in for NGUI's UICamera: no input of its own. lastHit is set by the host when it taps a button;
// useTouch/useMouse are only held.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public static RaycastHit lastHit;
	public bool useTouch = true;
	public bool useMouse = true;
}
