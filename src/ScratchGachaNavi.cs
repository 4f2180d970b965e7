/*
 * Shows the navigator character for a given animation type. StartAnimation activates the object,
 * turns on one randomly chosen balloon from the array for that type, shows the matching body and
 * plays the Animator state named for the type. Only the six Enter and Get types have balloons and
 * bodies. Out, GetOnemore and Return leave all three bodies hidden and turn on no balloon.
 * Balloons are only ever activated here, never hidden.
 */
using UnityEngine;

public class ScratchGachaNavi : MonoBehaviour 
{
	
	/// <summary>
	/// Each value maps to one Animator state name below, to a balloon array for the six Enter and
	/// Get kinds, and to a body.
	/// </summary>
	public enum Anime_Type
	{
		Enter = 0,
		EnterFever = 1,
		EnterFever2 = 2,
		Out = 3,
		Get = 4,
		GetFever = 5,
		GetFever2 = 6,
		GetOnemore = 7,
		Return = 8
	}
	
	public enum Body_Type
	{
		Normal = 0,
		Fever = 1,
		Fever2 = 2
	}
	
	
	/// <summary>
	/// Cached in Awake; StartAnimation enables it before playing.
	/// </summary>
	private Animator m_Animator;
	
	/// <summary>
	/// StartAnimation activates one randomly chosen element from the array matching the type; each
	/// array needs at least one element.
	/// </summary>
	[SerializeField]
	private GameObject[] m_BallonEnterNomals;
	
	[SerializeField]
	private GameObject[] m_BallonEnterFevers;
	
	[SerializeField]
	private GameObject[] m_BallonEnterFever2s;
	
	[SerializeField]
	private GameObject[] m_BallonGetNormals;
	
	[SerializeField]
	private GameObject[] m_BallonGetFevers;
	
	[SerializeField]
	private GameObject[] m_BallonGetFever2s;
	
	
	[SerializeField]
	private GameObject m_BodyNormal;
	
	[SerializeField]
	private GameObject m_BodyFever;
	
	[SerializeField]
	private GameObject m_BodyFever2;
	
	
	/// <summary>
	/// Animator state names passed to Play, one per Anime_Type value.
	/// </summary>
	private readonly string ANIME_ENTER = "GachaScratchNaviEnter";
	private readonly string ANIME_ENTERFEVER = "GachaScratchNaviEnterFever";
	private readonly string ANIME_ENTERFEVER2 = "GachaScratchNaviEnterFever2";
	private readonly string ANIME_OUT = "GachaScratchNaviOut";
	private readonly string ANIME_GET = "GachaScratchNaviGet";
	private readonly string ANIME_GETFEVER = "GachaScratchNaviGetFever";
	private readonly string ANIME_GETFEVER2 = "GachaScratchNaviGetFever2";
	private readonly string ANIME_GETONEMORE = "GachaScratchNaviGetOnemore";
	private readonly string ANIME_RETRUN = "GachaScratchNaviReturn";	
	
	// Use this for initialization
	void Awake()
	{
		// The normal body is the starting pose until a StartAnimation call switches it.
		m_Animator = gameObject.GetComponent<Animator>() as Animator;
		m_BodyNormal.SetActive(true);
		m_BodyFever.SetActive(false);
		m_BodyFever2.SetActive(false);
		
	}
	
	void Start ()
	{
		
	}
	
	void Update ()
	{
		
	}
	
	public void StartAnimation(Anime_Type type)
	{
		// Activates itself and its Animator so the caller need not have shown it first.
		gameObject.SetActive(true);
		m_Animator.enabled = true;
		
		changeBallonType(type);
		ChangeMahoBody(type);
		
		switch(type)
		{
		case Anime_Type.Enter:
			m_Animator.Play(ANIME_ENTER);
			break;
		case Anime_Type.EnterFever:
			m_Animator.Play(ANIME_ENTERFEVER);
			break;
		case Anime_Type.EnterFever2:
			m_Animator.Play(ANIME_ENTERFEVER2);
			break;
		case Anime_Type.Get:
			m_Animator.Play(ANIME_GET);
			break;
		case Anime_Type.Out:
			m_Animator.Play(ANIME_OUT);
			break;
		case Anime_Type.GetFever:
			m_Animator.Play(ANIME_GETFEVER);
			break;
		case Anime_Type.GetFever2:
			m_Animator.Play(ANIME_GETFEVER2);
			break;
		case Anime_Type.GetOnemore:
			m_Animator.Play(ANIME_GETONEMORE);
			break;
		case Anime_Type.Return:
			m_Animator.Play(ANIME_RETRUN);
			break;	
		}
	}
	
	/// <summary>
	/// Random.Range with integers excludes the maximum, so a length of 3 picks index 0, 1 or 2.
	/// Types without an array return early.
	/// </summary>
	private void changeBallonType(Anime_Type type)
	{
		GameObject[] targetObjs = null;
		
		switch(type)
		{
		case Anime_Type.Enter:
			targetObjs = m_BallonEnterNomals;
			break;
		case Anime_Type.EnterFever:
			targetObjs = m_BallonEnterFevers;
			break;
		case Anime_Type.EnterFever2:
			targetObjs = m_BallonEnterFever2s;
			break;
		case Anime_Type.Get:
			targetObjs = m_BallonGetNormals;
			break;
		case Anime_Type.GetFever:
			targetObjs = m_BallonGetFevers;
			break;
		case Anime_Type.GetFever2:
			targetObjs = m_BallonGetFever2s;
			break;
		}
		
		if(targetObjs == null) return;
		
		targetObjs[Random.Range(0,targetObjs.Length)].SetActive(true);
		
	}
	
	/// <summary>
	/// Hides all bodies first, so at most one is visible afterwards, and none for Out, GetOnemore
	/// and Return.
	/// </summary>
	private void ChangeMahoBody(Anime_Type type)
	{
		
		m_BodyNormal.SetActive(false);
		m_BodyFever.SetActive(false);
		m_BodyFever2.SetActive(false);

		switch(type)
		{
		case Anime_Type.Enter:
		case Anime_Type.Get:
			m_BodyNormal.SetActive(true);
			break;
		case Anime_Type.EnterFever:
		case Anime_Type.GetFever:
			m_BodyFever.SetActive(true);
			break;
		case Anime_Type.EnterFever2:
		case Anime_Type.GetFever2:
			m_BodyFever2.SetActive(true);
			break;
		}
		
	}
	void OnDestroy()
	{
		m_Animator = null;
		m_BallonEnterNomals = null;
		m_BallonEnterFevers = null;
		m_BallonEnterFever2s = null;
		m_BallonGetNormals = null;
		m_BallonGetFevers = null;
		m_BallonGetFever2s = null;
		m_BodyNormal = null;
		m_BodyFever = null;
		m_BodyFever2 = null;
	}
	
}
