/*
 * Opens the shared picker popup with a list of item strings, a callback that takes the chosen
 * index and an optional title. Both overloads build the same parameter table; the second also adds
 * "selectedItem".
 */
using System;
using System.Collections;
using UnityEngine;

public class Picker
{
    private Action<long> callback;

    public void show(string[] itemList, Action<long> callback, string titlelabel = null)
    {
        Hashtable param = new Hashtable();
        param.Add("itemList", itemList);
        param.Add("callback", callback);
        // A null title is still stored, and PickerPopup keeps its existing title text in that
        // case.
        param.Add("titlelabel", titlelabel);
        WhSingletonMonoBehaviour<PopupManager>.Instance.CreatePopup("Prefab/Picker/PickerPopup", param);
    }

    public void show(string[] itemList, int selectedItem, Action<long> callback, string titlelabel = null)
    {
        Hashtable param = new Hashtable();
        param.Add("itemList", itemList);
        param.Add("callback", callback);
        param.Add("selectedItem", selectedItem);
        param.Add("titlelabel", titlelabel);
        WhSingletonMonoBehaviour<PopupManager>.Instance.CreatePopup("Prefab/Picker/PickerPopup", param);
    }
}
