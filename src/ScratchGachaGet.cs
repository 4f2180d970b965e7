/*
 * Plays the point-get effect for one scratch result. StartAnimation sizes and fills the point
 * label, plays the clip for the result type and shows the particle object for the rank.
 * ReturnAnimation later hides that particle object once m_ParticleSysOM has stopped playing.
 */
using UnityEngine;
using System.Collections;

public class ScratchGachaGet : MonoBehaviour
{
	private readonly string ANIME_GET_NORMAL	= "GachaScratchGetNormal" ;
	private readonly string ANIME_GET_FEVER		= "GachaScratchGetFever" ;
	private readonly string ANIME_GET_ONEMORE	= "GachaScratchGetOnemore" ;

	[SerializeField]
	UILabel	m_PointLabel ;

	[SerializeField]
	ParticleSystem	m_ParticleSysOM ;

	[SerializeField]
	GameObject[] m_RankParticles ;

	Animator m_Animator ;
	Coroutine m_ObservPSysCo ;
	GameObject	m_RankParticle ;

	public enum AnimeType
	{
		Normal,
		Fever,
		Onemore,
	}
	
	void Awake () 
	{
		m_Animator = gameObject.GetComponent<Animator>() ;
	}

	/// <summary>
	/// 演出開始
	/// </summary>
	public void StartAnimation( AnimeType type,int Point,int rank )
	{
		// Longer numbers get smaller fonts: 1, 2 and 3 characters use sizes 98, 80 and 62. For
		// example, 25 shows as "25p" at size 80, while four or more characters keep the previous
		// size.
		string pointStr = Point.ToString() ;
		
		//フォントサイズ変更
		if( pointStr.Length == 1 )
		{
			m_PointLabel.fontSize = 98 ;
		}
		if( pointStr.Length == 2 )
		{
			m_PointLabel.fontSize = 80 ;
		}
		if( pointStr.Length == 3 )
		{
			m_PointLabel.fontSize = 62 ;
		}
		m_PointLabel.text = pointStr + "p";

		gameObject.SetActive(true) ;
		m_Animator.enabled = true;
		switch( type )
		{
		case AnimeType.Normal:m_Animator.Play(ANIME_GET_NORMAL) ;break ;
		case AnimeType.Fever:m_Animator.Play(ANIME_GET_FEVER) ;break ;
		case AnimeType.Onemore:m_Animator.Play(ANIME_GET_ONEMORE) ;break ;
		}

		// rank is 1-based and must lie within m_RankParticles. The chosen object is kept so
		// ReturnAnimation can hide it, which means StartAnimation has to run first.
		m_RankParticle = m_RankParticles[rank-1] ;
		m_RankParticle.SetActive(true) ;
	}

	/// <summary>
	/// 演出終了を待つ
	/// </summary>
	public void ReturnAnimation()
	{
		m_ObservPSysCo = StartCoroutine (ObservParticleEnd() ) ;
	}

	private IEnumerator ObservParticleEnd()
	{
		bool loop = true ;
		while( loop )
		{
			// The coroutine checks the particle system once per frame and ends on the first frame
			// it is no longer playing.
			if( !m_ParticleSysOM.isPlaying )
			{
				//終了
				m_RankParticle.SetActive(false) ;
				loop = false ;
			}
			yield return null ;
		}
	}

	void OnDestroy()
	{
		m_PointLabel 		= null ;
		m_Animator 			= null ;
		m_ParticleSysOM 	= null ;
		m_RankParticles 	= null ;

		m_RankParticle = null ;
	}
}
