/*
 * Controls the scratch gacha entry panel: it plays the entry animation and updates three point
 * labels for points gained, points held and points left until fever. Each setter either writes its
 * label at once or, when isAnime is true, runs a coroutine. That coroutine plays a swell clip on
 * the label's own Animator, waits m_PointAnimeDuration, writes the text and then plays a shrivel
 * clip.
 */
using UnityEngine;
using System.Collections;

public class ScratchGachaEnter : MonoBehaviour
{
	private readonly string ANIME_NUMSWELL			= "GachaScratchNumSwell" ;
	private readonly string ANIME_NUMSHRIVEL		= "GachaScratchNumShrivel" ;
	private readonly string ANIME_SCRATCH_ENTER		= "GachaScratchEnter" ;
	/// <summary>
	/// This is the number of seconds after the swell clip starts before the label text changes and
	/// the shrivel clip plays.
	/// </summary>
	private float m_PointAnimeDuration = 0.35f ;

	[SerializeField]
	GameObject	m_PointGo ;
	[SerializeField]
	GameObject	m_FeverCountNormalGo ;
	[SerializeField]
	GameObject	m_FeverCountFeverGo ;

	[SerializeField]
	UILabel		m_CurrentPointLabel ;
	[SerializeField]
	UILabel		m_TotalPointLabel ;
	[SerializeField]
	UILabel		m_RemainFeverPtLabel ;

	Animator m_Animator ;

	void Awake () 
	{
		// The panel's own Animator is cached for StartEnterAnime. The point labels use separate
		// Animators fetched in each coroutine.
		m_Animator = gameObject.GetComponent<Animator>() ;
	}

	void Start () 
	{
	}
	
	void Update () 
	{
	}

	/// <summary>
	/// 演出開始
	/// </summary>
	public void StartEnterAnime()
	{
		m_Animator.enabled = true ;
		m_Animator.Play(ANIME_SCRATCH_ENTER) ;
	}

	/// <summary>
	/// フィーバー後の次回フィーバーを知らせる表示にする
	/// </summary>
	private void ChangeDispNextFever()
	{
		// Swaps the normal countdown object for the fever one, and nothing here swaps them back.
		m_FeverCountNormalGo.SetActive(false) ;
		m_FeverCountFeverGo.SetActive(true) ;
	}

	/// <summary>
	/// 今回入手ポイントをセットする
	/// isAnimeがtrueの場合はアニメーションをかける
	/// </summary>
	public void SetCurrentPoint( int pt,bool isAnime = false )
	{
		if( !isAnime )
		{
			m_CurrentPointLabel.text = pt.ToString() ;
		}
		else
		{
			StartCoroutine (SetCurrentPointIE(pt) ) ;
		}
	}

	private IEnumerator SetCurrentPointIE( int pt )
	{
		// Each label carries its own Animator, which is enabled before the swell clip is played.
		Animator anime = m_CurrentPointLabel.gameObject.GetComponent<Animator>() ;
		anime.enabled = true ;
		anime.Play(ANIME_NUMSWELL) ;
		
		yield return new WaitForSeconds(m_PointAnimeDuration);
		m_CurrentPointLabel.text = pt.ToString() ;
		anime.Play(ANIME_NUMSHRIVEL) ;
	}

	/// <summary>
	/// 所持ポイントをセットする
	/// isAnimeがtrueの場合はアニメーションをかける
	/// </summary>
	public void SetTotalPoint( int pt,bool isAnime = false )
	{
		if( !isAnime )
		{
			m_TotalPointLabel.text = pt.ToString() ;
		}
		else
		{
			StartCoroutine (SetTotalPointIE(pt) ) ;
		}
	}

	private IEnumerator SetTotalPointIE( int pt )
	{
		Animator anime = m_TotalPointLabel.gameObject.GetComponent<Animator>() ;
		anime.enabled = true ;
		anime.Play(ANIME_NUMSWELL) ;
		
		yield return new WaitForSeconds(m_PointAnimeDuration);
		m_TotalPointLabel.text = pt.ToString() ;
		anime.Play(ANIME_NUMSHRIVEL) ;
	}

	/// <summary>
	/// フィーバーまでのポイントをセットする
	/// isAnimeがtrueの場合はアニメーションをかける
	/// </summary>
	public void SetRemainFeverPoint( int pt,bool isAnime = false)
	{
		if( !isAnime )
		{
			m_RemainFeverPtLabel.text = pt.ToString() ;
		}
		else
		{
			StartCoroutine (SetRemainFeverPointIE(pt) ) ;
		}
	}

	private IEnumerator SetRemainFeverPointIE( int pt )
	{
		Animator anime = m_RemainFeverPtLabel.gameObject.GetComponent<Animator>() ;
		anime.enabled = true ;
		anime.Play(ANIME_NUMSWELL) ;
		
		yield return new WaitForSeconds(m_PointAnimeDuration);

		// A value of zero or less means fever has been reached. The panel switches to the
		// next-fever display, the label keeps its old text, and the shrivel clip is not played.
		if( pt <= 0 )
		{
			ChangeDispNextFever() ;
			yield break ;
		}
		m_RemainFeverPtLabel.text = pt.ToString() ;
		anime.Play(ANIME_NUMSHRIVEL) ;
	}

	void OnDestroy()
	{
		StopCoroutine("SetCurrentPointIE");
		StopCoroutine("SetTotalPointIE");
		StopCoroutine("SetRemainFeverPointIE");

		m_PointGo = null ;
		m_FeverCountNormalGo = null ;
		m_FeverCountFeverGo = null ;
		
		m_CurrentPointLabel = null ;
		m_TotalPointLabel = null ;
		m_RemainFeverPtLabel = null ;

		m_Animator = null ;
	}
}
