// Stand-in for NGUI's UISprite: holds its fill amount; nothing is drawn.
using UnityEngine;

public class UISprite : MonoBehaviour
{
	public float fillAmount = 1f;
}
