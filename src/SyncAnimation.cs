/*
 * Each frame copies r, g, b, a into the widget's color and grayScale into its material's
 * _GrayScale, if it has a material. The widget is the first of UITexture, UISprite, UILabel or
 * UIWidget found.
 */
using UnityEngine;

public class SyncAnimation : MonoBehaviour {
	private UIWidget widget;
	public float r = 1f, g = 1f, b = 1f, a = 1f;
	public float grayScale;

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
		widget.color = (new Color(r, g, b, a));
		
		if (widget.material != null) {
			widget.material.SetFloat("_GrayScale", grayScale);
		}
	}
}
