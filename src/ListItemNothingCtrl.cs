/*
 * Shows one caller-supplied text in a list row's label.
 */
using UnityEngine;

public class ListItemNothingCtrl : MonoBehaviour {
    public UILabel label;

    public void Init(string text) {
        label.text = text;
    }
}
