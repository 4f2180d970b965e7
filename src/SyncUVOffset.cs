/*
 * Each frame writes uOffset and vOffset to _XOffset and _YOffset on the widget's draw-call dynamic
 * material, skipping frames where either is null. Start picks the widget as the first UITexture,
 * UISprite, UILabel or UIWidget found.
 */
using UnityEngine;

public class SyncUVOffset : MonoBehaviour {
	private UIWidget widget;
	public float uOffset;
	public float vOffset;

	void Start () {
		widget = this.GetComponent<UITexture>();
		if (widget == null) {
			widget = this.GetComponent<UISprite>();
		}
		
		if (widget == null) {
			widget = this.GetComponent<UILabel>();
		}
		
		if (widget == null) {
			widget = this.GetComponent<UIWidget>();
		}
	}
	
	void Update () {
		if (widget.drawCall != null && widget.drawCall.dynamicMaterial != null) {
			widget.drawCall.dynamicMaterial.SetFloat("_XOffset", uOffset);
			widget.drawCall.dynamicMaterial.SetFloat("_YOffset", vOffset);
		}
	}
}
