/*
 * Each frame sets _Color on the widget's draw-call dynamic material from r, g, b, a, skipping the
 * update while either is null. Start looks up the widget in the order UITexture, UISprite,
 * UILabel, UIWidget.
 */
using UnityEngine;

public class SyncMaterialAnimation : MonoBehaviour {
	private UIWidget widget;
	public float r = 1f, g = 1f, b = 1f, a = 1f;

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
			widget.drawCall.dynamicMaterial.SetColor("_Color", (new Color(r, g, b, a)));
		}
	}
}
