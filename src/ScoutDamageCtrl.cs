/*
 * Writes a damage value into a label, exposes the critical marker object, and relays an animation
 * event to a callback that must be assigned first.
 */
using UnityEngine;

public class ScoutDamageCtrl : MonoBehaviour 
{
    [SerializeField] UILabel m_DamageLabel = null;
    [SerializeField] GameObject m_CriticalHUD = null;


    public GameObject CriticalHUD { get { return m_CriticalHUD; } }

    public System.Action m_EventBackJudgeResultState;

    //アニメーションイベント
    public void Event_BackJudgeResultState()
    {
        m_EventBackJudgeResultState();
    }


    public void SetDamageNumber(int damage)
    {
        m_DamageLabel.text = damage.ToString();
    }


}
