/*
 * Keeps the camera-control object hidden from Awake until DartsGachaMain.StartSequence shows it,
 * and caches this object's Animator for the fly-in and hit animations.
 */
using UnityEngine;

public class DartsGachaBgCtrl : MonoBehaviour
{
	public GameObject m_CameraControl;
	public GameObject m_Board;
	/// <summary>
	/// Casts the tap ray in DartsGachaMain.
	/// </summary>
	public Camera m_RayCamera;

	private Animator m_CameraAnimator;
	public Animator CameraAnimator
	{
		get{ return m_CameraAnimator;}
	}

	public readonly string ANIME_BG = "BG";
	public readonly string ANIME_DARTSMOVE = "DartsMove";
	public readonly string ANIME_DARTSHIT = "DartsHit";


	void Awake()
	{
		m_CameraControl.SetActive (false);
		m_CameraAnimator = gameObject.GetComponent<Animator> ();
	}

	void Start ()
	{

	}
	

	void Update ()
	{
	
	}
}
