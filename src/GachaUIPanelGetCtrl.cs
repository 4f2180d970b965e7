using UnityEngine;

public class GachaUIPanelGetCtrl : MonoBehaviour {

	/// <summary>
	/// Texture of the panel shown on a get; reached through DartsUIRoot.UIPanelGetCtrl.
	/// </summary>
	public UITexture m_Texture;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
