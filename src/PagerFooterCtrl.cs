/*
 * Footer pager that splits pages into groups of five. It builds one PagerButtonsCtrl row per group
 * under ButtonsRoot, spaced 720 units apart, for the current group and up to three groups on each
 * side. Rows are keyed by their negated layout slot, so higher keys hold earlier pages, and
 * currentPosId is the key of the visible row. GoPre and GoNext tween ButtonsRoot by one row and
 * wrap between maxPosId and minPosId. Page presses run the caller's callback and then
 * UpdateButtons, and each frame the footer copies its target's world y.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// ページャー機能の単位
/// </summary>
public class PagerFooterCtrl : MonoBehaviour {

    private const int MAX_GROUP_PAGE_COUNT = 5;
    /// <summary>
    /// The outermost slots, +3 and -3, become jump rows built by InitToLimit instead of plain
    /// groups.
    /// </summary>
    private const int VIEWING_POS_MAX = 3;
    private const int VIEWING_POS_MIN = -3;

    /// <summary>
    /// ページンボタンモジュール単位のPrefab
    /// </summary>       
    public GameObject PagerButtonsPrefab;

    /// <summary>
    /// ページ送りボタン(このクラスでは特定のボタンオブジェクトは知らないので、外からもらう)
    /// </summary>
    public UIButton LeftButton;
    public UIButton RightButton;

    private Transform target;
    private GameObject buttonsRoot;
    private int totalPage;
    private int currentPage;

    private int currentPosId;
    private int minPosId;
    private int maxPosId;
    
    private Dictionary<int, PagerButtonsCtrl> _buttonsCtrlSet;

    public int CurrentPagerGroup
    {
        // Zero-based group of the current page: pages 1 to 5 give 0, and page 12 gives 2.
        get { return (currentPage - 1) / MAX_GROUP_PAGE_COUNT; }
    }

    /// <summary>
    /// Index of the last group; for example, 23 pages give 4.
    /// </summary>
    public int TotalPagerGroup { get; private set; }

    private PagerButtonsCtrl _prevViewPagerButton;
    
    private bool isAnimating = false;

    private GameObject ButtonsRoot
    {
        get { return buttonsRoot ?? (buttonsRoot = transform.Find("ButtonsRoot").gameObject); }
    }

    /// <summary>
    /// 一番最初だけ
    /// </summary>
    void Awake()
    {
        _buttonsCtrlSet = new Dictionary<int, PagerButtonsCtrl>();
    }

	void Start() {
		
	}

    void Update()
    {
        if (!this.ButtonsRoot.gameObject.activeSelf) return;
        
        Vector3 a = this.transform.position;

        if (a.y != this.target.position.y) {
            this.transform.position = new Vector3(this.transform.position.x, this.target.position.y, this.transform.position.z);
        }
     
    }

    /// <summary>
    /// targetの位置に、ページャーを表示(初期化も兼ねてる)
    /// </summary>
    public void Show(Transform target, int currentPage, int totalPage, Action<int> callback)
    {
        // Combining UpdateButtons into the local callback makes every page press re-highlight all
        // rows after the caller's handler runs.
        callback += this.UpdateButtons;

        // 1ページしかない場合は表示しない
        if (totalPage <= 1)
        {
            // With one page or none, the target is hidden and the existing rows are left as they
            // are.
            target.gameObject.SetActive(false);
            return;
        }
        target.gameObject.SetActive(true);

        // 古いボタン一時的に削除
        foreach (var b in _buttonsCtrlSet.Values)
        {
            b.gameObject.SetActive(false);
            NGUITools.Destroy(b.gameObject);
        }

		this._buttonsCtrlSet.Clear ();

        this.target = target;
        this.totalPage = totalPage;
        this.currentPage = currentPage;
        TotalPagerGroup = (totalPage - 1) / MAX_GROUP_PAGE_COUNT;

        this.currentPosId = 0;
        this.minPosId = 0;
        this.maxPosId = 0;

        this.ButtonsRoot.transform.localPosition = new Vector3(0, this.ButtonsRoot.transform.localPosition.y, this.ButtonsRoot.transform.localPosition.z);
        
        int centerGroup = this.CurrentPagerGroup;

        // 中央のボタンをつくる
        this.RegisterButtons(centerGroup, 0, callback);

        // 左右にボタンをつくる( 画面の範囲を超えても作ります。両脇は使用しない限り非表示で )
        for (var i = -1; i > -4; i--)
        {
            var targetGroup = centerGroup + i;
            if (targetGroup < 0) break;
            maxPosId = i * -1;
            this.RegisterButtons(targetGroup, i, callback);
        }
        for (var i = 1; i < 4; i++)
        {
            var targetGroup = centerGroup + i;
            if (targetGroup * MAX_GROUP_PAGE_COUNT + 1 > totalPage) break;
            minPosId = i * -1;
            this.RegisterButtons(targetGroup, i, callback);
        }

        UpdateLeftRightButton();
    }

    /// <summary>
    /// groupに含まれるページを生成して、positionId番目に配置
    /// </summary>
    private void RegisterButtons(int group, int posId, Action<int> pushCallback)
    {
        // ボタン5個分のポジション
        var x = posId * 720;

		var newButtonsRoot = WhCommon.AddChild(this.ButtonsRoot, this.PagerButtonsPrefab, new Vector3(x, 0, 0));
		var newButtons = newButtonsRoot.GetComponent<PagerButtonsCtrl> ();

        var startPage = group * MAX_GROUP_PAGE_COUNT + 1;
        // Page count capped at five; for example, group 4 of 23 pages starts at 21 and shows 3.
        var showCount = (this.totalPage - startPage + 1 <= MAX_GROUP_PAGE_COUNT) ? (this.totalPage - startPage + 1) : MAX_GROUP_PAGE_COUNT;
        
        if (posId == VIEWING_POS_MIN)
        {
            // Page 1 plus the last page of this group; for example, group 2 gives 1 and 15.
            newButtons.InitToLimit(1, startPage + MAX_GROUP_PAGE_COUNT - 1, this.currentPage, pushCallback);
        }
        else if (posId == VIEWING_POS_MAX)
        {
            // This group's first page plus the very last page.
            newButtons.InitToLimit(startPage, totalPage, this.currentPage, pushCallback);
        }
        else
        {
            newButtons.Init(startPage, showCount, this.currentPage, pushCallback);
        }

		// The slot is negated so that GoPre's increment reaches the row at negative x, which holds
		// the earlier group.
		this._buttonsCtrlSet [-posId] = newButtons;

        // Only the current row starts active; the others are shown when navigated to.
        newButtonsRoot.gameObject.SetActive(posId == this.currentPosId);
    }

    /// <summary>
    /// ひとつ前のページャーに戻る
    /// </summary>
    public void GoPre()
    {
        // Further moves are ignored until the tween calls EndAnimation.
        if (this.isAnimating) return;
        this.isAnimating = true;

        this._prevViewPagerButton = this._buttonsCtrlSet[this.currentPosId];

        var targetX = this.ButtonsRoot.transform.localPosition.x + 720f;

        if (this.currentPosId == this.maxPosId)
        {
			// Wraps from the earliest row to the latest: with minPosId -2, that row sits at x
			// 1440, and moving the root to -1440 brings it to 0.
			targetX = 720f * minPosId;
			currentPosId = minPosId;
        } else {
			this.currentPosId++;
		}
        
        var button = this._buttonsCtrlSet[this.currentPosId];
        
        if (button)
        {
			button.transform.gameObject.SetActive(true);
		}

        
        var tweenPos = TweenPosition.Begin(this.ButtonsRoot, 0.2f, new Vector3(targetX, 0, 0));
        tweenPos.onFinished = WhCommon.CreateCallbackList(this, "EndAnimation");

        UpdateLeftRightButton();

    }

    /// <summary>
    /// つぎのページャーございます
    /// </summary>
    public void GoNext()
    {
        if (this.isAnimating) return;
        this.isAnimating = true;

        this._prevViewPagerButton = this._buttonsCtrlSet[this.currentPosId];

        var targetX = this.ButtonsRoot.transform.localPosition.x - 720f;

        if (this.currentPosId == this.minPosId)
        {
            // Wraps from the latest row to the earliest, mirroring GoPre: a root x of 720 *
            // maxPosId brings the row at -720 * maxPosId to 0.
            this.currentPosId = this.maxPosId;
            targetX = 720f * maxPosId;
        }
        else
        {
            this.currentPosId--;
        }

        var button = this._buttonsCtrlSet[this.currentPosId];
        
        if (button)
        {
			button.transform.gameObject.SetActive(true);
		}


        
        var tweenPos = TweenPosition.Begin(this.ButtonsRoot, 0.2f, new Vector3(targetX, 0, 0));
        tweenPos.onFinished = WhCommon.CreateCallbackList(this, "EndAnimation");

        UpdateLeftRightButton();
    }

    /// <summary>
    /// ページャーが動き終わった瞬間
    /// </summary>
    public void EndAnimation()
    {
        this.isAnimating = false;

        // The old row stays visible during the slide and is deactivated only after the tween
        // finishes.
        if (this._prevViewPagerButton)
        {
			this._prevViewPagerButton.transform.gameObject.SetActive(false);
        }

        
    }

    /// <summary>
    /// ページング
    /// </summary>
    public void UpdateButtons(int page)
    {   
        // A page can appear both in a jump row and in a normal row, so every row is updated.
        foreach (var pager in _buttonsCtrlSet.Values)
        {
            pager.UpdateButtons(page);
        }
    }

    public void SetButtonsEnabled(bool isEnabled)
    {
        foreach (var pager in _buttonsCtrlSet.Values)
        {
            pager.SetButtonsEnabled(isEnabled);
        }
    }

    public void UpdateLeftRightButton()
    {	
        this.LeftButton.gameObject.SetActive (this.HasPrevGroup);
		this.RightButton.gameObject.SetActive (this.HasNextGroup);
    }
    
    /// <summary>
    /// 先頭ページでない
    /// </summary>
    public bool HasPrevGroup
    {
        get { return (this.currentPosId < this.maxPosId); }
    }

    /// <summary>
    /// 最後尾ページでない
    /// </summary>
    public bool HasNextGroup
    {
        get { return (this.currentPosId > this.minPosId); }    
    }
}
