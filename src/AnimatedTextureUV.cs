/*
 * Plays a sprite-sheet animation by sliding the material's main texture window over a colCount by
 * rowCount grid. Update shows or hides the renderer from showAnimate, which other scripts set,
 * then picks the cell.
 */
using UnityEngine;
using System;

[Serializable]
public class  AnimatedTextureUV : MonoBehaviour
{
	
	public bool showAnimate = true ;
	public  int colCount = 4;
	public  int rowCount = 4;	 
	public  int rowNumber = 0;
	public  int colNumber = 0;					 
	public  int totalCells = 4;					
	public  int fps = 10;					
	public  Vector2 offset;						
	
	public void Update ()
	{
		gameObject.renderer.enabled = showAnimate ;
		SetSpriteAnimation( colCount , rowCount , rowNumber , colNumber , totalCells ,fps);						
	}
			
	public void SetSpriteAnimation (int colCount ,int rowCount ,int rowNumber ,int colNumber , int totalCells ,int fps )
	{
		// Example: a 4x4 grid, 16 cells, 10 fps at 1.25 s gives index 12, column 0, row 3 counted
		// from the top, offset (0, 0).
		int index  = (int)(Time.time * fps);					
		index = index % totalCells;

		Vector2 size = new Vector2(1.0f / colCount, 1.0f / rowCount);

		var uIndex = index % colCount;
		var vIndex = index / colCount;

		offset = new Vector2((uIndex+colNumber) * size.x, (1.0f - size.y) - (vIndex +rowNumber)* size.y);
		
		renderer.material.SetTextureOffset ("_MainTex", offset);
		renderer.material.SetTextureScale  ("_MainTex", size);
	}
}
