/*
 * Plays a sprite-sheet animation by moving the material's texture offset one tile at a time,
 * picking the tile from time accumulated in Update. When the frame index first reaches the tile
 * count it raises CompletedDelegates and can destroy its object; ResetAnimation or re-enabling the
 * object restarts the count.
 */
using UnityEngine;

public class AnimatedSprite : MonoBehaviour 
{
	public delegate void AnimationCompleted();
	public event AnimationCompleted CompletedDelegates;

	public bool DeleteObjectOnComplete = true;
	public Texture animationImage;
	public float FramesPerSecond = 30;
	public bool Loop = false;
	public int TextureColumns = 4;
	public int TextureRows = 6;
	public string SpriteMaterialName = "_MainTex";
	public bool ResetAnimationOnObjectEnabled = true;
	
	private bool textureSet = false;
	
	private Vector3 tileSize;
	private int totalTiles;
	private float totalAnimatedTime = 0;
	private bool completeNotified = false;
	
	public void Start()
	{
		// With 4 columns and 6 rows each tile spans 0.25 by 1/6 of the texture, giving 24 tiles.
		tileSize = new Vector2(1.0f / TextureColumns, 1.0f / TextureRows);
		totalTiles = TextureColumns * TextureRows;
	}
	
	public void Update()
	{		
		initializeTexture();
		refreshOffset();
	}
	
	public void ResetAnimation()
	{
		totalAnimatedTime = 0;
		completeNotified = false;
	}
	
	private void initializeTexture()
	{
		if(textureSet == false)
		{
			renderer.material.SetTexture(SpriteMaterialName, animationImage);
		}
	}
	
	private void refreshOffset()
	{
		totalAnimatedTime += Time.deltaTime;
		// At 30 frames per second, 0.5 s gives index 15: column 15 % 4 = 3, row 15 / 4 = 3, offset
		// (0.75, 1 - 1/6 - 3/6 = 1/3); rows count down from the top.
		int index = (int) (totalAnimatedTime * FramesPerSecond);		
		checkCompleteDelegates(index);
		
		// Without Loop, frames past the last one leave the final tile's offset in place.
		if(Loop || index < totalTiles)
		{
			index %= totalTiles;
			
			int u = index % TextureColumns;
			int v = index / TextureColumns;
		
			Vector2 offset = new Vector2(u*tileSize.x, 1-tileSize.y-v*tileSize.y);
			
			renderer.material.SetTextureOffset(SpriteMaterialName, offset);
			renderer.material.SetTextureScale(SpriteMaterialName, tileSize);
		}	
	}
	
	private void checkCompleteDelegates(int index)
	{
		// This runs on the first frame whose index is at or past totalTiles, whether or not the
		// animation loops.
		if(index >= totalTiles && !completeNotified)
		{
			completeNotified = true;
			if(CompletedDelegates != null)
			{			
				CompletedDelegates();
			}
			
			if(DeleteObjectOnComplete)
			{
				DestroyObject(gameObject);	
			}
		}
	}
	
	void OnEnable()
	{
		if(ResetAnimationOnObjectEnabled)
		{
			totalAnimatedTime = 0f;
			completeNotified = false;
		}
	}		
}
