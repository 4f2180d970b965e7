/*
 * Every frame, edit mode included, turns this object toward the aim target's position and then
 * rolls it twist degrees around its own forward axis.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AimCamera : MonoBehaviour
{
    // カメラが向く先のオブジェクト
    public Transform aim;

    // カメラの回転具合
    public float twist = 0.0f;


    public void Update()
    {
        if (aim == null)
        {
            return;
        }


        // 必ずターゲットの方向を向く
        this.transform.LookAt(aim.transform.position);
		this.transform.rotation *= Quaternion.AngleAxis(this.twist, Vector3.forward);
    }
}
