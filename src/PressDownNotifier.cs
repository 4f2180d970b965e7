/*
 * Forwards each NGUI press-down, but not the release, to onPressDown with this object's name.
 */
using System;
using UnityEngine;

public class PressDownNotifier : MonoBehaviour
{
    public Action<string> onPressDown;

    void OnPress(bool isDown)
    {
        if (isDown && onPressDown != null) {
            onPressDown(this.name);
        }
    }
}
