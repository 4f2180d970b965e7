/*
 * Shows two frames over the home quest scene, an exp frame that tracks the hero's screen position
 * and an item frame, and hides them three seconds after Hide or a repeated Show. Show plays the
 * show tweens and starts a coroutine that moves the exp frame every frame while isVisible holds;
 * hideImpl waits, sets isAnimating and plays the hide tweens, and EndHide clears both flags, which
 * ends the tracking.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ExpFrameCtrl : HomeBehaviour
{
	/// <summary>
	/// Index each frame's UITweener components in component order, so the show tween must come
	/// first and the hide tween second.
	/// </summary>
	private int VISIBLE = 0;
	private int INVISIBLE = 1;
	
	[SerializeField]
	private GameObject expFrame;
	[SerializeField]
	private GameObject itemFrame;
	
	/// <summary>
	/// Kept so a repeated Show can stop the pending hide and restart its three-second wait.
	/// </summary>
	private IEnumerator hideEnumerator = null;
	
	private bool isVisible = false;
	
	private Camera enemyCamera;
	
	private UITweener[] expTweeners;
	private UITweener[] itemTweeners;
	
	private HomeQuestPage homeQuestPage;
	
	private bool isAnimating;

	public GameObject ItemFrame
	{
		get { return itemFrame; }
	}
	public bool IsVisible
	{
		get { return isVisible; }
	}

	private Camera EnemyCamera
	{
		get
		{
			if(enemyCamera == null) {
				enemyCamera = FindObjectOfType<HomeQuestCtrl>().transform.Find("Cameras/3_EnemyCamera").GetComponent<Camera>();
			}
			return enemyCamera;
		}
	}
	private UITweener[] ExpTweeners
	{
		get {
			if(expTweeners == null) {
				expTweeners = expFrame.GetComponents<UITweener>();
			}
			return expTweeners;
		}
	}
	private UITweener[] ItemTweeners
	{
		get {
			if(itemTweeners == null) {
				itemTweeners = itemFrame.GetComponents<UITweener>();
			}
			return itemTweeners;
		}
	}
	
	private HomeQuestPage HomeQuestPage {
		get {
			return homeQuestPage ?? GetComponent<HomeQuestPage>();
		}
	}
	
	private void Start() {
	}
	
	private void Update()
	{
	}
	
	private void followHero()
	{
		if(HomeQuestCtrl.MeCtrl == null) {
			return;
		}
		
		// 戦闘ヒーローのスクリーン座標取得
		var screenPoint = EnemyCamera.WorldToScreenPoint(HomeQuestCtrl.MeCtrl.transform.position);

		//画面解像度 1280 * 720
		var something = (screenPoint.x / Screen.width) * 720 - 360.0f;
		// Maps the hero's screen point into a 720 by 1280 space centered on zero, so a hero at
		// mid-screen width gives x 0. The depth offset uses 45 below z -3 and -10 otherwise: z -4
		// gives (2+4)*45 = 270, z 0 gives -20.
		int coefficient;
		coefficient = HomeQuestCtrl.MeCtrl.transform.localPosition.z < -3f ? 45 : -10;
		var adjustZ = (2f - HomeQuestCtrl.MeCtrl.transform.localPosition.z) * coefficient;

		// frame = ( 画面解像度　/　戦闘ヒーロー真ん中Y座標 )
		expFrame.transform.localPosition = new Vector3(something, (screenPoint.y / Screen.height) * 1280 - 640 + adjustZ, 0);
	}
	
	private void followHeroSoon()
	{
		if(HomeQuestCtrl.MeCtrl == null) {
			return;
		}
		
		// 戦闘ヒーローのスクリーン座標取得
		var screenPoint = EnemyCamera.WorldToScreenPoint(HomeQuestCtrl.MeCtrl.transform.position);

		//画面解像度 1280 * 720
		var something = (screenPoint.x / Screen.width) * 720 - 360.0f;
		int coefficient;
		coefficient = HomeQuestCtrl.MeCtrl.transform.localPosition.z < -3f ? 45 : -10;
		var adjustZ = (2f - HomeQuestCtrl.MeCtrl.transform.localPosition.z) * coefficient;

		// frame = ( 画面解像度　/　戦闘ヒーロー真ん中Y座標 )
		expFrame.transform.localPosition = new Vector3(something, (screenPoint.y / Screen.height) * 1280 - 640 + adjustZ, 0);
	}
	
	public bool Show()
	{
		// While the hide tweens run, Show is refused; when already visible it only resets the hide
		// timer and replays the show tweens, also returning false.
		if(isAnimating) {
			return false;
		}
		if(isVisible) {
			if(hideEnumerator != null) {
				StopCoroutine(hideEnumerator);
			}
			hideEnumerator = hideImpl();
			StartCoroutine(hideEnumerator);
			// すでにShowしている場合、上書きさせる
			ExpTweeners[VISIBLE].PlayForward();
			ItemTweeners[VISIBLE].PlayForward();
			return false;
		}
		isVisible = true;
		
		// 戦闘ヒーローと同じ座標に移動
		followHero();
		// 座標移動と追尾終了したら次のアニメを再生
		ExpTweeners[VISIBLE].ResetToBeginning();
		ExpTweeners[VISIBLE].PlayForward();
		ItemTweeners[VISIBLE].ResetToBeginning();
		ItemTweeners[VISIBLE].PlayForward();
		
		StartCoroutine(followHeroImpl());
		
		return true;
	}
	
	public void EndShow()
	{
	}
	
	private IEnumerator followHeroImpl()
	{
		while(isVisible) {
			followHero();
			yield return null;
		}
	}
	
	public bool Hide()
	{
		if(isAnimating || !isVisible) {
			return false;
		}
		
		hideEnumerator = hideImpl();
		StartCoroutine(hideEnumerator);
		
		return true;
	}
	
	private IEnumerator hideImpl()
	{
		// isAnimating is set only after this wait, so Show can still interrupt during these three
		// seconds.
		yield return new WaitForSeconds(3f);
		
		isAnimating = true;
		
		ExpTweeners[INVISIBLE].ResetToBeginning();
		ExpTweeners[INVISIBLE].PlayForward();
		ItemTweeners[INVISIBLE].ResetToBeginning();
		ItemTweeners[INVISIBLE].PlayForward();
	}
	
	public void EndHide()
	{
		isAnimating = false;
		
		isVisible = false;
	}
}
