/*
 * Switches the hero's expression by shifting the face material's main texture offset by 0 or 0.5
 * on each axis, one combination per method, and resetting the scale to 1.
 */
using UnityEngine;

public class HeroFaceCtrl : MonoBehaviour {
	[SerializeField]
	private GameObject face;
	
	#region Monobehavior
	void Start()
	{
	}
	
	void Update()
	{
	}
	#endregion
	
	public void Warm()
	{
		// Reading renderer.material gives this face its own material instance, so other objects
		// sharing the material are left unchanged.
		face.renderer.material.SetTextureOffset("_MainTex", new Vector2(0.0f, 0.0f));
		face.renderer.material.SetTextureScale("_MainTex", new Vector2(1f, 1f));
	}

	public void Serious()
	{
		face.renderer.material.SetTextureOffset("_MainTex", new Vector2(0.5f, 0.0f));
		face.renderer.material.SetTextureScale("_MainTex", new Vector2(1f, 1f));
	}

	public void SeriousOpenMouth()
	{
		face.renderer.material.SetTextureOffset("_MainTex", new Vector2(0.5f, 0.5f));
		face.renderer.material.SetTextureScale("_MainTex", new Vector2(1f, 1f));
	}

	public void Problem()
	{
		face.renderer.material.SetTextureOffset("_MainTex", new Vector2(0.0f, 0.5f));
		face.renderer.material.SetTextureScale("_MainTex", new Vector2(1f, 1f));
	}
}
