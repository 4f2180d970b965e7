/*
 * Base class with empty virtual Init, Sync and AlwaysUpdate hooks for home quest components to
 * override.
 */
using UnityEngine;

public class HomeQuestComponentBase : MonoBehaviour
{
    public virtual void Init()
    {
    }

    public virtual void Sync()
    {
    }

    public virtual void AlwaysUpdate()
    {
    }
}
