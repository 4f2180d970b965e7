/*
 * Relays a button event to an assignable attack callback, skipping it while none is set.
 */
using UnityEngine;

public class ScoutAttackBtn : MonoBehaviour 
{
    public static readonly string ANIME_BTN_DOWN = "Btn_Down";

    public System.Action m_AttackAction;

    public void Event_AttackAction()
    {

        if (m_AttackAction == null)
            return;

        m_AttackAction();
    }
}
