/*
 * Builds a confirmation popup from a Param: it sets the title, name and button sprite, and spawns
 * one ConfirmUseHomePointListItemCtrl row per list entry under the grid. It then sizes the frame
 * to fit and stores the callback that the decide button runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ConfirmUseHomePointPopup : BasePopup {
    public class Param {
        public Slime slime;
        public string title;
        public string name;
        public string buttonName;
        public List<ConfirmUseHomePointListItemCtrl.Param> listParams;
        public System.Action onUseHomePoint;
    }
    private Param popupParam;
    [SerializeField] private UILabel titleLabel;
    [SerializeField] private UILabel nameLabel;
    [SerializeField] private UIGrid grid;
    [SerializeField] private OutFrameCtrl outFrameCtrl;
    [SerializeField] private GameObject decideButton;
    private System.Action onUseHomePoint;

    public override void Init(Hashtable param) {
        this.popupParam = (Param)param["Param"];
        this.titleLabel.text = this.popupParam.title;
        this.nameLabel.text = this.popupParam.name;
        this.decideButton.GetComponent<UISprite>().spriteName = this.popupParam.buttonName;
        var listItemPrefab = ResourceUtil.LoadPrefab("Prefab/HomeQuest/Popup/ConfirmUseHomePointListItemCtrl");
        var index = 0;
        foreach (var listParam in this.popupParam.listParams) {
            var obj = NGUITools.AddChild(this.grid.gameObject, listItemPrefab);
            obj.name = "item_" + index;
            obj.GetComponent<ConfirmUseHomePointListItemCtrl>().Init(listParam);
            index++;
        }
        // The frame grows by one cell height per row beyond the first: 3 rows with cellHeight 40
        // give 80, and an empty list gives -40.
        this.outFrameCtrl.ChangeSize(this.grid.cellHeight * (index - 1));
        this.grid.Reposition();
        this.onUseHomePoint = popupParam.onUseHomePoint;
    }

    /// <summary>
    /// Only runs the stored callback; closing the popup is left to that callback.
    /// </summary>
    public void OnClickUseHomePoint() {
        this.onUseHomePoint();
    }
}
