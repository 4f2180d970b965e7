/*
 * Scrolls a UITexture's UV rect vertically at m_ScrollSpeed, keeping its size.
 */
using UnityEngine;

public class ScoutUVScroll : MonoBehaviour {

	public UITexture m_Texture;
	public float m_ScrollSpeed;
	
	void Update () {
		// The offset grows with time since startup, e.g. speed 0.5 at 4 s gives 2.
		float offsetY=Time.time * m_ScrollSpeed;
		m_Texture.uvRect = new Rect(0,offsetY,m_Texture.uvRect.width,m_Texture.uvRect.height);
	}
}
