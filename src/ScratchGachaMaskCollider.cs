/*
 * Marks a mask the manager's raycast can hit, exposing its inspector-set ID (1 to 3 select point
 * texts) and playing the scratch animation.
 */
using UnityEngine;

public class ScratchGachaMaskCollider : MonoBehaviour 
{

	public MeshCollider m_Collider;
	
	[SerializeField]
	private Animator m_Animator;
	
	[SerializeField]
	private int m_ID;
	
	private readonly string ANIME_START = "ScratchStart";

	public int ID
	{
		get
		{
			return m_ID;
		}
	}

	public void StartAnime()
	{
		m_Animator.enabled = true;
		m_Animator.Play(ANIME_START);
	}
	
	
	void OnDestroy()
	{
		
		m_Collider = null;
		m_Animator = null;
	}

}
