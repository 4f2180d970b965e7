/*
 * Exposes the inspector-assigned word textures and the left and right word and frame objects of
 * the attack presentation through read-only properties. It also turns two animation events into
 * calls on callbacks that the owning code assigns.
 */
using UnityEngine;


public class ScoutAttackUICtrl : MonoBehaviour
{
    [SerializeField] GameObject  m_LeftWordObject = null;
    [SerializeField] GameObject  m_RightWordObject = null;
    [SerializeField] GameObject  m_LeftFrameRed = null;
    [SerializeField] GameObject  m_RightFrameOrange = null;
    [SerializeField] UITexture   m_WordUITexture = null;
    [SerializeField] UITexture   m_LeftWordUITexture = null;
    [SerializeField] UITexture   m_RightWordUITexture = null;
    

    /// <summary>
    /// Both callbacks are called without a null check, so they must be assigned before the
    /// animation reaches the matching event.
    /// </summary>
    public System.Action m_EventCharaDamageAction;
    public System.Action m_EventDamageUIActive;

    /// <summary>
    /// Other code reaches the serialized objects only through these getters, which have no setters.
    /// </summary>
    public GameObject LeftWordGameObject { get { return m_LeftWordObject; } }
    public GameObject RightWordGameObjec { get { return m_RightWordObject; } }
    public GameObject LeftFrameObject { get { return m_LeftFrameRed; } }
    public GameObject RightFrameObject { get { return m_RightFrameOrange; } }
    public UITexture LeftWordTexture { get { return m_LeftWordUITexture; } }
    public UITexture RightWordTexture { get { return m_RightWordUITexture; } }
    public UITexture MainWordTexture { get { return m_WordUITexture; } }

    //アニメーションイベント
    public void Event_CharaDamageAction()
    {
        m_EventCharaDamageAction();
    }

    public void Event_DamageUIActive()
    {
        m_EventDamageUIActive();
    }
}
