/*
 * Multi-select grid for selling up to 100 cards or beasts, with the mode taken from the
 * isBeastView param. UpdateLabels fills the owned-count, limit, selection and sale-value labels
 * for the current mode. Decide checks the selection and builds a confirmation that includes any
 * warnings. On confirmation, OnSellCards sends the ids to the matching sell API, and AfterSell
 * shows any server message, removes the sold units from the grid and refreshes the labels.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Grid sell page.
/// </summary>
public class GridSellPage : BaseGridPage
{
    /// <summary>
    /// Upper bound on units chosen per sale; SelectableCount returns it.
    /// </summary>
    public const int SELL_SELECTABLE_LIMIT_COUNT = 100;

    private Hashtable _param;
    private bool _isBeastSell = false;

    private GameObject header = null;

    public override IEnumerator Init (Hashtable param)
    {
        // A missing isBeastView defaults to card mode; hideHeader is forced on the param before
        // the base sees it.
        _isBeastSell = param.GetValueOrDefault<bool> ("isBeastView", false);
        param ["hideHeader"] = true;
        this._param = param;
        yield return StartCoroutine (base.Init (param));
    }

    /// <summary>
    /// The type of the sort.
    /// </summary>
    protected override SortPopup.SORT_TYPE SortType {
        get { return _isBeastSell ? SortPopup.SORT_TYPE.SellBeast : SortPopup.SORT_TYPE.SellCard; }
    }

    /// <summary>
    /// is beast view 
    /// </summary>
    private bool IsBeastView {
        get { return _isBeastSell; }
    }

    /// <summary>
    /// update UI Labels.
    /// </summary>
    protected override void UpdateLabels ()
    {
        if (IsBeastView) {
            UpdateLabelsForBeast ();
        } else {
            UpdateLabelsForCard ();
        }
        // {0,3} right-aligns the count in three characters, so 7 renders as two spaces followed by
        // 7.
        gridSelectCtrl.SelectedUnitsLabel.text = string.Format ("{0,3}", gridSelectCtrl.SelectedUserUnitList.Count);
        gridSelectCtrl.SelectableUnitsLabel.text = string.Format ("{0,3}", SelectableCount);
        // The sale value is the sum of each selected unit's SellPenny.
        gridSelectCtrl.SoldPennyLabel.text = gridSelectCtrl.SelectedUserUnitList.SumSafe (x => x.SellPenny).ToString ();
    }

    private void UpdateLabelsForBeast ()
    {
        gridSelectCtrl.HasUnitLabel.text = string.Format ("{0,4}", User.Me.UserBeasts.Count);
        gridSelectCtrl.HasUnitLimitLabel.text = string.Format ("{0,4}", User.Me.LimitBeastsCount);
        gridSelectCtrl.HasUnitBgSprite.spriteName = "elm_has_dragon";
        gridSelectCtrl.SelectedUnitsTitle.spriteName = "card_select_dragon_selected";
        // The width is set together with the sprite for each mode: 182 here and 156 for cards.
        gridSelectCtrl.SelectedUnitsTitle.width = 182;
    }

    private void UpdateLabelsForCard ()
    {
        gridSelectCtrl.HasUnitLabel.text = string.Format ("{0,4}", User.Me.UserCards.Count);
        gridSelectCtrl.HasUnitLimitLabel.text = string.Format ("{0,4}", User.Me.LimitCardsCount);
        gridSelectCtrl.HasUnitBgSprite.spriteName = "elm_has_orb";
        gridSelectCtrl.SelectedUnitsTitle.spriteName = "card_select_orbs_selected";
        gridSelectCtrl.SelectedUnitsTitle.width = 156;
    }


    #region Button Events

    /// <summary>
    /// Raises the click decide event.
    /// </summary>
    protected override void OnClickDecide ()
    {
        // An empty selection shows a mode-specific alert instead of a confirmation.
        if (gridSelectCtrl.SelectedUserUnitList.Count == 0) {
            if (IsBeastView) {
                WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog ("売却するドラゴンを選んでください。");
            } else {
                WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog ("売却するオーブを選んでください。");
            }
        } else {
            if (IsBeastView) {
                ShowDragonConfirm ();
            } else {
                ShowCardConfirm ();
            }
        }
    }

    private void ShowDragonConfirm ()
    {
        string message = "選択されたドラゴンをすべて売却します。"
                         + "\n" + "本当によろしいですか？";
        string attention = string.Empty;

        // Rarity 3 or higher triggers the extra warning, so a selection of rarity-2 beasts gets
        // only the plain message.
        var hasSR = gridSelectCtrl.SelectedUserUnitList.Any (x => x.Unit.Rarity >= 3);
        if (hasSR) {
            attention += "[FFA290]" + "※売却候補にSR以上の" + "\n" + "ドラゴンが含まれています。" + "\n";
        }

        if (!attention.IsEmpty ()) {
            message = message + "\n" + "\n" + attention;
        }

        WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowDialog (message, OnSellCards);
    }

    private void ShowCardConfirm ()
    {
        string message = "選択されたオーブをすべて売却します。"
                         + "\n" + "本当によろしいですか？";
        string attention = string.Empty;

        bool hasSkill = false;
        bool isGERareOver = false;
        // Accumulates both flags with |= and stops early once both are set, because further units
        // cannot change the warnings.
        foreach (var unit in gridSelectCtrl.SelectedUserUnitList) {
            isGERareOver |= unit.Unit.IsGERare;
            hasSkill |= unit.HasSkill;

            if (isGERareOver && hasSkill) {
                break;
            }
        }

        if (isGERareOver) {
            attention += "[FFA290]" + "※売却候補にR以上の" + "\n" + "オーブが含まれています。" + "\n";
        }

        if (hasSkill) {
            attention += "[FFA290]" + "※スキルを所持しているオーブが選択されています。" + "\n";
        }

        // Warnings are appended after a blank line only when at least one applies.
        if (!attention.IsEmpty ()) {
            message = message + "\n" + "\n" + attention;
        }

        WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowDialog (message, OnSellCards);
    }

    /// <summary>
    /// Sells the selected units.
    /// </summary>
    private void OnSellCards ()
    {
        var selectedUnits = gridSelectCtrl.SelectedUserUnitList;
        // The selection is checked again because this callback runs when the dialog is confirmed,
        // not at decide time.
        if (!selectedUnits.Any ()) {
            if (IsBeastView) {
                WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog ("売却するドラゴンを選んでください。");
            } else {
                WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog ("売却するオーブを選んでください。");
            }
        } else {
            if (IsBeastView) {
                // Ids are taken by casting to UserBeast or UserCard according to the mode, so the
                // selection must match the mode.
                var selectedIds = selectedUnits.Select (x => ((UserBeast)x).Id).ToList ();
                BeastsApi.Sell (selectedIds, AfterSell);
            } else {
                var selectedIds = selectedUnits.Select (x => ((UserCard)x).Id).ToList ();
                CardsApi.Sell (selectedIds, AfterSell);
            }
        }
    }
    #endregion

    #region Network Api

    /// <summary>
    /// After the sell.
    /// </summary>
    /// <param name="data">Data.</param>
    private Coroutine AfterSell (Data data)
    {
        // Only the first server message is shown.
        if (ApiCommon.HasMessage (data)) {
            WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowDialog (ApiCommon.Messages (data) [0]);
        }

        var isBeast = IsBeastView;
        // Rebuilds the selectable list without the sold ids and clears the selection. Example: 10
        // shown with 3 sold leaves 7 and an empty selection.
        var updatedUserUnits = gridSelectCtrl.SelectableUserUnitList
            .ExceptBy(gridSelectCtrl.SelectedUserUnitList, x => isBeast ? (x as UserBeast).Id : (x as UserCard).Id).ToList();
        gridSelectCtrl.UpdateCtrl (updatedUserUnits, new List<IUserUnit>());
        UpdateLabels ();

        return null;
    }
    #endregion

    protected override int SelectableCount {
        get { return SELL_SELECTABLE_LIMIT_COUNT; }
    }
}
