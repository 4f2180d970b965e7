/*
 * Shows a one-off animation at one of several preset local positions, chosen by a 1-based ID.
 */
using UnityEngine;

public class ScratchGachaLimina : MonoBehaviour
{
	private readonly string ANIME_SCRATCHLIMINA		= "GachaScratchLimina" ;

	[SerializeField]
	Vector3[]	m_Positions ;

	Animator m_Animator ;

	void Awake () 
	{
		m_Animator = gameObject.GetComponent<Animator>() ;
	}

	public void StartAnime( int posID )
	{
		// IDs outside the range 1 to the number of positions are ignored, and nothing is shown.
		if( posID < 1 || posID > m_Positions.Length )
		{
			return ;
		}

		transform.localPosition = m_Positions[posID-1] ;

		gameObject.SetActive(true) ;
		m_Animator.enabled = true ;
		m_Animator.Play(ANIME_SCRATCHLIMINA) ;
	}

	void OnDestroy()
	{
		m_Positions	= null ;
		m_Animator 	= null ;
	}
}
