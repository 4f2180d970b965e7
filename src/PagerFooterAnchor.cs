/*
 * Anchor that hosts a pager footer. The first Show instantiates PagerFooterPrefab as a child, and
 * every Show passes this transform to the footer as its target, along with the pages and callback.
 * Hide and SetEnabled do nothing until that first Show.
 */
using UnityEngine;
using System;

/// <summary>
/// ページャーを離して置きたい場所にに置くやつ
/// </summary>
public class PagerFooterAnchor : MonoBehaviour {

    /// <summary>
    /// 生成したいページャーのprefabを指定
    /// </summary>
    public GameObject PagerFooterPrefab;
    
	/// <summary>
	/// ページャーのinstanceが欲しいときはこれを使用する。
	/// </summary>
	private PagerFooterCtrl pagerFooterCtrl;

    void Start () {
	    
	}	

    void Update () {

	}

    public void Show(int currentPage, int totalPage, Action<int> callback)
    {
        if (this.pagerFooterCtrl == null)
        {
			var go = NGUITools.AddChild(this.transform.gameObject, this.PagerFooterPrefab);   
			go.name = "PagerFooter";
			this.pagerFooterCtrl = go.GetComponent<PagerFooterCtrl>();
        }
        
        // With one page or none, the footer hides this anchor, and activating the footer
        // afterwards does not undo that.
        this.pagerFooterCtrl.Show(this.transform, currentPage, totalPage, callback);
        this.pagerFooterCtrl.gameObject.SetActive(true);
    }

    public void Hide()
    {
        if (this.pagerFooterCtrl != null) {
            this.pagerFooterCtrl.gameObject.SetActive(false);
        }
    }

    public void SetEnabled(bool isEnabled)
    {
        if (this.pagerFooterCtrl != null)
        {
            this.pagerFooterCtrl.SetButtonsEnabled(isEnabled);
        }
    }
}
