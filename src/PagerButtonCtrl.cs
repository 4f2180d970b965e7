/*
 * Single page-number button. Show sets the label, page and callback and picks the highlighted or
 * plain sprite. A click reports the page to the callback unless the button is disabled.
 */
using UnityEngine;
using System;

public class PagerButtonCtrl : MonoBehaviour {

    [SerializeField]
    private UISprite buttonBG;

    [SerializeField]
    private UILabel label;

    [SerializeField]
    private GameObject slime;

    [SerializeField]
    private GameObject root;

    private Action<int> onClickButton;

    public int page;
    bool isEnabled = true;

    public void Show(int page, bool showing, System.Action<int> callback) {
        onClickButton = callback;
        label.text = page.ToString();
        this.page = page;
        ShowSprite(showing);
    }

    public void ShowSprite(bool showing) {
        buttonBG.spriteName = showing ? "btn_pager_on" : "btn_pager_off";
        slime.SetActive(showing);
    }

    public void Hide() {
        // Show does not reactivate root.
        root.SetActive(false);
    }

    public void OnClickButton() {
        // The callback is assigned only by Show, so Show must run before any click arrives.
        if(isEnabled) onClickButton(page);
    }

    public void SetButtonEnabled(bool isEnabled)
    {
        this.isEnabled = isEnabled;
    }
}
