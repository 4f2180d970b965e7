using UnityEngine;

public class ScrollingUVs : MonoBehaviour
{
	// Which material to scroll textures for
	public int materialIndex = 0;
	// How fast should texture scroll
	public Vector2 uvAnimationRate = new Vector2( 1.0f, 0.0f );
	// Name of shader uniform
	public string textureName = "_MainTex";

	Vector2 uvOffset = Vector2.zero;

	/// <summary>
	/// The offset keeps advancing while the renderer is disabled, so the scroll position continues
	/// when it is shown again.
	/// </summary>
	void LateUpdate()
	{
		uvOffset += (uvAnimationRate * Time.deltaTime);
		if(renderer.enabled)
		{
			renderer.materials[materialIndex].SetTextureOffset( textureName, uvOffset );
		}
	}
}
