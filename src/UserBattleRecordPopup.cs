/*
 * Battle statistics popup. Init stores the UserSummary under "user_summary", and Start later fills
 * the count labels with 回 and the damage labels with thousands separators, so Init must run before
 * Start. OnClose destroys the popup through PopupManager.
 */
using System.Collections;
using UnityEngine;

public class UserBattleRecordPopup : BasePopup
{

    public new UITable Table;

    [Header("Common")]
    public UILabel BattleCountLabel;
    public UILabel StunCountLabel;
    public UILabel HeartCountLabel;

    [Header("Front")]
    public UILabel FrontMaxAssaultDamageLabel;
    public UILabel FrontMaxMagicDamageLabel;

    [Header("Back")]
    public UILabel BackCriticalCountLabel;
    public UILabel BackMaxAssaultDamageLabel;
    public UILabel BackMaxMagicDamageLabel;

    //サマリ情報
    UserSummary _summary;

    public override void Init(Hashtable param)
    {
        base.Init(param);

        _summary = (UserSummary)(param["user_summary"]);
    }

    // Use this for initialization
    void Start()
    {
        DispPage();
    }

    void DispPage()
    {
        BattleCountLabel.text = string.Format("{0}回", _summary.AttendCount);
        StunCountLabel.text = string.Format("{0}回", _summary.StunCount);
        HeartCountLabel.text = string.Format("{0}回", _summary.HeartCount);

        // The ###,0 format groups thousands and keeps a single 0 for zero; 1234567 shows as
        // 1,234,567.
        FrontMaxAssaultDamageLabel.text = string.Format("{0:###,0}", _summary.MaxAssaultDamage);
        FrontMaxMagicDamageLabel.text = string.Format("{0:###,0}", _summary.MaxMagicDamage);

        BackCriticalCountLabel.text = string.Format("{0}回", _summary.MaxCriticalCount);
        BackMaxAssaultDamageLabel.text = string.Format("{0:###,0}", _summary.MaxBackupDamage);
        BackMaxMagicDamageLabel.text = string.Format("{0:###,0}", _summary.MaxYell);
    }

    void TableReposition()
    {
        Table.Reposition();
    }

    public void OnClose()
    {
        WhSingletonMonoBehaviour<PopupManager>.Instance.DestroyPopup(this.gameObject);
    }
}
