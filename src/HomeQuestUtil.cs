/*
 * Scales x and z so the point lies radius units from the vertical axis; y is kept.
 */
using UnityEngine;

public class HomeQuestUtil
{
    public static Vector3 CalcSlimeSpawnPos( Vector3 pos , float radius ) {
        float t = radius / Mathf.Sqrt(Mathf.Pow(pos.x, 2f) + Mathf.Pow(pos.z, 2f));
        return new Vector3(pos.x * t, pos.y, pos.z * t);
    }
}
