/*
 * Plays a grid sprite sheet at animSpeed frames per second by moving the main texture offset.
 */
using UnityEngine;

public class UVAnim : MonoBehaviour
{
	public int animSpeed = 10;
	public int countX = 4;
	public int countY = 4;

	private float offsetX;
	private float offsetY;
	private Vector2 singleTexSize;
	private float uvTime;
	 
	void Start()
	{
	}
	
	void Update () 
	{	
		float count = Mathf.Floor(uvTime * animSpeed);
		offsetX = count / countX;
		// Frame 5 on a 4 by 4 grid gives (1.25, -0.25). x steps 1/countX per frame, and y drops
		// 1/countY per full row.
		offsetY = -(count - count % countX)/countY / countX;
		
		renderer.material.SetTextureOffset("_MainTex", new Vector2(offsetX, offsetY));
		uvTime += Time.deltaTime;
	}
}
