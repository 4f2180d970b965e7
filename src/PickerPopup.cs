/*
 * Builds the picker list from the parameter table, passes the tapped index to the caller's
 * callback and then closes itself. Each PickerItem is spawned under PickerTable and takes its
 * array position as its index.
 */
using System;
using System.Collections;
using UnityEngine;

public class PickerPopup : BasePopup
{
    private bool initialized;
    public GameObject PickerItem;
    public UITable PickerTable;
    private Action<long> callback;

    public UILabel titleLabel;

    public override void Init(Hashtable param = null)
    {
        // base.Init runs on every call, before the guard that turns later calls into no-ops.
        base.Init();
        if (this.initialized)
        {
            return;
        }
        this.initialized = true;
        this.callback = (Action<long>) param["callback"];

        if (((string) param["titlelabel"]) != null) {
            titleLabel.gameObject.GetComponent<UILabel>().text = ((string) param["titlelabel"]);
        }

        int i = 0;
        string[] items = (string[]) param["itemList"];
        foreach (string item in items)
        {
            GameObject obj = NGUITools.AddChild(this.PickerTable.gameObject, this.PickerItem);
            obj.GetComponent<PickerItem>().Init(item, i);
            // Names are zero-padded to three digits; for example, index 5 becomes
            // "picker_item005".
            obj.name = string.Format("picker_item{0:000}", i);
            i++;
        }
    }

    public void ButtonPush(int idx)
    {
        // The int index is widened to long for the callback. The callback runs before the popup is
        // destroyed.
        this.callback(idx);
        WhSingletonMonoBehaviour<PopupManager>.Instance.DestroyPopup(base.gameObject);
    }
}
