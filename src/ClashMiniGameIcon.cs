/*
 * Holds a screen position and a three-second lifetime for an icon; each UpdateClashMiniGameIcon
 * call subtracts the frame's delta time, and once the lifetime drops below zero disappear is set
 * and stays true.
 */
using UnityEngine;

public class ClashMiniGameIcon {

	public bool disappear;
	public Vector2 position = Vector2.zero;
	private float lifeTime = 3f;
	
	public ClashMiniGameIcon(Vector2 position)
	{
		this.position = position;
		disappear = false;
	}
	
	public void UpdateClashMiniGameIcon() 
	{
		lifeTime -= Time.deltaTime;
		if( lifeTime < 0 )
		{
			disappear = true;
		}
	}
}
