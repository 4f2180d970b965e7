/*
 * Returns the first camera in Camera.allCameras tagged "3DCamera", or null when none matches.
 */
using UnityEngine;

// 汎用的なユーティリティメソッドクラス
public class CameraUtil
{
    /// <summary>
    /// 3DObject表示用カメラを取得
    /// </summary>
    public static Camera Get3DCamera()
    {
        foreach (var cam in Camera.allCameras)
        {
            if (cam.CompareTag("3DCamera"))
            {
                return cam;
            }
        }
        return null;
    }
}
