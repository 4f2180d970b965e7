/*
 * Writes the MainColor vector to the material's "_Color" property either every frame or only when
 * it differs from the value last written.
 */
using UnityEngine;

public class MaterialSyncMainColor : MonoBehaviour {

	public Vector4 MainColor;
	private Vector4 Old;
	public bool IsUpdateOnlyChange = true;

	// Update is called once per frame
	void Update () {

		if(IsUpdateOnlyChange)
		{
			if(MainColor != Old)
			{
				renderer.material.SetColor("_Color", MainColor);
				Old = MainColor;
			}
		}
		else
		{
			renderer.material.SetColor("_Color", MainColor);
		}
	
	}
}
