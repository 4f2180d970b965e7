/*
 * Sets Application.targetFrameRate from _FPS in Awake. In every LateUpdate it forces a garbage
 * collection once per _ForceGcFrameCnt frames and turns full screen off.
 */
using UnityEngine;
using System;

public class WhHardwareManager : WhSingletonMonoBehaviour<WhHardwareManager>
{
    #region Default Editor Var

    [SerializeField]
    private int _FPS = 60;

    [SerializeField]
    private int _ForceGcFrameCnt = 600;

    #endregion Default Editor Var

    #region Default Unity Method

    protected override void Awake()
    {
        // call base class awake method.
        base.Awake();

        // Set fps.
        Application.targetFrameRate = _FPS;
    }

    /// <summary>
    /// With 600 frames at 60 fps, collection runs roughly every ten seconds. A count of zero would
    /// throw on the modulo.
    /// </summary>
    void LateUpdate()
    {
        // force gc.
        if (Time.frameCount % _ForceGcFrameCnt == 0)
        {
            GC.Collect();
        }

        // Check full screen.
        if (Screen.fullScreen)
        {
            Screen.fullScreen = false;
        }
    }
    #endregion Default Unity Method
}
