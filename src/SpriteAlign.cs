/*
 * Lays out the active children in a left-to-right row, offsetting each by half of its UISprite
 * width and height from the running right edge CurrentX.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpriteAlign : MonoBehaviour {

    private List<Transform> children;
    public int CurrentX; // 右端

    public List<Transform> Children
    {
        get
        {
            // The cache is filled on first read and never refreshed; Reposition enumerates the
            // transform's children directly instead.
            if (children == null)
            {
                children = new List<Transform>();
                foreach (Transform child in this.transform)
                {
                    children.Add(child);
                }
            }
            return children;
        }
    }

    public void Reposition(bool asc)
    {
        CurrentX = 0;

        foreach(Transform item in transform.GetChildren(asc))
        {
            if (item.gameObject.activeSelf)
            {
                // Widths 40 and 60 give x values of 20 and 70 and leave CurrentX at 100. Halves
                // use integer division, and inactive children take no space.
                item.SetLocalX(CurrentX + item.GetComponent<UISprite>().width / 2);
                item.SetLocalY(-item.GetComponent<UISprite>().height / 2);
                CurrentX += item.GetComponent<UISprite>().width;
            }
        }
    }
}
