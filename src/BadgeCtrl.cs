/*
 * Shows a count badge that hides itself at zero or below, and widens its background by 16 for each
 * extra character, so "5" gives 40 and "12" gives 56.
 */
using UnityEngine;

public class BadgeCtrl : MonoBehaviour {
	public UILabel NumLabel;
	public UISprite BgSprite;
	public void Init(int presentNum) {
		NumLabel.text = presentNum.ToString();
		gameObject.SetActive(presentNum > 0);

		this.updateBg();

	}
	public void SetLabel(string label) {
		NumLabel.text = label;
		this.updateBg();
	}

	private void updateBg() {
		if (BgSprite == null) {
			return;
		}
		BgSprite.width = 40 + (NumLabel.text.Length - 1) * 16;
	}

}
