/*
 * Instantiates prefabs under a parent object and sums local positions up a hierarchy.
 */
using UnityEngine;
using System;












public class TransformUtil
{
    public static void MultiInstantiateWithUnit(GameObject root, GameObject[] prefabs)
    {
        foreach (GameObject prefab in prefabs)
        {
            InstantiateWithUnit(root, prefab);
        }
    }

    /// <summary>
    /// Saves the copy's local position before parenting and restores it afterwards, since setting
    /// transform.parent keeps world position; scale is forced to one. A null root leaves the object
    /// unparented.
    /// </summary>
    public static GameObject InstantiateWithUnit(GameObject root, GameObject prefab) {
        var obj = UnityEngine.Object.Instantiate(prefab) as GameObject;
        var pos = obj.transform.localPosition;
        if (root != null) {
            obj.transform.parent = root.transform;
        }
        obj.transform.localPosition = pos;
        obj.transform.localScale = Vector3.one;
        return obj;
    }

    /// <summary>
    /// Adds the local positions of obj and its ancestors, stopping at the first object with a
    /// UIRoot component, whose own position is not added.
    /// </summary>
    public static Vector3 PositionFromOrigin(GameObject obj)
    {
        var pos = Vector3.zero;

        while (true)
        {
            if (obj.GetComponent<UIRoot>() != null)
            {
                break;
            }

            pos += obj.transform.localPosition;
            obj = obj.transform.parent.gameObject;
        }

        return pos;
    }
}
