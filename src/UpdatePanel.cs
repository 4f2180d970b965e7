/*
 * Marks the panel dirty every 0.3 seconds in an endless loop, which runs as long as Unity keeps
 * this coroutine going.
 */
using UnityEngine;
using System.Collections;

/**
 * アップデートをするパネル
 */
public class UpdatePanel : MonoBehaviour
{
    /** パネル */
    private UIPanel panel;

    // Use this for initialization
    IEnumerator Start()
    {
        this.panel = GetComponent<UIPanel>();
        while (true)
        {
            this.panel.SetDirty();
            yield return new WaitForSeconds(0.3f);
        }
    }
}
