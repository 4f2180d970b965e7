/*
 * Plays the pickup mask's start, wait and end animator states by name; Exit only deactivates the
 * object.
 */
using UnityEngine;

public class ScoutDropViewUI : MonoBehaviour {

	/// <summary>
	/// Assigned in the Inspector; every play method needs it set.
	/// </summary>
	[SerializeField] Animator m_MaskAnimator;

	readonly string ANIME_MASK_END = "ScoutGetMask_end";
	readonly string ANIME_MASK_START = "ScoutGetMask_start";
	readonly string ANIME_MASK_WAIT = "ScoutGetMask_wait";

	void Start () {
	}
	
	void Update () {
	}

	public void Enter()
	{
		m_MaskAnimator.Play( ANIME_MASK_START );
	}
	public void Wait()
	{
		m_MaskAnimator.Play( ANIME_MASK_WAIT );
	}
	public void End()
	{
		m_MaskAnimator.Play( ANIME_MASK_END );
	}
	public void Exit()
	{
		gameObject.SetActive( false );
	}
}
