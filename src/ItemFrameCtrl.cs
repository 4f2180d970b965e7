/*
 * Shows and hides an item frame by replaying tweeners on its object: the first in component order
 * for Show and the second for Hide. They are looked up once and kept.
 */
using UnityEngine;

public class ItemFrameCtrl : MonoBehaviour
{
    UITweener[] tweeners;
    UITweener[] Tweeners
    {
        get
        {
            if(tweeners == null)
            {
                tweeners = GetComponents<UITweener>();
            }
            return tweeners;
        }
    }

    void Start()
    {
    }

    void Update()
    {
    }

    public void Show()
    {
        Tweeners[0].ResetToBeginning();
        Tweeners[0].PlayForward();
    }

    public void Hide()
    {
        Tweeners[1].ResetToBeginning();
        Tweeners[1].PlayForward();
    }
}
