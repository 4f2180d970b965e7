/*
 * Horizontal swipe pager that snaps a row of child pages to multiples of ITEM_WIDTH. OnTouchMove
 * drags the scroll object directly, and OnTouchEnd picks a snap target through ScrollPosition. The
 * UpdatePageInfo coroutine then eases toward that target each frame and derives the 1-based page
 * from the x position. Page changes go through the UpdateCheck delegate built in Init, which
 * refreshes labels and arrows, keeps only neighbouring pages active and can queue a card load once
 * scrolling settles. Init must run before the loop moves anything, since UpdateCheck is only
 * assigned there.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class GalleryView : MonoBehaviour {

	[SerializeField]
	GameObject scrollObject;

	[SerializeField]
	float ITEM_WIDTH = 720;

	[SerializeField]
	float SCROLL_SPEED = 4000;

	[SerializeField]
	float MIN_START_SCROLL_DISTANCE = 1;

	[SerializeField]
	GameObject leftArrow;

	[SerializeField]
	GameObject rightArrow;

	[SerializeField]
	UILabel currentPageLabel;

	[SerializeField]
	UILabel maxPageLabel;

	Vector2 startDragPosition;

	Vector2 lastDragPosition;

	bool isTouching = false;

	/// <summary>
	/// Snap target x, kept at 0 or a negative multiple of ITEM_WIDTH no lower than -ScrollWidth;
	/// ScrollPosition moves it one page per touch release.
	/// </summary>
	float scrollX = 0f;

	Vector3 targetPosition;

	/// <summary>
	/// Flips each time the finger turns back toward the drag start; when set, ScrollPosition keeps
	/// the current snap target instead of changing page.
	/// </summary>
	bool isReverse = false;

	bool updateActiveEnabled = false;

	List<Transform> childrens = new List<Transform>();

	public int currentPage;

	public GridUnitContainerCtrl[] cardContainers;

	private Action<int> UpdateCheck;

	int containerNum;

	int maxPage;

	bool disableOpt;

	bool autoEnableActiveObjects;

	bool schedulePreload = false;

	private Coroutine scrollCoroutine;

	void Start() {
		if (GetComponent<UpdatePanel>() == null) {
			gameObject.AddComponent<UpdatePanel>();
		}
	}

	void OnEnable() {
		SetUpdateActiveEnabled(true);
	}

	void OnDisable() {
		// Clearing the handle lets the next SetUpdateActiveEnabled(true) start a new loop, because
		// its start check only tests for null.
		scrollCoroutine = null;
	}

	public void Init(bool disableOpt = false, bool autoEnableActiveObjects = true) {
		this.disableOpt = disableOpt;
		this.autoEnableActiveObjects = autoEnableActiveObjects;
		targetPosition = scrollObject.transform.localPosition;

		//UpdateCheckの初期化
		if(this.disableOpt) {
			UpdateCheck = (int page) => {
				CheckForInnactiveAndUpdate(page);
			};
		} else {
			UpdateCheck = (int page) => {
				CheckForInnactiveAndUpdate(page);
				// The queued load runs in UpdatePageInfo once the object is at rest, and page
				// checks pause until it has run.
				if(currentPage < containerNum && !cardContainers[currentPage].isInitied) schedulePreload = true;
			};
		}
	}

	public void PostInit() {

		// Passing true also finds containers on inactive pages, and each one's Init receives its
		// index in hierarchy order.
		cardContainers = scrollObject.transform.GetComponentsInChildren<GridUnitContainerCtrl>(true);
		containerNum = cardContainers.Length;
		SetChildrenCache();
		for(int i = 0; i < containerNum; i++) {
			cardContainers[i].Init(i);
		}
		SetUpdateActiveEnabled(true);
	}

	private void SetChildrenCache() {
		childrens.Clear();
		var childrenCount = scrollObject.transform.childCount;
		leftArrow.SetActive(currentPage <= 1 ? false : true);
		rightArrow.SetActive(currentPage == 0 && maxPage == 1 || currentPage == maxPage ? false : true);
		for(int i = 0; i < childrenCount; i++) {
			childrens.Add(scrollObject.transform.GetChild(i));
		}
	}

	private void CheckForInnactiveAndUpdate(int page) {
		if(currentPage == page || page > maxPage) return;
		currentPage = page;
		currentPageLabel.text = page.ToString();
		leftArrow.SetActive(page != 1);
		rightArrow.SetActive(page != maxPage);
		if(autoEnableActiveObjects) {
			int count = childrens.Count;
			int j = 0;
			// Pages are 1-based and child indexes 0-based, so page 3 keeps children 1 to 3 active:
			// the current page plus one page on each side.
			int limitPage = page - 2;
			for(; j < count; j++) {
				childrens[j].gameObject.SetActive((j >= limitPage && j <= page) ? true : false);
			}
		}
	}

	//ここをpublicにして各スクリプトで明示的に使うようにしてみる
	//coroutineが開始されているかどうかのフラグが必要（開始されているかどうかだけ知りたいので、トグル的なbool値）
	public void SetUpdateActiveEnabled(bool enabled) {
		if (!gameObject.activeSelf)
			return;
		maxPage = scrollObject.transform.childCount;

		//0ページ目の際はUI更新もページめくりもしないように
		if (maxPage == 0) {
			currentPageLabel.transform.parent.gameObject.SetActive(false);
			leftArrow.SetActive(false);
			rightArrow.SetActive(false);
			return;
		}

		//表示するページがタイトルとか他の画面から遷移しても変わらないように
		SetChildrenCache();
		int pageNumber = GetPageFromTransform();
		leftArrow.SetActive(pageNumber <= 1 ? false : true);
		rightArrow.SetActive(pageNumber == maxPage ? false : true);
		currentPageLabel.text = pageNumber.ToString();
		maxPageLabel.text = maxPage.ToString();

		// Passing false ends the running loop on its next frame, and the loop then clears
		// scrollCoroutine itself.
		updateActiveEnabled = enabled;
		currentPageLabel.transform.parent.gameObject.SetActive(true);
		if (enabled && scrollCoroutine == null) {
			Invoke("SetChildrenCache", 0.1f);// 0.1秒後に子オブジェクトを更新してます
			scrollCoroutine = StartCoroutine(UpdatePageInfo());
		}
		
	}


	private IEnumerator UpdatePageInfo() {
		while(updateActiveEnabled) {
			// A finger down leaves the position to the drag. Otherwise the object moves at most
			// SCROLL_SPEED * deltaTime per frame: 4000 at 60 fps is about 67 units, so a 720 step
			// takes about 11 frames.
			if(!isTouching && scrollObject.transform.localPosition != targetPosition) {
				scrollObject.transform.localPosition = Vector3.MoveTowards(scrollObject.transform.localPosition, targetPosition, SCROLL_SPEED * Time.deltaTime);

				//Transform Visibility チェック
				if(!schedulePreload) UpdateCheck(GetPageFromTransform());
				
			} else if (schedulePreload) {
				cardContainers[currentPage].LoadCards();
				schedulePreload = false;
			}
			yield return null;
		}
		scrollCoroutine = null;
	}

	private int GetPageFromTransform() {
		// The half-width offset flips the page midway between snap points: with 720, x 0 gives 0.5
		// → page 1, x -720 gives 1.5 → page 2, and x -1100 gives about 2.03 → page 3.
		var val = (int)Math.Abs((scrollObject.transform.localPosition.x - ITEM_WIDTH / 2) / ITEM_WIDTH);
		return val + 1;
	}
	

	private float ScrollWidth
	{
		get { return (scrollObject.transform.childCount - 1) * ITEM_WIDTH; }
	}
	
	private float ScrollPosition()
	{
		if (isReverse) return scrollX;

		// This equals the x delta of the last OnTouchMove event, so the final move's direction
		// picks the page rather than the total drag.
		float x = lastDragPosition.x - startDragPosition.x;

		if(x > MIN_START_SCROLL_DISTANCE) {
			// Dragging right goes back one page unless scrollX is already 0; the compound
			// assignment updates scrollX as it returns, e.g. -720 becomes 0.
			return (scrollX < 0) ? scrollX += ITEM_WIDTH : 0; 
		}
		else if(x < -1 * MIN_START_SCROLL_DISTANCE) {
			return (scrollX > ScrollWidth * -1) ? scrollX -= ITEM_WIDTH : ScrollWidth * -1;
		}
		return scrollX;
	}
	
	public void OnTouchMove(Vector2 position) {
		if(!isTouching) {
			isTouching = true;
			isReverse = false;
			startDragPosition = scrollObject.transform.localPosition;
			lastDragPosition = startDragPosition;
		}else{
			scrollObject.transform.SetLocalX(scrollObject.transform.localPosition.x + position.x);
			// If the previous offset from the start was larger than the new one, the finger has
			// reversed direction.
			if(Math.Abs(lastDragPosition.x - startDragPosition.x) > Math.Abs(scrollObject.transform.localPosition.x - startDragPosition.x)) {
				isReverse = !isReverse;
			}
			lastDragPosition = startDragPosition + position;

		}
	}
	
	public void OnTouchEnd() {
		if(isTouching) {
			targetPosition = new Vector3(ScrollPosition(), targetPosition.y, targetPosition.z);
			isTouching = false;
		}
	}
	
	public void SetItemWidth(float width)
	{
		ITEM_WIDTH = width;
	}
	
	public void SetScrollSpeed(float speed)
	{
		SCROLL_SPEED = speed;
	}
	
	public void SetMinScrollStartDistance(float distance)
	{
		MIN_START_SCROLL_DISTANCE = distance;
	}
	
	public void ResetPosition()
	{
		this.scrollX = 0;
		// Target and position are set together so the loop has nothing left to animate.
		targetPosition = new Vector3(0, scrollObject.transform.localPosition.y, scrollObject.transform.localPosition.z);
		scrollObject.transform.localPosition = targetPosition;
	}
}
