/*
 * Renders a guild member row together with the position they hold, if any. Init fills either the
 * position block or the no-position block, then the member's stats and face texture. It then
 * decides which action buttons show from the VIEW_STATE and the local player's role. Appoint taps
 * go to the PositionSelectPage found in the scene; remove taps open a confirmation popup that
 * carries this row's position and member.
 */
using System.Collections;
using UnityEngine;

public class ListItemPositionUserCtrl : MonoBehaviour {
    /// <summary>
    /// appoint and remove each enable only their own button, and popup hides both. In nothing mode
    /// neither button's mode check passes, so both stay hidden.
    /// </summary>
    public enum VIEW_STATE {appoint, remove, popup, nothing}

    public UILabel Label_Position_Name;
    public UILabel Label_Position;
    public UITexture PositionTexture;
    public UITexture CharaTexture;
    [SerializeField] private UISprite RarityImage;
    public UILabel Label_Name;
    public UILabel Label_AtkDfnSum;
    public UILabel Label_Num_Lv;
    public UILabel Label_Num_BattleRate;
    public UILabel Label_Num_GuildServicePoint;
    public UILabel Label_Num_LastLogin;
    public UIButton AppointButton;
    public UIButton RemoveButton;
    public GameObject Position;
    public GameObject NoPosition;

    private GuildPosition gp;
    private GuildUser gu;

    private VIEW_STATE viewState = VIEW_STATE.nothing;

    public void Init(GuildPosition guildPosition, GuildUser gu, VIEW_STATE vs) {
        viewState = vs;
        this.gp = guildPosition;
        this.gu = gu;

        // A null position hides the Position block, shows NoPosition and also skips the icon
        // download below.
        if (guildPosition == null) {
            this.Position.SetActive(false);
            this.NoPosition.SetActive(true);
        } else {
            this.Position.SetActive(true);
            this.NoPosition.SetActive(false);
            this.Label_Position_Name.text = guildPosition.Position.Label;
            this.Label_Position.text = guildPosition.Position.Text;
        }

        if (guildPosition != null) {
            StartCoroutine( WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(guildPosition.Position, ICON_PING_TYPE.Small, this.PositionTexture) );
        }

        this.Label_Name.text = gu.Label;
        this.Label_AtkDfnSum.text = gu.AtkDfnSum.ToString();
        this.Label_Num_GuildServicePoint.text = gu.ServeP.ToString();
        this.Label_Num_LastLogin.text = Extentions.ToAccessTimeString(gu.LoginAt, Times.Now);
        this.Label_Num_BattleRate.text = string.Format("{0}%", gu.CurrentAttendRate);
        this.Label_Num_Lv.text = string.Format("LV.{0}", gu.Level);

        StartCoroutine( WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(gu.LeaderCard, CARD_PING_TYPE.Face256, this.CharaTexture) );

        // ポップアップ呼び出しボタンは表示しない
        if (viewState == VIEW_STATE.popup) {
            this.AppointButton.gameObject.SetActive(false);
            this.RemoveButton.gameObject.SetActive(false);
        }
        // ボタンを表示するかどうか
        else {
            // Worked case: vs = remove for a member holding a leader position makes isButtonDisp
            // false, so RemoveButton is hidden even for a guild master. vs = appoint for a member
            // with no position shows AppointButton only if the local player has the master role.
            this.AppointButton.gameObject.SetActive(this.isButtonDisp() && viewState == VIEW_STATE.appoint);
            this.RemoveButton.gameObject.SetActive(this.isButtonDisp() && viewState == VIEW_STATE.remove);
        }

        // The sprite name comes from the leader card; for example, EvolStep 2 and Rarity 3 give
        // "guild_evol_2_r3".
        RarityImage.spriteName = string.Format("guild_evol_{0}_r{1}", gu.LeaderCard.EvolStep, gu.LeaderCard.Rarity);
    }

    // 任命リスト画面で呼び出すボタンを押した際の処理
    public void OnClickListAppointment() {
        PositionSelectPage positionSelectPage = FindObjectOfType<PositionSelectPage>().GetComponent<PositionSelectPage>();
        // Unlike ListItemUserCtrl, this row sends its position along with the member.
        positionSelectPage.ListReAppointmentPushFromItem(this.gu, this.gp);
    }

    public void OnClickRemoveButton() {
        Hashtable param = new Hashtable();
        // These are the same keys that AppointmentConfirmPopup reads, "position" and "guildUser".
        param.Add("position", this.gp);
        param.Add("guildUser", this.gu);
        WhSingletonMonoBehaviour<PopupManager>.Instance.CreatePopup("Prefab/Position/RemoveConfirmPopup", param);
    }

    // ポジション解除・任命ボタンを表示するかはのルール
    private bool isButtonDisp() {
        // ギルドマスターの場合は非表示
        if (this.gp != null && this.gp.Position.IsLeader)
            return false;

        // 権限により判定
        return User.Me.GuildUser.HasGuildMasterRole;
    }
}
