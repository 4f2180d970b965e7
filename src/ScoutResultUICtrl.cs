/*
 * Forwards an event call to the owner-assigned m_BackJudgeResultSelif action.
 */
using UnityEngine;
using System;



public class ScoutResultUICtrl : MonoBehaviour {

	// delegate / action
	public Action	m_BackJudgeResultSelif;

	public void Event_BackJudgeResultSelif(){
		m_BackJudgeResultSelif.Invoke ();
	}
}
