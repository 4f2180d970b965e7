/*
 * Relays an animation event to an assigned result-UI callback.
 */
using UnityEngine;

public class ScoutEnemyCtrl : MonoBehaviour 
{

    public System.Action m_ResultUIActive;


    //アニメーションイベント
    public void Event_ResultUIActive()
    {
        m_ResultUIActive();
    }


}
