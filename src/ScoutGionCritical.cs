/*
 * Critical effect variant that adds inspector-assigned sprites and three fixed sprite names,
 * keeping the base callback forwarding unchanged.
 */
using UnityEngine;

public class ScoutGionCritical : ScoutGion 
{
    public static readonly string ANIME_DAMAGE = "ScoutGionCritical";

    public UISprite[] GionSprites
    {
        get
        {
            return m_GionSprites;
        }
    }
    //インスペクターから取得
    [SerializeField] UISprite[] m_GionSprites = null;

    public string[] SpriteNames
    {
        get
        {
            return m_SpriteNames;
        }
    }
    /// <summary>
    /// These names are private and not serialized, so the inspector cannot change them.
    /// </summary>
    string[] m_SpriteNames = { "ScoutGionCritical1", "ScoutGionCritical2", "ScoutGionCritical3" };


    public override void Event_AnimationCallback()
    {
        base.Event_AnimationCallback();
    }

    //インスタンスの中にSpriteを格納
}
