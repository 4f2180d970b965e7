/*
 * Plays the three camera clips through the Animator on its own GameObject, which is fetched in
 * Start after the camera-control object is hidden.
 */
using UnityEngine;

public class WonderGachaBGController : MonoBehaviour
{
	//カメラコントロール
	public GameObject	m_CameraControl;

	//ボードのアニメーター
	public Animator	m_BoardAnimator;

	//カメラのアニメーター
	Animator	m_CameraAnimator;

	readonly string		ANIM_RESULT			= "WonderResult";		//ガラガラ・結果のアニメーション
	readonly string		ANIM_MOVE			= "WonderMove";			//ガラガラ・位置調整のアニメーション
	readonly string		ANIM_BALLEMIT		= "WonderBallEmission";	//ガラガラ・ボール放出のアニメーション

	void Start()
	{
		//最初はカメラコントロールを隠しておく
		m_CameraControl.SetActive(false);
		// Start must run before any Start…Animation call, or the cached Animator is still unset.
		m_CameraAnimator = gameObject.GetComponent<Animator>();
	}

	void Update ()
	{
	}
	
	public void StartMoveAnimation()
	{
		//アニメーター経由でプレイ
		m_CameraAnimator.Play (ANIM_MOVE);
	}
	
	public void StartResultAnimation()
	{
		//アニメーター経由でプレイ
		m_CameraAnimator.Play (ANIM_RESULT);
	}
	
	public void StartBallEmitAnimation()
	{
		//アニメーター経由でプレイ
		m_CameraAnimator.Play (ANIM_BALLEMIT);
	}
}
