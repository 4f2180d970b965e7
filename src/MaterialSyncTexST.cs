/*
 * Copies a packed tiling and offset vector onto the material's main texture, either every frame or
 * only when it changes from the value last applied.
 */
using UnityEngine;

public class MaterialSyncTexST : MonoBehaviour {

	public Vector4 Tex_ST;
	private Vector4 Old;
	public bool IsUpdateOnlyChange = true;

	// Update is called once per frame
	void Update () {

		if(IsUpdateOnlyChange)
		{
			if(Tex_ST != Old)
			{
				// x and y become the tiling scale and z and w the offset, so (2,1,0.5,0) repeats
				// the texture twice across and shifts it half a tile.
				renderer.material.mainTextureScale = new Vector2(Tex_ST.x, Tex_ST.y);
				renderer.material.mainTextureOffset = new Vector2(Tex_ST.z, Tex_ST.w);
				Old = Tex_ST;
			}
		}
		else
		{
			renderer.material.mainTextureScale = new Vector2(Tex_ST.x, Tex_ST.y);
			renderer.material.mainTextureOffset = new Vector2(Tex_ST.z, Tex_ST.w);
		}
	
	}
}
