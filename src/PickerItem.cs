/*
 * One picker button that remembers its index and, when tapped, reports that index to the
 * PickerPopup found in the scene.
 */
using UnityEngine;

public class PickerItem : MonoBehaviour
{
    public UILabel PickerLabel;
    private int _idx;

    private void Start()
    {
    }

    private void Update()
    {
    }

    public void Init(string buttonLabel, int idx)
    {
        PickerLabel.text = buttonLabel;
        this._idx = idx;
    }

    public void OnClickButton()
    {
        PickerPopup p = FindObjectOfType<PickerPopup>().GetComponent<PickerPopup>();
        p.ButtonPush(this._idx);
    }
}
