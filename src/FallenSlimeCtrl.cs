/*
 * Stores a callback in Init and invokes it from StartSlowMotion, so Init must run first;
 * BombingSlime swaps the visible slime for the bomb.
 */
using UnityEngine;

public class FallenSlimeCtrl : MonoBehaviour {

	public System.Action	m_StartSwipeCallBack;
	public GameObject		m_Slime;
	public GameObject		m_bomb;


	public void Init(System.Action startCall)
	{
		m_StartSwipeCallBack = startCall;
	}
	
	public void StartSlowMotion()
	{
		m_StartSwipeCallBack();
	}
	
	public void BombingSlime()
	{
		m_Slime.SetActive(false);
		m_bomb.SetActive(true);
	}
}
