/*
 * Always reports that the home background effect is off.
 */
using UnityEngine;

public class SupportUtil
{
    public static bool IsShowHomeBgEffect()
    {
        return false;
    }
}
