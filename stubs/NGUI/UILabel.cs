// Stand-in for NGUI's UILabel: holds its text; nothing is drawn.
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text = "";
}
