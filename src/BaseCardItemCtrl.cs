/*
 * Base for card prefabs: every update replaces the CardItemLayoutCtrl under cardRoot with a fresh
 * one from the prefab, then initializes it for a unit or as an empty slot.
 */
using UnityEngine;
using System;

/// <summary>
/// カードアイテムを表示するPrefabベースクラス (ex. CardItemLeader, CardItemRowButton)
/// </summary>
public abstract class BaseCardItemCtrl : MonoBehaviour {

	[SerializeField] protected GameObject cardRoot;
    protected CardItemLayoutCtrl layoutCtrl;

	void Awake() {
	}

    protected void UpdateUnit(IUserUnit userUnit, CardItemLayoutCtrl.FOOTER_TYPE footerType = CardItemLayoutCtrl.FOOTER_TYPE.None, Action onClickDecide = null, Action onClickCancel = null, bool fixHeight = false, bool showParamName = false, bool showDeckSprite = false) {

        Create();

        // The sixth Init argument is fixed to true for every caller.
        layoutCtrl.Init(userUnit, footerType, onClickDecide, onClickCancel, fixHeight, true, showParamName, showDeckSprite);
    }

    protected void UpdateEmptyUnit(bool isBeast) {

        Create();

        layoutCtrl.InitEmpty(isBeast);
    }

    private void Create() {
        // Destroy takes effect at frame end, so the old layout still exists briefly beside the new
        // one.
        if (layoutCtrl != null) {
            Destroy(layoutCtrl.gameObject);
        }

        GameObject obj = NGUITools.AddChild(cardRoot, ResourceUtil.LoadPrefab("Prefab/Card/CardItemLayoutCtrl"));
        WhCommon.SetLayerRecursively(obj, cardRoot.layer);
        layoutCtrl = obj.GetComponent<CardItemLayoutCtrl>();
    }
}
