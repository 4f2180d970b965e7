/*
 * Normal effect variant that adds inspector-assigned sprites and three fixed sprite names, keeping
 * the base callback forwarding unchanged.
 */
using UnityEngine;

public class ScoutGionNormal : ScoutGion
{


    public static readonly string ANIME_DAMAGE = "ScoutGionNormal";

    public UISprite[] GionSprites
    {
        get
        {
            return m_GionSprites;
        }
    }
    //インスペクターから取得
    [SerializeField]
    UISprite[] m_GionSprites = null;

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
    string[] m_SpriteNames = { "ScoutGionNormal1", "ScoutGionNormal2", "ScoutGionNormal3" };


    public override void Event_AnimationCallback()
    {
        base.Event_AnimationCallback();
    }

    //インスタンスの中にSpriteを格納

}
