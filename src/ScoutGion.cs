/*
 * Base for effects that forward an animation event to an assigned callback.
 */
using UnityEngine;

public class ScoutGion : MonoBehaviour 
{
    public System.Action m_AnimationEvent;
  
    public virtual void Event_AnimationCallback()
    {
        m_AnimationEvent();
    }
}
