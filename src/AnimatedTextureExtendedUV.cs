using UnityEngine;

public class AnimatedTextureExtendedUV : MonoBehaviour {

	public int colCount = 4;

	public int rowCount = 4;

	public int rowNumber = 0;
	
	public int colNumber = 0;

	public int totalCells = 4;

	public int fps = 10;

	private Vector2 offset;

	void Update() {
		SetSpriteAnimation(colCount,rowCount,rowNumber,colNumber,totalCells,fps);
	}

	void SetSpriteAnimation(int colCount ,int rowCount ,int rowNumber ,int colNumber ,int totalCells ,int fps) {
		// Calculate index
		int index = (int)(Time.time * fps);
		// Repeat when exhausting all cells
		index = index % totalCells;
		
		// Size of every cell
		float sizeX = 1.0f / colCount;
		float sizeY = 1.0f / rowCount;
		Vector2 size = new Vector2(sizeX,sizeY);
		
		// split into horizontal and vertical index
		var uIndex = index % colCount;
		// With colCount 4, index 5 gives column 1, row 1. colNumber and rowNumber shift the start
		// cell within the sheet.
		var vIndex = index / colCount;
    
		// build offset
		// v coordinate is the bottom of the image in opengl so we need to invert.
		float offsetX = (uIndex + colNumber) * size.x;
		// UV origin is at the bottom, so row 0 sits at 1 - sizeY. With rowCount 4, row 0 is at
		// 0.75 and row 1 at 0.5.
		float offsetY = (1.0f - size.y) - (vIndex + rowNumber) * size.y;
		Vector2 offset = new Vector2(offsetX,offsetY);
		
		// renderer.material creates a per-object material instance, so other users of the asset
		// are not animated.
		renderer.material.SetTextureOffset ("_MainTex", offset);
		renderer.material.SetTextureScale  ("_MainTex", size);
	}
}
