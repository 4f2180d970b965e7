/*
 * Adds paging to a horizontal NGUI scroll view whose grid holds one page per child: current and
 * total page labels, and arrows hidden near either end. Init hooks the scroll and centering
 * callbacks, then calls ResetPageAndArrow, which measures the end positions and the page count
 * from the current child count. While the view coasts, it is clamped to one page either side of
 * where the drag began, by snapping to prevX or nextX and zeroing momentum. Centering is switched
 * on for each drag and off when the view stops.
 */
using UnityEngine;
using System;

/// <summary>
/// ページの端までいくと自動で左右の矢印を消すようにした
/// </summary>
public class ScrollPageCtrl : MonoBehaviour {

	[SerializeField] private UIScrollView scrollView;
	[SerializeField] private UICenterOnChild centerOnChild;
	[SerializeField] private UIGrid grid;
    [SerializeField] private GameObject leftArrow;
    [SerializeField] private GameObject rightArrow;
	[SerializeField] private UILabel currentPageLabel;
	[SerializeField] private UILabel maxPageLabel;

	private int currentPage;

    private int prevX;
    private int nextX;
    /// <summary>
    /// leftX is the view's x at the first page and rightX its x at the last page; the view moves
    /// left as pages advance.
    /// </summary>
    private float leftX;
    private float rightX;

    private int pageCount;

    [ContextMenu("Execute")]
	public void Init() {

        scrollView.onDragStarted = OnScrollViewDragStarted;
        scrollView.onDragFinished = OnScrollViewDragFinished;
        scrollView.onStoppedMoving = OnScrollViewStopped;
		centerOnChild.onCenter = OnScrollViewCenter;
        scrollView.onMomentumMove = OnScrollViewMove;

		ResetPageAndArrow();
    }

    public void ResetPageAndArrow() {
        leftX = scrollView.transform.localPosition.x;
        // E.g. leftX 0, four children and cellWidth 640 give rightX -1920.
        rightX = leftX - (grid.transform.GetChildren().Count - 1) * grid.cellWidth;

        pageCount = grid.transform.GetChildren().Count;

        ShowArrow();
        UpdatePageLabels();
        UpdateTargetPositions();
    }

	/// <summary>
	/// 矢印を出すか出さないか判定
	/// </summary>
	private void ShowArrow() {
        if (leftArrow != null) {
            // An arrow shows once the view is more than half a cell from that end: with leftX 0
            // and cellWidth 640, x -330 shows the left arrow and x -300 does not.
            leftArrow.SetActive( (leftX - scrollView.transform.localPosition.x > grid.cellWidth / 2f) );
        }
        if (rightArrow != null) {
            rightArrow.SetActive( (scrollView.transform.localPosition.x - rightX > grid.cellWidth / 2f) );
        }
	}

    private void HideArrow() {
        if (leftArrow != null) {
            leftArrow.SetActive(false);
        }
        if (rightArrow != null) {
            rightArrow.SetActive(false);
        }
    }

	private void UpdateTargetPositions () {
		// Rounds to the nearest zero-based page: with leftX 0 and cellWidth 640, x -1000 gives
		// |(-1000 - 320) / 640| = 2.06, so page 2.
		currentPage = (int)Math.Abs( ( scrollView.transform.localPosition.x - leftX - grid.cellWidth/2f ) / grid.cellWidth);
        // One page either side of currentPage, kept within leftX and rightX: for page 2 of four,
        // prevX = min(0, -640) = -640 and nextX = max(-1920, -1920) = -1920.
        prevX = (int)Math.Min(leftX, leftX - grid.cellWidth * (currentPage - 1));
        nextX = (int)Math.Max(rightX, leftX - grid.cellWidth * (currentPage + 1));
	}

	/// <summary>
	/// スクロールに合わせて現在ページ数を取得し、
	/// ページラベルを更新する
	/// </summary>
	private void UpdatePageLabels() {
		int currentPage = ( int )Math.Abs( ( scrollView.transform.localPosition.x - leftX - grid.cellWidth / 2f ) / grid.cellWidth );
		currentPageLabel.text = (currentPage + 1).ToString ();
		maxPageLabel.text = pageCount.ToString ();
	}

	// スクロール開始
	private void OnScrollViewDragStarted () {

		//どこまで飛んでいくのかを計算するためにrecenterをONにしておく
        centerOnChild.enabled = true;

		// Taken at the page where the drag starts, so coasting can carry the view at most one page
		// from it.
		UpdateTargetPositions();
    }

	// スクロール終了
	private void OnScrollViewDragFinished() {

		// 両端は矢印を表示させない
		ShowArrow();

		// この方が、端を超えるドラッグでうまくいきそう
        centerOnChild.Recenter();
    }

	// スクロール中
	private void OnScrollViewMove() {

		ShowArrow();

		// ページラベル更新
		UpdatePageLabels();

        Vector3 positionSnapshot = scrollView.transform.localPosition;

        // 端には進んでいかないように
        if (positionSnapshot.x >= prevX - 1) {
            centerOnChild.enabled = false;
            scrollView.transform.SetLocalX(prevX);
            scrollView.GetComponent<UIPanel>().clipOffset = new Vector2(prevX * -1, 0);
            scrollView.currentMomentum = new Vector3(0, 0, 0);
            UpdateTargetPositions();
        } else if (scrollView.transform.localPosition.x <= nextX + 1) {
            centerOnChild.enabled = false;
            scrollView.transform.SetLocalX( nextX);
            scrollView.GetComponent<UIPanel>().clipOffset = new Vector2(nextX * -1, 0);
            scrollView.currentMomentum = new Vector3(0, 0, 0);
            UpdateTargetPositions();
        }
	}

	private void OnScrollViewCenter(GameObject gameObject) {
	}

    private void OnScrollViewStopped() {

		// 止まったらFALSEにしておく
        centerOnChild.enabled = false;

        UpdateTargetPositions();

        // 端だったら矢印を消す
        ShowArrow();
    }
}
